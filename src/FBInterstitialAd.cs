/*
 * Wraps an Audience Network interstitial in the same way the Google ads wrapper does: the outer
 * class forwards calls to a ReusableInterstitialAd fed by a factory for nested OneShot objects.
 * Each OneShot assigns load, failure and close delegates, registers with the host GameObject and
 * starts loading. Load state is replayed to late ObserveReady callers or delivered through a
 * shared AsyncSubject. Show is allowed once after loading and also throws when the SDK reports
 * failure. A close signals subscribers and disposes the SDK ad.
 */
using System;
using AudienceNetwork;
using UniRx;
using UnityEngine;

public class FBInterstitialAd : IReusableInterstitialAd, IDisposable
{
    private ReusableInterstitialAd<OneShot> ad;
    /// <summary>
    /// Makes Dispose idempotent.
    /// </summary>
    private bool disposed = false;

    public FBInterstitialAd(GameObject host, string placementId)
    {
        ad = new ReusableInterstitialAd<OneShot>(
            () => new OneShot(
                host,
                placementId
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
        private AsyncSubject<Unit> readySubject;
        private AsyncSubject<Unit> closeSubject;
        private bool ready = false;
        /// <summary>
        /// Holds the SDK's error text after a failed load, so later ObserveReady calls error at
        /// once.
        /// </summary>
        private string lastError = null;
        private bool showCalled = false;
        private bool disposed = false;

        public OneShot(GameObject host, string placementId)
        {
            ad = new InterstitialAd(placementId);

            // These are plain assignments, so each one replaces any delegate previously set on the
            // SDK object.
            ad.InterstitialAdDidLoad = () =>
            {
                ready = true;
                if (readySubject != null)
                {
                    readySubject.OnNext(Unit.Default);
                    readySubject.OnCompleted();
                }
            };

            ad.InterstitialAdDidFailWithError = (error) =>
            {
                this.lastError = error;
                if (readySubject != null)
                {
                    readySubject.OnError(new InvalidOperationException(error));
                }
            };

            ad.InterstitialAdDidClose = () =>
            {
                if (closeSubject != null)
                {
                    closeSubject.OnNext(Unit.Default);
                    closeSubject.OnCompleted();
                }
                Dispose();
            };

            // The handlers are set before Register and LoadAd, so the load result always finds
            // them in place.
            ad.Register(host);
            ad.LoadAd();
        }

        public IObservable<Unit> ObserveReady()
        {
            if (disposed)
            {
                return Observable.Empty<Unit>();
            }

            // Failure takes precedence over readiness, in the same order as the Google ads
            // version.
            if (lastError != null)
            {
                return Observable.Throw<Unit>(new InvalidOperationException(lastError));
            }
            if (ready)
            {
                return Observable.Return(Unit.Default);
            }
            // All early callers share this one subject and receive the single load result.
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
                throw new ObjectDisposedException("FBInterstitialAd+OneShot");
            }
            if (!ready)
            {
                throw new InvalidOperationException("FBInterstitialAd+OneShot is not ready.");
            }
            if (showCalled)
            {
                throw new InvalidOperationException("FBInterstitialAd+OneShot.Show has been called multiple times.");
            }
            // Set before calling the SDK, so after a failed Show a retry throws the "called
            // multiple times" error rather than showing again.
            showCalled = true;

            var result = ad.Show();
            if (!result)
            {
                // The SDK returned false; because showCalled is already set, this OneShot cannot
                // be shown again.
                throw new InvalidOperationException("Show failed");
            }
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;

            // The nested usings complete and then dispose both subjects and the SDK ad, and the ad
            // is disposed even if a subscriber throws; null subjects are skipped.
            using (ad)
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
    }
}
