/*
 * An ad with one method that shows it and returns an IObservable of Unit.
 */
using System;
using UniRx;

/// <summary>
/// 繰り返し表示できるインタースティシャル広告
/// </summary>
public interface IReusableInterstitialAd
{
    IObservable<Unit> ShowAndWaitCloseAsync();
}
