/*
 * Wraps a Google Mobile Ads interstitial so callers can show it and wait for it to close through
 * IReusableInterstitialAd. The outer class gives ReusableInterstitialAd a factory that builds a
 * nested OneShot, and passes ShowAndWaitCloseAsync and Dispose on to it. Each OneShot starts
 * loading in its constructor and records success or failure in flags, which ObserveReady replays
 * to late subscribers. Early subscribers instead get an AsyncSubject that the SDK callbacks
 * complete. Show works once and only after loading, and closing the ad signals the close subject
 * and destroys the SDK ad.
 */
using System;
using GoogleMobileAds.Api;
using UniRx;

public class AdMobInterstitialAd : IReusableInterstitialAd, IDisposable
{
    private ReusableInterstitialAd<OneShot> ad;
    /// <summary>
    /// Makes Dispose idempotent, so the wrapped ad is disposed at most once.
    /// </summary>
    private bool disposed = false;

    public AdMobInterstitialAd(string adUnitId)
    {
        ad = new ReusableInterstitialAd<OneShot>(
            () => new OneShot(
                adUnitId
            )
        );
    }

    public AdMobInterstitialAd(string adUnitId, AdRequest request)
    {
        // Each OneShot this factory builds loads with the caller's request, and every one of them
        // receives the same AdRequest instance.
        ad = new ReusableInterstitialAd<OneShot>(
            () => new OneShot(
                adUnitId,
                request
            )
        );
    }

    public IObservable<Unit> ShowAndWaitCloseAsync()
    {
        return ad.ShowAndWaitCloseAsync();
    }

    public void Dispose()
    {
        if (disposed)
        {
            return;
        }
        disposed = true;

        ad.Dispose();
    }

    private class OneShot : IOneShotInterstitialAd, IDisposable
    {
        private InterstitialAd ad;
        /// <summary>
        /// Created lazily by ObserveReady only while loading is pending, which is why the load
        /// callbacks check it for null.
        /// </summary>
        private AsyncSubject<Unit> readySubject;
        private AsyncSubject<Unit> closeSubject;
        private bool ready = false;
        /// <summary>
        /// Non-null once loading has failed; ObserveReady then errors at once instead of returning
        /// a subject that would never fire.
        /// </summary>
        private string lastError = null;
        private bool showCalled = false;
        private bool disposed = false;

        public OneShot(string adUnitId)
            : this(adUnitId, new AdRequest.Builder().AddTestDevice("YOUR_TEST_DEVICE_ID").Build())
        { }

        public OneShot(string adUnitId, AdRequest request)
        {
            ad = new InterstitialAd(adUnitId);

            ad.OnAdLoaded += (sender, e) =>
            {
                ready = true;
                if (readySubject != null)
                {
                    readySubject.OnNext(Unit.Default);
                    readySubject.OnCompleted();
                }
            };

            ad.OnAdFailedToLoad += (sender, e) =>
            {
                this.lastError = e.Message;
                if (readySubject != null)
                {
                    readySubject.OnError(new InvalidOperationException(e.Message));
                }
            };

            ad.OnAdClosed += (sender, e) =>
            {
                if (closeSubject != null)
                {
                    closeSubject.OnNext(Unit.Default);
                    closeSubject.OnCompleted();
                }
                // A close ends this OneShot: after signalling, the SDK ad is destroyed and later
                // ObserveClose calls return Empty.
                Dispose();
            };

            // All three handlers are attached before loading starts, so no load or close event can
            // arrive unhandled.
            ad.LoadAd(request);
        }

        public IObservable<Unit> ObserveReady()
        {
            if (disposed)
            {
                return Observable.Empty<Unit>();
            }

            // Failure is checked before readiness, so a late subscriber gets OnError after a
            // failed load, a single value after a successful one, and otherwise the pending
            // subject.
            if (lastError != null)
            {
                return Observable.Throw<Unit>(new InvalidOperationException(lastError));
            }
            if (ready)
            {
                return Observable.Return(Unit.Default);
            }
            // Returning the same subject to every early caller means they all receive the one load
            // result.
            return readySubject = readySubject ?? new AsyncSubject<Unit>();
        }

        public IObservable<Unit> ObserveClose()
        {
            if (disposed)
            {
                return Observable.Empty<Unit>();
            }
            return closeSubject = closeSubject ?? new AsyncSubject<Unit>();
        }

        public void Show()
        {
            if (disposed)
            {
                throw new ObjectDisposedException("AdMobInterstitialAd+OneShot");
            }
            if (!ready)
            {
                throw new InvalidOperationException("AdMobInterstitialAd+OneShot is not ready.");
            }
            if (showCalled)
            {
                throw new InvalidOperationException("AdMobInterstitialAd+OneShot.Show has been called multiple times.");
            }
            // Set before the SDK call, so a second Show throws even if the first SDK Show call
            // threw.
            showCalled = true;

            ad.Show();
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;

            try
            {
                // Subjects are completed before disposal, so pending subscribers finish without a
                // value; a null subject is skipped by both the check and the using.
                using (readySubject)
                using (closeSubject)
                {
                    if (readySubject != null)
                    {
                        readySubject.OnCompleted();
                    }

                    if (closeSubject != null)
                    {
                        closeSubject.OnCompleted();
                    }
                }
            }
            finally
            {
                // The finally destroys the SDK ad even if a subscriber throws while its subject is
                // being completed.
                ad.Destroy();
            }
        }
    }
}
