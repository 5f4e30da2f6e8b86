// Stand-in for UniRx's ObservableYieldInstruction<T>: a coroutine step that waits until its
// observable ends, then holds its last value (Result) or its error.
using System;
using System.Collections;

namespace UniRx
{
    public class ObservableYieldInstruction<T> : IEnumerator
    {
        bool done;

        public T Result { get; private set; }
        public Exception Error { get; private set; }

        public bool HasError
        {
            get { return Error != null; }
        }

        public ObservableYieldInstruction(IObservable<T> source)
        {
            source.Subscribe(new AnonymousObserver<T>(
                value => Result = value,
                error => { Error = error; done = true; },
                () => done = true));
        }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return !done;
        }

        public void Reset()
        {
        }
    }
}
