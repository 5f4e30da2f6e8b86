// Stand-in for UniRx's Observable: the operators that the game calls on observables.
using System;
using System.Collections;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return new AnonymousObservable<T>(observer => source.Subscribe(new AnonymousObserver<T>(
                value =>
                {
                    // A predicate that throws here throws into the source's OnNext call, unlike
                    // UniRx's Where, which passes the exception to the observer's OnError.
                    if (predicate(value))
                    {
                        observer.OnNext(value);
                    }
                },
                observer.OnError,
                observer.OnCompleted)));
        }

        /// <summary>An error that reaches this subscription is thrown.</summary>
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, error => { throw error; }, () => { }));
        }

        /// <summary>Each value, error and end reaches the observer frameCount frames later.</summary>
        public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount)
        {
            return new AnonymousObservable<T>(observer =>
            {
                var delayed = Disposable.Create(() => { });
                var subscription = source.Subscribe(new AnonymousObserver<T>(
                    value => MainThreadDispatcher.SendStartCoroutine(AfterFrames(frameCount, delayed, () => observer.OnNext(value))),
                    error => MainThreadDispatcher.SendStartCoroutine(AfterFrames(frameCount, delayed, () => observer.OnError(error))),
                    () => MainThreadDispatcher.SendStartCoroutine(AfterFrames(frameCount, delayed, observer.OnCompleted))));
                return Disposable.Create(() =>
                {
                    delayed.Dispose();
                    subscription.Dispose();
                });
            });
        }

        static IEnumerator AfterFrames(int frameCount, Disposable delayed, Action action)
        {
            for (var i = 0; i < frameCount; i++)
            {
                yield return null;
            }
            if (!delayed.IsDisposed)
            {
                action();
            }
        }

        /// <summary>Ends, and lets go of the source, when the component's GameObject is disabled.</summary>
        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, Component component)
        {
            return new AnonymousObservable<T>(observer =>
            {
                var trigger = component.gameObject.GetComponent<ObservableDisableTrigger>();
                if (trigger == null)
                {
                    trigger = component.gameObject.AddComponent<ObservableDisableTrigger>();
                }
                IDisposable subscription = null;
                Action disabled = null;
                var stop = Disposable.Create(() =>
                {
                    trigger.disabled -= disabled;
                    if (subscription != null)
                    {
                        subscription.Dispose();
                    }
                });
                disabled = () =>
                {
                    stop.Dispose();
                    observer.OnCompleted();
                };
                trigger.disabled += disabled;
                subscription = source.Subscribe(observer);
                return stop;
            });
        }

        public static ObservableYieldInstruction<T> ToYieldInstruction<T>(this IObservable<T> source)
        {
            // An error here is only held in Error, and MoveNext still ends normally, unlike
            // UniRx's ToYieldInstruction, which by default rethrows the error from the waiting
            // coroutine.
            return new ObservableYieldInstruction<T>(source);
        }
    }
}
