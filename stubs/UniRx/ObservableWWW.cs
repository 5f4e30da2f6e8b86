// Stand-in for UniRx's ObservableWWW: a download (the engine's WWW) as an observable of its body,
// ending with an error when the download fails.
using System;
using System.Collections;
using UnityEngine;

namespace UniRx
{
    public static class ObservableWWW
    {
        public static IObservable<byte[]> GetAndGetBytes(string url)
        {
            return new AnonymousObservable<byte[]>(observer =>
            {
                var subscription = Disposable.Create(() => { });
                MainThreadDispatcher.SendStartCoroutine(Fetch(url, observer, subscription));
                return subscription;
            });
        }

        static IEnumerator Fetch(string url, IObserver<byte[]> observer, Disposable subscription)
        {
            var www = new WWW(url);
            yield return www;
            if (subscription.IsDisposed)
            {
                yield break;
            }
            if (!string.IsNullOrEmpty(www.error))
            {
                observer.OnError(new Exception(url + ": " + www.error));
            }
            else
            {
                observer.OnNext(www.bytes);
                observer.OnCompleted();
            }
        }
    }
}
