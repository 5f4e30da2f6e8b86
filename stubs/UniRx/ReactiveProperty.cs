// Stand-in for UniRx's ReactiveProperty<T>: a value whose subscribers get the current value when
// they subscribe and every different value set after.
using System;
using System.Collections.Generic;

namespace UniRx
{
    public class ReactiveProperty<T> : IReactiveProperty<T>
    {
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        T value;

        public ReactiveProperty()
        {
        }

        public T Value
        {
            get { return value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value))
                {
                    return;
                }
                this.value = value;
                foreach (var observer in observers.ToArray())
                {
                    observer.OnNext(value);
                }
            }
        }

        public bool HasValue
        {
            get { return true; }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observers.Add(observer);
            observer.OnNext(value);
            return Disposable.Create(() => observers.Remove(observer));
        }

        public override string ToString()
        {
            return value == null ? "(null)" : value.ToString();
        }
    }
}
