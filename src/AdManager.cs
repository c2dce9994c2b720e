/*
 * Offers a rewarded video ad: ShowDialog opens adDialog only when AppLovin reports a rewarded ad
 * ready, OnOK hides it and plays the ad, and OnCancel hides it and notifies ObserveCancel
 * subscribers. Event strings reaching onAppLovinEventReceived drive the start, reward, rejection
 * and stop handlers. adRunning stays true from the dialog opening until cancel, rejection or stop.
 */
using System;
using UnityEngine;
using UniRx;
using System.Diagnostics;

public class AdManager : MonoBehaviour
{
    public const string AdKey = "ad_key";
    const int AddCoinNum = 5;

	readonly ReactiveProperty<bool> adRunning = new ReactiveProperty<bool>(false);
	public IReadOnlyReactiveProperty<bool> AdRunning {
		get { return adRunning; }
	}

    public GameObject adDialog;

    Subject<Unit> cancel;
    public IObservable<Unit> ObserveCancel()
    {
        // Created lazily on first request; until then OnCancel has no subject and sends nothing.
        return this.cancel ?? (this.cancel = new Subject<Unit>());
    }

    void Awake()
    {
		// The listener is registered under this object's name, so a copy with any other name
		// initializes the SDK but does not register it.
		if (this.name == "AdManager") {
			AppLovin.SetUnityAdListener ("AdManager");
		}
		AppLovin.InitializeSdk ();
		AppLovin.LoadRewardedInterstitial ();
    }

    void OnDestroy()
    {
        using (adRunning)
        using (cancel)
        {
			if(cancel != null) cancel.Dispose();
        }
    }


    // public methods

    public void PlayMovie()
    {
		if (IsPreparedAnyReward ()) {
			// appLovin
			UnityEngine.Debug.Log("Play AppLovin");
			AppLovin.ShowRewardedInterstitial ();
		}
    }

    //--------

    /// <summary>
    /// 広告の初期化が完了しているかどうかを返します。
    /// </summary>
    public bool IsPreparedAnyReward()
	{
		return AppLovin.IsIncentInterstitialReady ();
    }

    public void DisposeAd()
    {
    }

    // おかん用メソッドだよ
    public void ShowDialog()
    {
        if (IsPreparedAnyReward())
        {
            this.adDialog.SetActive(true);
			this.adRunning.Value = true;
        }
        else
        {
			UnityEngine.Debug.LogError("All video ads are not ready.", this);
        }
    }

    public void OnOK()
    {
        this.adDialog.SetActive(false);
        // adRunning stays true here; OnVideoFailure or OnVideoClose clears it when the ad reports
        // rejection or stop.
        PlayMovie();
    }

    public void OnCancel()
    {
        this.adDialog.SetActive(false);
		this.adRunning.Value = false;
        // 表示処理を削除する
        DisposeAd();

        // 通知を発行
        if (cancel == null) return;
        cancel.OnNext(Unit.Default);
    }

    void Start()
    {
        int ok = PlayerPrefs.GetInt(AdKey, 0);
        // The flag is deleted before the dialog is shown, so one stored nonzero value opens the
        // dialog on a single Start only.
        if (ok != 0)
        {
            PlayerPrefs.DeleteKey(AdKey);
            ShowDialog();
        }
    }

    void onAppLovinEventReceived(string ev) {
		UnityEngine.Debug.LogFormat("AppLovin event received, ev={0}", ev);
		// Checks are substring matches in this order and the first hit wins; a hidden ad triggers
		// a reload so the next ad can be ready.
		if( ev.Contains("HIDDENREWARDED") ) {
			AppLovin.LoadRewardedInterstitial();
		}
		else if( ev.Contains("VIDEOBEGAN") ) {
			OnVideoStart();
		}
		else if( ev.Contains("REWARDAPPROVED") ) {	// コインが取れた
			OnVideoSuccess();
		}
		else if( ev.Contains("REWARDREJECTED") ) {	// コインが取れなかった
			OnVideoFailure();
		}
		else if( ev.Contains("VIDEOSTOPPED") ) {	// 動画再生終了
			OnVideoClose();
		}
	}

	void OnVideoStart() {
		UnityEngine.Debug.Log("OnVideoStart");
		PNetHelper.StopBgm();
	}

	private bool coinsAcquired;
    void OnVideoSuccess()
    {
		UnityEngine.Debug.LogFormat("OnVideoSuccess, coinsAcquired={0}", this.coinsAcquired);
        // A repeated approval event for one video grants no more coins; the flag stays set until
        // the thank-you dialog in OnVideoClose is closed.
        if (!coinsAcquired)
        {
			coinsAcquired = true;
			PNetHelper.AcquireItem(ItemType.LBCOIN, AddCoinNum);
			var lbcoin = FindObjectOfType<LBCoinManager>();
            lbcoin.UpdateLBCoinNum();
        }
    }

    void OnVideoFailure()
	{
		UnityEngine.Debug.Log("OnVideoFailure");
		PNetHelper.PlayTitleBgm();
		this.adRunning.Value = false;
    }

    void OnVideoClose()
	{
		UnityEngine.Debug.Log("OnVideoClose");
		PNetHelper.PlayTitleBgm();
		this.adRunning.Value = false;
        if (coinsAcquired)
        {
			const string TextTitle = "Thank you";
			string textMessage = "You got 5 LB coins.";
			DialogManager.Instance.ShowSubmitDialog(TextTitle,textMessage, result =>
            {
				UnityEngine.Debug.Log("close dialog");
				coinsAcquired = false;
            });
        }
    }
}
