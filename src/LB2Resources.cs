/*
 * Loads each game asset from a Resources folder by a fixed or built path, calling Resources.Load
 * on every access, since nothing is cached here. Textures, fonts and the sound are loaded as their
 * own types, while prefabs, bike parts and effects come back as plain Object. A path with no asset
 * at it gives null.
 */
using UnityEngine;

/// <summary>
/// The game's assets, each loaded from Resources by a path built from its name and its kind.
/// </summary>
public static class LB2Resources
{
	public static Texture2D GameTextureA { get { return Resources.Load<Texture2D>("Textures/GameTextureA"); } }

	public static Texture2D GameTextureB { get { return Resources.Load<Texture2D>("Textures/GameTextureB"); } }

	public static Object Background { get { return Resources.Load("Prefabs/Background"); } }

	public static Object BackgroundLQ { get { return Resources.Load("Prefabs/BackgroundLQ"); } }

	public static Object BikeBody(BikeModelQuality quality, BikeBodyType body)
	{
		// string.Format writes an enum as its member name, so each bike folder must be named after
		// the matching BikeModelQuality and part-type members, e.g. Bikes/<quality
		// name>/Bodies/<body name>.
		return Resources.Load(string.Format("Bikes/{0}/Bodies/{1}", quality, body));
	}

	public static Object BikeFrame(BikeModelQuality quality)
	{
		return Resources.Load(string.Format("Bikes/{0}/Frame", quality));
	}

	public static Object BikeTire(BikeModelQuality quality, BikeTireType tire)
	{
		return Resources.Load(string.Format("Bikes/{0}/Tires/{1}", quality, tire));
	}

	public static Object BikeWheel(BikeModelQuality quality, BikeWheelType wheel)
	{
		return Resources.Load(string.Format("Bikes/{0}/Wheels/{1}", quality, wheel));
	}

	public static Object BikeAura(BikeAuraType aura)
	{
		// This path has no quality folder, so the same aura asset is loaded whatever model quality
		// the bike uses.
		return Resources.Load(string.Format("Bikes/Auras/{0}", aura));
	}

	public static Object HitSparks { get { return Resources.Load("Effects/HitSparks"); } }

	public static Object BoostSparks { get { return Resources.Load("Effects/BoostSparks"); } }

	public static Object BoostWave { get { return Resources.Load("Effects/BoostWave"); } }

	public static Object DeathEffect { get { return Resources.Load("Effects/DeathEffect"); } }

	public static Font GameMessageFont { get { return Resources.Load<Font>("Fonts/GameMessage"); } }

	public static Font PlayerNameFont { get { return Resources.Load<Font>("Fonts/PlayerName"); } }

	public static Font InfoBoxFont { get { return Resources.Load<Font>("Fonts/InfoBox"); } }

	public static AudioClip ChangeSceneSound { get { return Resources.Load<AudioClip>("Sounds/ChangeScene"); } }
}
