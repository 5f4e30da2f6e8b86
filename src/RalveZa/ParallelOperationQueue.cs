using System.Collections;
using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Operations wait here until Start, which runs all those waiting at once on the operation
    /// executor. The queue is running until every started operation has ended; what is added
    /// meanwhile waits for the next Start.
    /// </summary>
    public class ParallelOperationQueue
    {
        [Inject]
        public IOperationExecutor executor { get; set; }

        readonly List<IEnumerator> waiting = new List<IEnumerator>();
        int runningCount;

        public int operationCount
        {
            get { return waiting.Count; }
        }

        public bool isRunning
        {
            get { return runningCount > 0; }
        }

        public void Add(IEnumerator operation)
        {
            waiting.Add(operation);
        }

        public void Start()
        {
            var started = new List<IEnumerator>(waiting);
            waiting.Clear();
            runningCount += started.Count;
            foreach (IEnumerator operation in started)
            {
                executor.Execute(Run(operation));
            }
        }

        // An operation that ends by an exception has ended too.
        IEnumerator Run(IEnumerator operation)
        {
            try
            {
                while (operation.MoveNext())
                {
                    yield return operation.Current;
                }
            }
            finally
            {
                runningCount--;
            }
        }
    }
}
