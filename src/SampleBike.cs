/*
 * Builds a display bike under this object: a frame plus swappable body, tire, wheel and aura
 * models. Unless App.IsLegacy, each part gets a mirror copy turned 180 degrees about z. Awake
 * creates the materials and the frame, loads app state, and applies the saved colour and bike
 * config. ApplyBikeConfig later destroys and rebuilds parts when the config changes. Colour comes
 * from shifting the main material's texture offset, so every part using that material changes
 * colour together.
 */
using UnityEngine;

public class SampleBike : MonoBehaviour
{
	private GameObject frame;
	private GameObject currentBody;
	private GameObject currentTire;
	private GameObject currentWheel;
	private GameObject currentAura;
	private GameObject currentMirrorBody;
	private GameObject currentMirrorTire;
	private GameObject currentMirrorWheel;
	private BikeBodyType currentBodyType;
	private BikeTireType currentTireType;
	private BikeWheelType currentWheelType;
	private Material bikeMaterial;
	private Material bikeMaterialEmission;
	
    /// <summary>
    /// 游戏中的纹理偏移量（持有颜色信息）
    /// </summary>
    private Vector2 initialGameTextureOffset = Vector2.zero;
    public BikeBodyType CurrentBodyType { get { return currentBodyType; } }
    public BikeTireType CurrentTireType { get { return currentTireType; } }
    public BikeWheelType CurrentWheelType { get { return currentWheelType; } }

    void Awake () 
	{
    	// graphicsSettings defaults to 2, which selects the standard lit material; any other value
    	// selects the HQ one. The emission material is always the HQ variant.
    	if (PlayerPrefs.GetInt("graphicsSettings", 2) == 2)
    	{
			bikeMaterial = LB2Materials.GameLitMaterial(LB2Resources.GameTextureA);
    	}
    	else
    	{
	    	bikeMaterial = LB2Materials.GameLitMaterialHQ(LB2Resources.GameTextureA);
    	}
    	bikeMaterialEmission = LB2Materials.GameLitMaterialHQEmission(LB2Resources.GameTextureA);
    	// The starting offset is kept so ApplyColor can work from a fixed base rather than add to
    	// its own previous shift.
    	initialGameTextureOffset = bikeMaterial.mainTextureOffset;
    	frame = (GameObject)Instantiate(LB2Resources.BikeFrame(BikeModelQuality.High));
		frame.name = "Frame";
		frame.transform.parent = transform;
		// The prefab's own position is treated as an offset in this object's rotated space.
		frame.transform.position = transform.position + transform.rotation 
			* frame.transform.position;
		frame.transform.rotation = transform.rotation;
    	foreach (Renderer r in frame.GetComponentsInChildren<Renderer>())
		{
			r.material = bikeMaterial;
		}

		// mirror
		if (!App.IsLegacy)
		{
			// The mirror frame is cloned after its materials are set, so it uses the same ones. It
			// is not kept in a field.
			GameObject mirrorFrame = (GameObject)Instantiate(frame);
			mirrorFrame.name = "Frame (Mirror)";
			mirrorFrame.transform.parent = transform;
			mirrorFrame.transform.rotation *= Quaternion.Euler(0, 0, 180);
		}
		
    	// App state must be loaded before the colour index and the bike config are read.
    	App.Load();
    	App.SetPlayerColorIndex(App.InitialPlayerColorIndex);
        ApplyColor();
        ApplyBikeConfig(AppConfig.SharedInstance.PlayerConfig.BikeConfig);
	}

	/// <summary>
	/// Applies the color of the bike.
	/// </summary>
    public void ApplyColor()
    {
    	bikeMaterial.mainTextureOffset = initialGameTextureOffset;
    	// Each colour index moves u by 8/512 of the texture; index 3 gives 24/512 = 0.046875.
    	bikeMaterial.mainTextureOffset += 
        	new Vector2(8f * (int)AppConfig.SharedInstance.PlayerConfig.PlayerColorIndex 
			            / 512f, 0.0f);
    }
    
    /// <summary>
    /// Applies the bike config.
    /// </summary>
    /// <param name='bikeConfig'>
    /// Bike config.
    /// </param>
    public void ApplyBikeConfig(BikeConfig bikeConfig)
    {
    	// body
    	BikeBodyType bodyType = currentBodyType = bikeConfig.BodyType;
    	// The old body and its mirror are destroyed first. A Hidden body builds nothing more and
    	// leaves the current tire, wheel and aura as they were.
    	Destroy(currentBody);
    	Destroy(currentMirrorBody);
    	if (bodyType != BikeBodyType.Hidden)
    	{
    		// initialize body parts
	    	currentBody = (GameObject)Instantiate(LB2Resources.BikeBody(BikeModelQuality.High, bodyType));
			currentBody.name = bodyType.ToString();
			InitializePart(currentBody);
			if (!App.IsLegacy)
			{
				currentMirrorBody = (GameObject)Instantiate(currentBody);
				currentMirrorBody.name = string.Format("{0} (Mirror)", bodyType.ToString());
				currentMirrorBody.transform.parent = transform;
				currentMirrorBody.transform.rotation *= Quaternion.Euler(0, 0, 180);
				// The clone's world position is multiplied by its new rotation, turning its offset
				// along with the part.
				currentMirrorBody.transform.position = currentMirrorBody.transform.rotation 
					* currentMirrorBody.transform.position;
			}
			// A special body stands in for the whole bike. The frame and any existing tire and
			// wheel are switched off, and no new ones are built. Otherwise the frame is switched
			// back on and the tire and wheel are rebuilt.
			if (BikeHelper.IsSpecialBody(BikeHelper.ToPart(bodyType)))
			{
				frame.SetActive(false);
				if (currentTire)
				{
					currentTire.SetActive(false);
				}
				if (currentWheel)
				{
					currentWheel.SetActive(false);
				}
			}
			else
			{
				frame.SetActive(true);
				// tire
				ChangeTire(bikeConfig.TireType);
				// wheel
				ChangeWheel(bikeConfig.WheelType);
			}
			// aura
			ChangeAura(bikeConfig.AuraType);
    	}
    }
    
    /// <summary>
    /// Changes the aura.
    /// </summary>
	private void ChangeAura(BikeAuraType auraType)
	{
		if (currentAura != null)
		{
			// The aura is rebuilt on every non-hidden body change, centred on this object and
			// keeping its prefab materials.
			Destroy(currentAura);
		}
		currentAura = (GameObject)Instantiate(LB2Resources.BikeAura(auraType));
		currentAura.transform.parent = transform;
		currentAura.transform.localPosition = Vector3.zero;
	}
    
    /// <summary>
    /// Changes the tire.
    /// </summary>
    private void ChangeTire(BikeTireType tireType)
    {
    	currentTireType = tireType;
    	// The mirror tire is destroyed only when a main tire exists.
    	if (currentTire != null)
    	{
    		Destroy(currentTire);
    		Destroy(currentMirrorTire);
    	}
    	if (tireType != BikeTireType.Hidden)
    	{
	    	currentTire = (GameObject)Instantiate(LB2Resources.BikeTire(BikeModelQuality.High, 
	        	                                                        tireType));
			currentTire.name = tireType.ToString();
			InitializePart(currentTire);
			if (!App.IsLegacy)
			{
				currentMirrorTire = (GameObject)Instantiate(currentTire);
				currentMirrorTire.name = string.Format("{0} (Mirror)", tireType.ToString());
				currentMirrorTire.transform.parent = transform;
				currentMirrorTire.transform.rotation *= Quaternion.Euler(0, 0, 180);
				currentMirrorTire.transform.position = currentMirrorTire.transform.rotation 
					* currentMirrorTire.transform.position;
			}
    	}
    }
    
    /// <summary>
    /// Changes the wheel.
    /// </summary>
    private void ChangeWheel(BikeWheelType wheelType)
    {
    	currentWheelType = wheelType;
    	if (currentWheel != null)
    	{
    		Destroy(currentWheel);
    		Destroy(currentMirrorWheel);
    	}
    	if (wheelType != BikeWheelType.Hidden)
    	{
	    	currentWheel = (GameObject)Instantiate(LB2Resources.BikeWheel(BikeModelQuality.High, 
    		    	                                                      wheelType));
			currentWheel.name = wheelType.ToString();
    		InitializePart(currentWheel);
    		if (!App.IsLegacy)
			{
    			currentMirrorWheel = (GameObject)Instantiate(currentWheel);
    			currentMirrorWheel.name = string.Format("{0} (Mirror)", wheelType.ToString());
				currentMirrorWheel.transform.parent = transform;
				currentMirrorWheel.transform.rotation *= Quaternion.Euler(0, 0, 180);
				currentMirrorWheel.transform.position = currentMirrorWheel.transform.rotation 
					* currentMirrorWheel.transform.position;
			}
    	}
    }
    
	/// <summary>
	/// Initializes the part.
	/// </summary>
	/// <param name="go">Go.</param>
    private void InitializePart(GameObject go)
    {
    	// The part is parented first, then placed at its prefab offset rotated into this object's
    	// frame.
    	go.transform.parent = transform;
		go.transform.position = transform.position + transform.rotation * go.transform.position;
		go.transform.rotation = transform.rotation;
    	foreach (Renderer r in go.GetComponentsInChildren<Renderer>())
		{
			// Renderers whose names end in _White get the emission material; all others get the
			// colour-shifted main material.
			if (r.name.EndsWith("_White"))
			{
				r.material = bikeMaterialEmission;
			}
			else
			{
				r.material = bikeMaterial;
			}
		}
    }
}
