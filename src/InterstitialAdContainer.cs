/*
 * Picks an order of interstitial ad sources and tries them one after another until one closes
 * without error. ShowAndWaitCloseAsync runs the ShowAndWaitClose coroutine. That coroutine first
 * waits for GetInterstitialAds to give it a list: two tagged dummy ads in the editor, otherwise
 * AdMob first or Facebook first, as chosen by the next CloudDatastore data. The shared instance
 * builds both real sources once in Awake and hands them to AddTo on its game object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;


public class InterstitialAdContainer : MonoBehaviour, IReusableInterstitialAd
{
	private AdMobInterstitialAd adMob;
	private FBInterstitialAd fb;

	public static InterstitialAdContainer Instance {
		get {
			return SingletonModule<InterstitialAdContainer>.SharedInstance();
		}
	}

	public AdMobInterstitialAd AdMob {
		get { return adMob; }
	}

	public FBInterstitialAd Facebook {
		get { return fb; }
	}

	private static string FANPlacementId {
		get {
            return "YOUR_FAN_PLACEMENT_ID";
        }
	}

	private static string AdMobAdUnitId {
		get {
            return "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
		}
	}

    public IObservable<Unit> ShowAndWaitCloseAsync() {
        return Observable.FromCoroutine<Unit>(observer => ShowAndWaitClose(observer));
    }

    System.Collections.IEnumerator ShowAndWaitClose(IObserver<Unit> observer) {
        IEnumerable<IReusableInterstitialAd> ads = null;
		// StartAsCoroutine assigns the one list that GetInterstitialAds emits to ads before the
		// checks below run.
		yield return GetInterstitialAds().StartAsCoroutine(new_ => ads = new_);
        // An empty list ends in an error rather than a completion, so the caller can tell that
        // nothing was shown.
        if (!ads.Any())
        {
            observer.OnError(new InvalidOperationException("No available ads"));
            yield break;
        }

        foreach (var x in ads)
        {
            Exception error = null;
            Debug.Log(string.Format("{0} showing...", x));
            // The error is captured rather than thrown, so a failed source falls through to the
            // next one. For example, with AdMob first, an AdMob error leads to Facebook being
            // tried, and the No fallback error is raised only if both fail.
            yield return x.ShowAndWaitCloseAsync().StartAsCoroutine(_ => { }, e => error = e);
            if (error == null)
            {
                Debug.Log(string.Format("{0} closed", x));
                observer.OnNext(new Unit());
                observer.OnCompleted();
                yield break;
            }
            else
            {
                Debug.Log(string.Format("{0} failed: ", x) + error);
                continue;
            }
        }
        observer.OnError(new InvalidOperationException("No fallback"));
    }

	void Awake()
	{
		if (SingletonModule<InterstitialAdContainer>.OnAwake(this)) 
		{
			adMob = new AdMobInterstitialAd(AdMobAdUnitId).AddTo(gameObject);
			fb = new FBInterstitialAd(gameObject, FANPlacementId).AddTo(gameObject);
		}
	}

	void OnDestroy(){
		UnityEngine.Debug.Log ("OnDestroy start");

		if (SingletonModule<InterstitialAdContainer>.IsSharedInstance(this)) {
		}
	}

    void OnApplicationQuit() {
        SingletonModule<InterstitialAdContainer>.OnApplicationQuit();
    }
	
	private IObservable<IEnumerable<IReusableInterstitialAd>> GetInterstitialAds() {
		if (Application.isEditor) {
			return Observable.Return(AdsDummy());
		}
        // Only the next datastore value decides the order. An ad type other than the two handled
        // throws inside Select, and that throw arrives as an error of the returned observable.
        return CloudDatastore.Instance.ObserveNextData ().Select (data => {
            switch (data.RandomInterstitialAdType()) {
                case CloudDatastore.Data.InterstitialAdType.AdMob:
                    return AdsAdMobFirst();
                case CloudDatastore.Data.InterstitialAdType.Facebook:
                    return AdsFacebookFirst();
                default:
                    throw new InvalidOperationException("Not supported ad type.");
            }
        });
	}
	
	private IEnumerable<IReusableInterstitialAd> AdsDummy() {
		// Each tag must exist in the scene; otherwise FindWithTag returns null and the
		// GetComponent call fails during enumeration.
		yield return GameObject.FindWithTag("DummyInterstitialAd1").GetComponent<DummyInterstitialAd>();
		yield return GameObject.FindWithTag("DummyInterstitialAd2").GetComponent<DummyInterstitialAd>();
	}

	private IEnumerable<IReusableInterstitialAd> AdsAdMobFirst() {
		yield return adMob;
		yield return fb;
	}
	
	private IEnumerable<IReusableInterstitialAd> AdsFacebookFirst() {
		yield return fb;
		yield return adMob;
	}

}
