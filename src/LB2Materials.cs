using UnityEngine;

/// <summary>
/// The game's materials. Each call makes a new material, so a caller may change its own copy (Player
/// and SampleBike shift the texture offset by the rider's colour).
/// </summary>
public static class LB2Materials
{
	static Material Make(string shader, Texture texture)
	{
		var material = new Material(Shader.Find(shader));
		material.mainTexture = texture;
		return material;
	}

	public static Material GameUnlitMaterial(Texture2D texture) { return Make("Game/GameUnlit", texture); }

	public static Material TronTrailMaterial(Texture2D texture) { return Make("Game/TronTrail", texture); }

	public static Material GameLitMaterial(Texture2D texture) { return Make("Game/GameLit", texture); }

	public static Material GameLitMaterialHQ(Texture2D texture) { return Make("Game/GameLitHQ", texture); }

	public static Material GameLitMaterialHQEmission(Texture2D texture) { return Make("Game/GameLitHQEmission", texture); }

	/// <summary>
	/// Faded with _Color and lit with _EmissiveColor (Player's death and stealth).
	/// </summary>
	public static Material GameLitAlphaBlendedMaterial(Texture2D texture) { return Make("Game/GameLitAlphaBlended", texture); }

	public static Material BackgroundMaterial(Texture2D texture) { return Make("Game/Background", texture); }

	public static Material TitleMaterial { get { return Make("GUIManager Sorted", Resources.Load<Texture2D>("Textures/Title")); } }

	public static Material TitleLogosMaterial { get { return Make("GUIManager Sorted", Resources.Load<Texture2D>("Textures/TitleLogos")); } }

	public static Material BikePartSelectMaterial { get { return Make("Game/BikePartSelect", Resources.Load<Texture2D>("Textures/BikePartSelect")); } }
}
