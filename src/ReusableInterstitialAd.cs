using System;
using UnityEngine;
using UniRx;

public class ReusableInterstitialAd<T> : IReusableInterstitialAd, IDisposable where T : class, IOneShotInterstitialAd
{
	private readonly Func<T> factory;
	private T current;
	private T next;
	private bool disposed = false;
	
	/// <summary>
	/// The next ad is created right away, so one is already loading before the first show.
	/// </summary>
	public ReusableInterstitialAd(Func<T> factory) {
		this.factory = factory;
		this.next = factory();
	}
	
	public T Current {
		get { return current; }
	}

	/// <summary>
	/// Promotes the preloaded ad and starts a replacement at once. The returned stream shows the ad
	/// once it is ready and finishes on close.
	/// </summary>
	public IObservable<Unit> ShowAndWaitCloseAsync() {
		// The ad shown last time is done with, so it is released before the next takes its place.
		if (current != null) current.Dispose();
		current = next;
		next = factory();
		var c = current;
		return c.ObserveReady().Do(_ => c.Show()).ContinueWith(_ => c.ObserveClose());
	}

	/// <summary>
	/// Repeated calls are ignored.
	/// </summary>
	public void Dispose() {
		if (disposed) return;
		disposed = true;
		
		if (current != null)
		{
			current.Dispose();
		}
		if (next != null)
		{
			next.Dispose();
		}
	}
}
