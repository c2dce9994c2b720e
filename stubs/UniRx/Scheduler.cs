// Stand-in for UniRx's main-thread scheduler and dispatcher: scheduled work runs in the engine's frame loop, timed
// by the engine's scaled time, as UniRx does on the engine's main thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;

namespace UniRx
{
    public static class Scheduler
    {
        public static readonly IScheduler MainThread = new MainThreadScheduler();
    }

    sealed class MainThreadScheduler : IScheduler
    {
        static readonly DateTimeOffset epoch = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);

        static float Seconds(TimeSpan t) { return (float)t.TotalSeconds; }

        /// <summary>
        /// This is game time past a fixed epoch; UniRx's Now is the wall clock, so a due time built
        /// from DateTimeOffset.UtcNow lands far ahead here.
        /// </summary>
        public DateTimeOffset Now { get { return epoch + TimeSpan.FromSeconds(UnityEngine.Time.time); } }

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action)
        {
            return Schedule(state, TimeSpan.Zero, action);
        }

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            return Schedule(state, dueTime - Now, action);
        }

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            var inner = new SerialDisposable();
            var item = MainThreadDispatcher.Instance.Add(UnityEngine.Time.time + Math.Max(0f, Seconds(dueTime)), () => inner.Disposable = action(this, state));
            return new CompositeDisposable(Disposable.Create(() => item.cancelled = true), inner);
        }
    }

    /// <summary>The hidden object whose Update runs the scheduled work.</summary>
    public sealed class MainThreadDispatcher : UnityEngine.MonoBehaviour
    {
        internal sealed class Item { public float due; public Action action; public bool cancelled; }

        static MainThreadDispatcher instance;
        readonly List<Item> items = new List<Item>();

        public static MainThreadDispatcher Instance
        {
            get
            {
                if (!instance)
                {
                    var go = new UnityEngine.GameObject("MainThreadDispatcher");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<MainThreadDispatcher>();
                }
                return instance;
            }
        }

        internal Item Add(float due, Action action)
        {
            var item = new Item { due = due, action = action };
            items.Add(item);
            return item;
        }

        void Update()
        {
            foreach (Item item in items.OrderBy(i => i.due).ToArray())
            {
                if (item.cancelled) { items.Remove(item); continue; }
                if (item.due > UnityEngine.Time.time) continue;
                items.Remove(item);
                item.action();
            }
        }
    }
}
