/*
 * Keeps the GUI quad on the same game object showing the texture region for the chosen ability
 * type. Awake caches that quad. Setting AbilityType looks up the type's texture position and
 * writes it to the quad's UV, doubled when the 2X flag is set, so the setter needs Awake to have
 * run first.
 */
using System.Collections.Generic;

using UnityEngine;


public class AbilityName : MonoBehaviour
{
	//画像中のtypeの位置を指定する配列
	private static readonly Dictionary<AbilityType, Vector2> uvs =
		new Dictionary<AbilityType, Vector2> {
			{ AbilityType.TurboBoost, new Vector2(0.0f, 180.0f) },
			{ AbilityType.RocketJump, new Vector2(0.0f, 195.0f) },
			{ AbilityType.AllBoost, new Vector2(0.0f, 210.0f) },
			{ AbilityType.AllJump, new Vector2(0.0f, 225.0f) },
			{ AbilityType.Protector, new Vector2(0.0f, 240.0f) },
			{ AbilityType.SlowDown, new Vector2(90.0f, 180.0f) },
			{ AbilityType.Stealth, new Vector2(90.0f, 195.0f) },
			{ AbilityType.DoubleJump, new Vector2(90.0f, 210.0f) },
			{ AbilityType.AirTurn, new Vector2(90.0f, 225.0f) },
			{ AbilityType.FastCharge, new Vector2(90.0f, 240.0f) }
			};
	
	private	AbilityType	abilityType;
	public	AbilityType	AbilityType {
		get {
			return abilityType;
		}
		set {
			abilityType = value;

			//Uvのセット
			float factor = GuiHelper.Is2X ? 2.0f : 1.0f;
			// A type missing from the table makes the indexer throw KeyNotFoundException. For
			// example, SlowDown at 2X gives a UV of (180, 360).
			quad.UV = uvs[abilityType] * factor;
		}
	}
	
	private GUIQuadObj quad;
	public	GUIQuadObj	Quad {
		get { return quad; }
	}
	
	void Awake()
	{
		quad = GetComponent<GUIQuadObj>();
	}
}
