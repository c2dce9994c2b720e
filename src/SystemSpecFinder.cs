/*
 * On first run, stores a graphics setting chosen from the graphics API and shader level, and a
 * default music volume of 1, using -1 to mark a missing key.
 */
using UnityEngine;

public class SystemSpecFinder : MonoBehaviour
{
	void Start()
	{
		int systemSpec = PlayerPrefs.GetInt("graphicsSettings", -1);
		float bgmVol = PlayerPrefs.GetFloat("bgmVolSettings", -1f);

		if (systemSpec < 0) {
			systemSpec = GetGraphicsBySystemSpecs();
			PlayerPrefs.SetInt("graphicsSettings", systemSpec);
		}

		if (bgmVol < 0) {
			PlayerPrefs.SetFloat("bgmVolSettings", 1.0f);
		}
	}

	public int GetGraphicsBySystemSpecs()
	{
		int systemSpec = 2;
		switch (SystemInfo.graphicsDeviceType) {
			case UnityEngine.Rendering.GraphicsDeviceType.OpenGLES2:
				systemSpec = 2;
				break;

			case UnityEngine.Rendering.GraphicsDeviceType.OpenGLES3:
			case UnityEngine.Rendering.GraphicsDeviceType.Metal:
				systemSpec = 1;
				break;

			default:
				systemSpec = 1;
				break;
		}

		// For example, OpenGLES3 or Metal at shader level 35 gives 0, at level 25 gives 1, and
		// OpenGLES2 gives 2.
		if (systemSpec == 1) {
			int shaderLevel = SystemInfo.graphicsShaderLevel;

			if (shaderLevel >= 30) {
				systemSpec = 0;
			}
		}

		return systemSpec;
	}

}
