// Stand-in for UniRx's ObservableWWW and its destroy trigger (UniRx.Triggers).
using System;
using System.Collections;
using UnityEngine;

namespace UniRx
{
    public class WWWErrorException : Exception
    {
        /// <summary>
        /// This holds only the WWW, with its error text as the message; UniRx's exception also
        /// carries the status code, response headers and body text.
        /// </summary>
        public WWWErrorException(WWW www) : base(www.error) { WWW = www; }
        public WWW WWW { get; private set; }
    }

    public static class ObservableWWW
    {
        /// <summary>The finished download, or a WWWErrorException when it has an error.</summary>
        public static IObservable<WWW> GetWWW(string url)
        {
            return Observable.FromCoroutine<WWW>(observer => Fetch(new WWW(url), observer));
        }

        static IEnumerator Fetch(WWW www, IObserver<WWW> observer)
        {
            using (www)
            {
                while (!www.isDone) yield return null;
                if (!string.IsNullOrEmpty(www.error)) observer.OnError(new WWWErrorException(www));
                else
                {
                    observer.OnNext(www);
                    observer.OnCompleted();
                }
            }
        }
    }
}

namespace UniRx.Triggers
{
    /// <summary>Disposes what AddTo gave it when its object is destroyed.</summary>
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        readonly System.Collections.Generic.List<IDisposable> disposables = new System.Collections.Generic.List<IDisposable>();
        bool destroyed;

        public void AddDisposableOnDestroy(IDisposable disposable)
        {
            if (destroyed) disposable.Dispose();
            else disposables.Add(disposable);
        }

        void OnDestroy()
        {
            destroyed = true;
            foreach (IDisposable d in disposables.ToArray()) d.Dispose();
            disposables.Clear();
        }
    }
}
