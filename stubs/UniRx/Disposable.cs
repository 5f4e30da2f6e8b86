// Part of the UniRx stand-in: a subscription that runs its action once, when disposed.
using System;

namespace UniRx
{
    internal class Disposable : IDisposable
    {
        Action dispose;

        public static IDisposable Create(Action dispose)
        {
            return new Disposable { dispose = dispose };
        }

        public void Dispose()
        {
            var action = dispose;
            dispose = null;
            if (action != null)
            {
                action();
            }
        }
    }
}
