/*
 * Loads, edits and saves the graphics level and music volume in PlayerPrefs. On Awake the stored
 * graphics level is read, or detected from the device when none exists. The matching toggle and
 * the volume slider are then set, and blur is switched on for high graphics. Toggle changes stay
 * in memory until save, while slider changes are applied to the music at once. Saving writes both
 * settings and loads the "New Title" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class ConfigWindow : MonoBehaviour 
{
	const string GRAPHICS_SETTINGS_KEY = "graphicsSettings";
    const string BGM_SETTINGS_KEY = "bgmVolSettings";

    const int HIGH_GRAPHICS = 0;
	const int MID_GRAPHICS = 1;
	const int LOW_GRAPHICS = 2;
    

    public Toggle graphicsHigh;
	public Toggle graphicsMid;
	public Toggle graphicsLow;
	public Slider bgmVolSlider;
    public BlurOptimized blur;

    int graphicsSettings;
    float bgmVolSettings;

	void Awake()
	{
		LoadSettings();
		if (graphicsSettings == HIGH_GRAPHICS)
			blur.enabled = true;
	}

	/// <summary>
	/// Only the MID result gets the shader check below, so OpenGLES2 stays LOW whatever its shader
	/// level. Metal with shader level 45 becomes MID, then HIGH. An unlisted device with level 25
	/// stays MID.
	/// </summary>
	public void SetGraphicsBySystemSpecs()
	{
		switch (SystemInfo.graphicsDeviceType)
		{
			case UnityEngine.Rendering.GraphicsDeviceType.OpenGLES2:
				graphicsSettings = LOW_GRAPHICS;
				break;
			
			case UnityEngine.Rendering.GraphicsDeviceType.OpenGLES3:
			case UnityEngine.Rendering.GraphicsDeviceType.Metal:
				graphicsSettings = MID_GRAPHICS;
				break;

			default:
				graphicsSettings = MID_GRAPHICS;
				break;
		}

		if (graphicsSettings == MID_GRAPHICS)
		{
			int shaderLevel = SystemInfo.graphicsShaderLevel;
			if (shaderLevel >= 30)
			{
				graphicsSettings = HIGH_GRAPHICS;
			}
    	}
	}

	void LoadSettings()
	{
		// The default of -1 marks that no level has been stored yet.
		graphicsSettings = PlayerPrefs.GetInt(GRAPHICS_SETTINGS_KEY, -1);
		if (graphicsSettings < 0)
		{
			//make system specs based auto config
			SetGraphicsBySystemSpecs();
			// The detected setting is stored at once and shown on its toggle below; the window stays
			// open, and the volume is stored on save.
			PlayerPrefs.SetInt(GRAPHICS_SETTINGS_KEY, graphicsSettings);
		}

		// A stored value outside 0–2 leaves every toggle as it was.
		if (graphicsSettings == HIGH_GRAPHICS)
			graphicsHigh.isOn = true;
		else if (graphicsSettings == MID_GRAPHICS)
			graphicsMid.isOn = true;
		else if (graphicsSettings == LOW_GRAPHICS)
			graphicsLow.isOn = true;

        // With no stored volume, the default is full volume (1.0).
        bgmVolSettings = PlayerPrefs.GetFloat(BGM_SETTINGS_KEY, 1.0f);
        bgmVolSlider.value = bgmVolSettings;
    }

	public void OnGraphicsToggleChanged(int setting)
	{
		graphicsSettings = setting;
    }

    public void OnVolumeChanged()
    {
        PNetHelper.SetBgmVolume(bgmVolSlider.value);
    }

	public void OnSaveButtonClicked()
	{
        PlayerPrefs.SetInt(GRAPHICS_SETTINGS_KEY, graphicsSettings);


        bgmVolSettings = bgmVolSlider.value;
        PlayerPrefs.SetFloat(BGM_SETTINGS_KEY, bgmVolSettings);


        SceneManager.LoadScene("New Title");
	}
}
