using System;
using System.Collections;
using UniRx;
using UnityEngine.Networking;

/// <summary>
/// Sends a web request as a sequence: the same request once it is done, then the end. A transport
/// failure is an error; an HTTP error status is one too when throwHttpError is set.
/// </summary>
public static class ObservableWebRequest
{
    public static IObservable<UnityWebRequest> SendAsync(UnityWebRequest request, bool throwHttpError)
    {
        return Observable.FromCoroutine<UnityWebRequest>(observer => Send(request, throwHttpError, observer));
    }

    static IEnumerator Send(UnityWebRequest request, bool throwHttpError, IObserver<UnityWebRequest> observer)
    {
        yield return request.SendWebRequest();

        if (request.isNetworkError || (throwHttpError && request.isHttpError)) {
            observer.OnError(new InvalidOperationException(request.error));
        } else {
            observer.OnNext(request);
            observer.OnCompleted();
        }
    }
}
