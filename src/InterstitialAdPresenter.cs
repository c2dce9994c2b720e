/*
 * Shows an interstitial each time the title scene moves from Customize to Main, or when the
 * AdManager reports a cancel. SwitchFirst drops any trigger that arrives while an ad sequence is
 * still running.
 */
using System;
using UnityEngine;
using UniRx;

// InterstitialAdContainer.Instance.ShowAndWaitCloseAsync() に接続します
public class InterstitialAdPresenter : MonoBehaviour
{
    public AdManager adManager;

	private static bool started = false;

	void Start()
	{
		var visible = new ReactiveProperty<bool>(false);

        IObservable<Unit> start = Observable.Empty<Unit>();

        started = true;
		// Pairwise compares each state with the one before it, so only a Customize-to-Main step
		// yields true, and the very first state yields nothing.
		NewTitleSceneManager.Current.CurrentState
			.Pairwise((old, new_) => old == NewTitleSceneManager.State.Customize && new_ == NewTitleSceneManager.State.Main)
			.Where (x => x)
			.AsUnitObservable ()
			.Merge (adManager.ObserveCancel ())
			.Select (_=>  // 表示中は切り替わらないはずだが
				Observable.Defer(() => {
					visible.Value = true;
					// A failure ends only this ad's sequence, so later triggers still show ads.
					return InterstitialAdContainer.Instance.ShowAndWaitCloseAsync()
						.Do(_ => visible.Value = false)
						.Catch((Exception e) => { Debug.LogWarning("interstitial failed: " + e); return Observable.Empty<Unit>(); });
					}))
			.SwitchFirst ()
			.Subscribe(_ => {}, e => Debug.LogWarning("interstitial failed: " + e))
			.AddTo(gameObject);
			

	}
}
