using System;
using UniRx;

/// <summary>
/// Subscribes to an inner sequence only while none is running, and drops those that come
/// meanwhile; the result ends when the outer sequence and the running inner one have ended.
/// </summary>
public static class SwitchFirstExtension
{
	public static IObservable<T> SwitchFirst<T>(this IObservable<IObservable<T>> sources)
	{
		return Observable.Create<T>(observer => {
			var gate = new object();
			bool innerRunning = false;
			bool outerDone = false;
			var inner = new SerialDisposable();
			IDisposable outer = sources.Subscribe(source => {
				lock (gate) {
					if (innerRunning) {
						return;
					}
					innerRunning = true;
				}
				inner.Disposable = source.Subscribe(observer.OnNext, observer.OnError, () => {
					bool finish;
					lock (gate) {
						innerRunning = false;
						finish = outerDone;
					}
					if (finish) {
						observer.OnCompleted();
					}
				});
			}, observer.OnError, () => {
				bool finish;
				lock (gate) {
					outerDone = true;
					finish = !innerRunning;
				}
				if (finish) {
					observer.OnCompleted();
				}
			});
			return new CompositeDisposable(outer, inner);
		});
	}
}
