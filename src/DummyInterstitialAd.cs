/*
 * Draws an IMGUI box with a Close button in place of a real interstitial, using the same
 * ReusableInterstitialAd and OneShot arrangement as the SDK-backed classes. Awake builds the
 * wrapper with a factory whose OneShot is ready at once. Show sets the parent's visible flag, and
 * OnGUI draws the box while that flag is set. The Close button clears the flag and calls Close on
 * ad.Current, which signals the close subject and disposes that OneShot. Setting
 * throwExceptionOnShow makes Show fail instead.
 */
using System;
using UniRx;
using UnityEngine;

public class DummyInterstitialAd : MonoBehaviour, IReusableInterstitialAd
{
    public string title = "Dummy Interstitial Ad";
    /// <summary>
    /// When true, every OneShot.Show throws InvalidOperationException and nothing is drawn.
    /// </summary>
    public bool throwExceptionOnShow = false;

    private ReusableInterstitialAd<OneShot> ad;
    /// <summary>
    /// Set by OneShot.Show and cleared by the Close button.
    /// </summary>
    private bool visible = false;

    public IObservable<Unit> ShowAndWaitCloseAsync()
    {
        return ad.ShowAndWaitCloseAsync();
    }

    public override string ToString()
    {
        return "DummyInterstitialAd";
    }

    /// <summary>
    /// For a 400x300 area and an 80x50 rect this gives x=160, y=125, which centres the rect.
    /// </summary>
    private static Rect CenterRect(float screenWidth, float screenHeight, float width, float height)
    {
        return new Rect((screenWidth - width) / 2, (screenHeight - height) / 2, width, height);
    }

    private void Awake()
    {
        ad = new ReusableInterstitialAd<OneShot>(
            () => new OneShot(this)
        );
    }

    private void OnDestroy()
    {
        ad.Dispose();
    }

    private void OnGUI()
    {
        if (!visible)
        {
            return;
        }
        // A 2x scale around the top-left corner halves the usable drawing space, so the screen
        // size is halved to match; a 1920x1080 screen gives a 960x540 area and a 480x270 box.
        GUIUtility.ScaleAroundPivot(new Vector2(2, 2), Vector2.zero);
        float screenWidth = Screen.width / 2f;
        float screenHeight = Screen.height / 2f;
        GUI.Box(
            CenterRect(screenWidth, screenHeight, screenWidth / 2, screenHeight / 2),
            this.title
        );
        if (GUI.Button(
            CenterRect(screenWidth, screenHeight, 80, 50),
            "Close"))
        {
            visible = false;
            // Close on ad.Current fires that OneShot's close signal and then disposes it.
            ad.Current.Close();
        }
    }

    private void OnApplicationQuit()
    {
        SingletonModule<DummyInterstitialAd>.OnApplicationQuit();
    }

    private class OneShot : IOneShotInterstitialAd, IDisposable
    {
        private readonly DummyInterstitialAd parent;
        private AsyncSubject<Unit> closeSubject;
        private bool disposed = false;

        public OneShot(DummyInterstitialAd parent)
        {
            this.parent = parent;
        }

        public IObservable<Unit> ObserveReady()
        {
            // No loading step, so the ready signal is emitted at once on every call.
            return Observable.Return(Unit.Default);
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
                throw new ObjectDisposedException("OneShot");
            }
            if (parent.throwExceptionOnShow)
            {
                throw new InvalidOperationException("throwExceptionOnShow is true");
            }

            parent.visible = true;
        }

        /// <summary>
        /// Emits once and completes so that close waiters resume; the Dispose that follows makes
        /// later ObserveClose calls return Empty.
        /// </summary>
        public void Close()
        {
            if (closeSubject != null)
            {
                closeSubject.OnNext(Unit.Default);
                closeSubject.OnCompleted();
            }
            Dispose();
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;

            // When disposed without Close, subscribers get completion without a value.
            using (closeSubject)
            {
                if (closeSubject != null)
                {
                    closeSubject.OnCompleted();
                }
            }
        }
    }
}
