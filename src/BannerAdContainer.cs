/*
 * Keeps one shared medium-rectangle AdMob banner, centred on screen, which is built and loaded
 * hidden when the shared instance wakes and appears only when ShowBannerAd is called. HideBannerAd
 * hides and also destroys that banner, so RecreateBanner must build and load a new one before the
 * next ShowBannerAd. On quit, the current banner is destroyed and the singleton module is told.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class BannerAdContainer : MonoBehaviour 
{
	private GoogleMobileAds.Api.BannerView admob;
	private GoogleMobileAds.Api.AdRequest admobReq;
	/// <summary>
	/// True after a banner is built and loaded, and false after HideBannerAd destroys it.
	/// </summary>
	private bool created = false;


	public static BannerAdContainer Instance {
		get {
			return SingletonModule<BannerAdContainer>.SharedInstance();
		}
	}
	
	private static string FBAdID {
		get {
			return string.Empty;
		}
	}
	
	private static string AdMobAdID {
		get {
			return "YOUR_ADMOB_BANNER_AD_UNIT_ID";
		}
	}

	void Awake()
	{
		// Only the instance that SingletonModule accepts as shared builds a banner, so extra
		// copies of this component create none.
		if (SingletonModule<BannerAdContainer>.OnAwake(this)) {
			UnityEngine.Debug.Log("Loading banner ad...");

			admob = new GoogleMobileAds.Api.BannerView(AdMobAdID, GoogleMobileAds.Api.AdSize.MediumRectangle, GoogleMobileAds.Api.AdPosition.Center);
			admobReq = new GoogleMobileAds.Api.AdRequest.Builder().AddTestDevice("YOUR_TEST_DEVICE_ID") .Build();
			admob.LoadAd(admobReq);
			admob.Hide();
			created = true;
		}
	}

	void OnDestroy(){
		if (SingletonModule<BannerAdContainer>.IsSharedInstance(this)) {
		}
	}

	public void RecreateBanner(){
		admob = new GoogleMobileAds.Api.BannerView (AdMobAdID, GoogleMobileAds.Api.AdSize.MediumRectangle, GoogleMobileAds.Api.AdPosition.Center);
		admobReq = new GoogleMobileAds.Api.AdRequest.Builder().AddTestDevice("YOUR_TEST_DEVICE_ID") .Build();
		admob.LoadAd(admobReq);
		admob.Hide();
		created = true;
	}

    void OnApplicationQuit()
    {
        admob.Destroy();
        SingletonModule<BannerAdContainer>.OnApplicationQuit();
    }

	public void ShowBannerAd(){
		admob.Show ();
	}

	public void HideBannerAd(){
		admob.Hide ();
        admob.Destroy();
        created = false;
	}

}
