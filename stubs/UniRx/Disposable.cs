// Part of the UniRx stand-in: a subscription that runs its action once, when disposed.
using System;

namespace UniRx
{
    internal class Disposable : IDisposable
    {
        Action dispose;

        public static Disposable Create(Action dispose)
        {
            return new Disposable { dispose = dispose };
        }

        public bool IsDisposed
        {
            get { return dispose == null; }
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
