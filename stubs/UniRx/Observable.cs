// Stand-in for UniRx: Subject, AsyncSubject, BehaviorSubject, Unit, the disposables and the operators come from System.Reactive;
// this adds what UniRx has beyond it and the game calls, with UniRx's meaning. Timer, Interval, Timeout and Delay
// run on the engine's frame loop and scaled time (UniRx's main-thread scheduler).
global using System.Reactive.Subjects;
global using System.Reactive.Disposables;
global using Unit = System.Reactive.Unit;
using System;
using System.Collections;
using System.Collections.Generic;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static partial class Observable
    {
        // ---- factories ----

        public static IObservable<T> Return<T>(T value) { return Rx.Return(value); }
        public static IObservable<T> Empty<T>() { return Rx.Empty<T>(); }
        public static IObservable<T> Throw<T>(Exception error) { return Rx.Throw<T>(error); }
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) { return Rx.Create(subscribe); }
        public static IObservable<T> Defer<T>(Func<IObservable<T>> factory) { return Rx.Defer(factory); }

        public static IObservable<T> Using<T, TResource>(Func<TResource> resourceFactory, Func<TResource, IObservable<T>> observableFactory)
            where TResource : IDisposable
        {
            return Rx.Using(resourceFactory, observableFactory);
        }

        public static IObservable<long> Timer(TimeSpan dueTime) { return Rx.Timer(dueTime, Scheduler.MainThread); }
        public static IObservable<long> Interval(TimeSpan period) { return Rx.Interval(period, Scheduler.MainThread); }

        /// <summary>Runs the coroutine on the main-thread dispatcher for each subscription; disposing stops it.</summary>
        public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, IEnumerator> coroutine)
        {
            return Rx.Create<T>(observer =>
            {
                var dispatcher = MainThreadDispatcher.Instance;
                UnityEngine.Coroutine running = dispatcher.StartCoroutine(coroutine(observer));
                return () => { if (dispatcher) dispatcher.StopCoroutine(running); };
            });
        }

        // ---- operators handed on to System.Reactive ----

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.Where(source, predicate); }
        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) { return Rx.Select(source, selector); }
        public static IObservable<T> Take<T>(this IObservable<T> source, int count) { return Rx.Take(source, count); }
        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) { return Rx.Do(source, onNext); }
        public static IObservable<T> Merge<T>(this IObservable<T> source, params IObservable<T>[] others)
        {
            var all = new List<IObservable<T>> { source };
            all.AddRange(others);
            return Rx.Merge(all);
        }
        public static IObservable<T> Scan<T>(this IObservable<T> source, Func<T, T, T> accumulator) { return Rx.Scan(source, accumulator); }
        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source) { return Rx.Select(source, _ => Unit.Default); }
        public static IObservable<T> Timeout<T>(this IObservable<T> source, TimeSpan dueTime) { return Rx.Timeout(source, dueTime, Scheduler.MainThread); }
        public static IObservable<T> Catch<T, TException>(this IObservable<T> source, Func<TException, IObservable<T>> errorHandler) where TException : Exception { return Rx.Catch(source, errorHandler); }

        // ---- UniRx's own ----

        /// <summary>Calls the action on an error and lets the error go on.</summary>
        public static IObservable<T> DoOnError<T>(this IObservable<T> source, Action<Exception> onError) { return Rx.Do(source, _ => { }, onError); }

        /// <summary>The last value, then the sequence that it selects.</summary>
        public static IObservable<TR> ContinueWith<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector)
        {
            return Rx.SelectMany(Rx.TakeLast(source, 1), selector);
        }

        /// <summary>Each value with the one before it, from the second value on.</summary>
        public static IObservable<TR> Pairwise<T, TR>(this IObservable<T> source, Func<T, T, TR> selector)
        {
            return Rx.Create<TR>(observer =>
            {
                bool hasPrevious = false;
                T previous = default(T);
                return source.Subscribe(x =>
                {
                    if (hasPrevious) observer.OnNext(selector(previous, x));
                    previous = x;
                    hasPrevious = true;
                }, observer.OnError, observer.OnCompleted);
            });
        }

        /// <summary>A coroutine that waits for the sequence's end, handing its last value (or its error) to the callback.</summary>
        public static UnityEngine.Coroutine StartAsCoroutine<T>(this IObservable<T> source, Action<T> onResult)
        {
            return StartAsCoroutine(source, onResult, e => throw e);
        }

        public static UnityEngine.Coroutine StartAsCoroutine<T>(this IObservable<T> source, Action<T> onResult, Action<Exception> onError)
        {
            return MainThreadDispatcher.Instance.StartCoroutine(Wait(source, onResult, onError));
        }

        static IEnumerator Wait<T>(IObservable<T> source, Action<T> onResult, Action<Exception> onError)
        {
            bool done = false, has = false;
            T last = default(T);
            Exception error = null;
            using (source.Subscribe(x => { has = true; last = x; }, e => { error = e; done = true; }, () => done = true))
                while (!done) yield return null;
            if (error != null) onError(error);
            else if (has) onResult(last);
        }

        /// <summary>Writes each value, through the selector, into the UI text.</summary>
        public static IDisposable SubscribeToText<T>(this IObservable<T> source, UnityEngine.UI.Text text, Func<T, string> selector)
        {
            return source.Subscribe(x => text.text = selector(x));
        }

        // ---- AddTo ----

        /// <summary>Disposes the subscription when the object is destroyed.</summary>
        public static T AddTo<T>(this T disposable, UnityEngine.GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null)
            {
                disposable.Dispose();
                return disposable;
            }
            var trigger = gameObject.GetComponent<Triggers.ObservableDestroyTrigger>() ?? gameObject.AddComponent<Triggers.ObservableDestroyTrigger>();
            trigger.AddDisposableOnDestroy(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, UnityEngine.Component component) where T : IDisposable
        {
            return AddTo(disposable, component != null ? component.gameObject : null);
        }
    }
}
