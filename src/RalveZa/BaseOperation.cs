using System.Collections;

namespace RalveZa
{
    /// <summary>
    /// An operation for the operation executor that can be stopped: it runs its routine step by
    /// step until the routine ends or Stop is called, and after Stop it takes no further step.
    /// </summary>
    public class BaseOperation : IEnumerator
    {
        readonly IEnumerator routine;
        bool stopped;

        public BaseOperation(IEnumerator routine)
        {
            this.routine = routine;
        }

        public object Current
        {
            get { return routine.Current; }
        }

        public bool MoveNext()
        {
            return !stopped && routine.MoveNext();
        }

        public void Reset()
        {
            stopped = false;
            routine.Reset();
        }

        public void Stop()
        {
            stopped = true;
        }
    }
}
