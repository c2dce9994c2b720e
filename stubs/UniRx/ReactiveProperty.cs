// Stand-in for UniRx's ReactiveProperty: a value whose subscribers get the current value at once and each change.
using System;

namespace UniRx
{
    public interface IReadOnlyReactiveProperty<T> : IObservable<T>
    {
        T Value { get; }
    }

    public class ReactiveProperty<T> : IReadOnlyReactiveProperty<T>, IDisposable
    {
        readonly BehaviorSubject<T> subject;

        public ReactiveProperty() : this(default(T)) { }

        public ReactiveProperty(T initialValue) { subject = new BehaviorSubject<T>(initialValue); }

        public T Value
        {
            get { return subject.Value; }
            set { if (!Equals(subject.Value, value)) subject.OnNext(value); }
        }

        /// <summary>
        /// After Dispose, the disposed BehaviorSubject throws ObjectDisposedException here, whereas
        /// UniRx's ReactiveProperty completes a new subscriber at once.
        /// </summary>
        public IDisposable Subscribe(IObserver<T> observer) { return subject.Subscribe(observer); }

        public void Dispose()
        {
            if (subject.IsDisposed) return;
            subject.OnCompleted();
            subject.Dispose();
        }

        public override string ToString() { return Value == null ? "(null)" : Value.ToString(); }
    }
}
