/*
 * A disposable ad whose readiness and closing are observed as streams, shown through Show.
 */
using System;
using UniRx;

/// <summary>
/// 一度だけ表示するインタースティシャル広告
/// </summary>
public interface IOneShotInterstitialAd : System.IDisposable
{
    IObservable<Unit> ObserveReady();

    IObservable<Unit> ObserveClose();

    void Show();
}
