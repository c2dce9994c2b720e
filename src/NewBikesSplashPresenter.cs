/*
 * Once per scene start, waits for the fetched JSON and compares its splash version with the one
 * saved in PlayerPrefs. When the version is newer, it downloads the splash image, wires the
 * splash's click handlers, and shows the backdrop and then, after a delay, the splash.
 */
using UnityEngine;
using System.Collections;

public class NewBikesSplashPresenter : MonoBehaviour {

	public NewBikesSplash splash;
	public float delay;
	public bool showAlways;

	void Reset() {
		delay = 1;
		showAlways = false;
	}

	/// <summary>
	/// Static and backed by PlayerPrefs, so it survives restarts and is 0 until a splash has been
	/// shown.
	/// </summary>
	static int lastVersionCode {
		get {
			return PlayerPrefs.GetInt("new_bikes_splash_last_version_code", 0);
		}
		set {
			PlayerPrefs.SetInt("new_bikes_splash_last_version_code", value);
		}
	}

    IEnumerator Start() {

        while (!FetchJSON.Current.Done)
        {
            yield return null;
        }

        int currentVersionCode = FetchJSON.Current.SplashVersion;

        // A version of 0 or less means no splash is offered.
        if (currentVersionCode <= 0)
        {
            yield break;
        }
        
        Debug.Log("current version code=" + currentVersionCode + ", last version code=" + NewBikesSplashPresenter.lastVersionCode);
		
		// With a saved 3, a current 3 stops here while a current 4 goes on; showAlways skips this
		// check.
		if(!showAlways && currentVersionCode <= NewBikesSplashPresenter.lastVersionCode) {
			yield break;
		}
		
		Debug.Log(string.Format("downloading splash image from {0}...", FetchJSON.Current.SplashURL), this);
		
		Texture2D texture;
		using(WWW www = new WWW(FetchJSON.Current.SplashURL)) {
			yield return www;
			
			if(www.error == null) {
				texture = www.texture;
				
				if(texture) {
					texture.wrapMode = TextureWrapMode.Clamp;
				} else {
					Debug.LogError("splash image is null", this);
					yield break;
				}
			} else {
				Debug.LogError("downloading splash image failed: " + www.error, this);
				yield break;
			}
		}
		
		// Saved only after a successful download, so a failed one is retried on the next start.
		NewBikesSplashPresenter.lastVersionCode = currentVersionCode;

        splash.Click += (sender, e) => {
			PNetHelper.GASendScreenView("OnNewBikesSplashClick");
			splash.JumpToBody(BikePartType.BodyUnicorn);
		};
		
		splash.CloseButtonClick += (sender, e) => {
			PNetHelper.GASendScreenView("OnNewBikesSplashClose");
			splash.Hide();
		};
		
		splash.ShowBackdrop();
		yield return new WaitForSeconds(delay);
		PNetHelper.GASendScreenView("OnNewBikesSplashShow");
		splash.Show(texture);
	}
}
