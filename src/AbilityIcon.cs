/*
 * Picks the sprite region for an ability icon: setting AbilityType looks up a fixed UV offset and
 * writes it to the quad found in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class AbilityIcon : MonoBehaviour
{
	private AbilityType abilityType;
	public AbilityType AbilityType
	{
		get { return this.abilityType; }
		set
		{
			this.abilityType = value;
			// Offsets are stored at 1x and doubled on 2X screens, so Stealth's (128, 110) becomes
			// (256, 220). Types without an entry, such as Bishop, make the dictionary indexer
			// throw KeyNotFoundException.
			float multiplier = GuiHelper.Is2X ? 2f : 1f;
			this.quad.UV = uvs[this.abilityType] * multiplier;
		}
	}

	private GUIQuadObj quad;
	public GUIQuadObj Quad
	{
		get { return this.quad; }
	}


	private static readonly Dictionary<AbilityType, Vector2> uvs;
	static AbilityIcon()
	{
		uvs = new Dictionary<AbilityType, Vector2>();
		uvs.Add(global::AbilityType.TurboBoost, new Vector2(0, 55));
		uvs.Add(global::AbilityType.RocketJump, new Vector2(64, 55));
		uvs.Add(global::AbilityType.AllBoost, new Vector2(128, 55));
		uvs.Add(global::AbilityType.AllJump, new Vector2(192, 55));
		uvs.Add(global::AbilityType.Protector, new Vector2(0, 110));
		uvs.Add(global::AbilityType.SlowDown, new Vector2(64, 110));
		uvs.Add(global::AbilityType.Stealth, new Vector2(128, 110));
		uvs.Add(global::AbilityType.DoubleJump, new Vector2(192, 110));
		uvs.Add(global::AbilityType.AirTurn, new Vector2(0, 165));
		uvs.Add(global::AbilityType.FastCharge, new Vector2(64, 165));
	}

	private void Awake()
	{
		// quad is only set here, so AbilityType must not be assigned before Awake runs.
		this.quad = GetComponent<GUIQuadObj>();
	}
}
