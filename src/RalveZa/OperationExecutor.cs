using System.Collections;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Runs coroutine-style operations on the shared coroutine runner, so they outlive the object
    /// that starts them.
    /// </summary>
    public class OperationExecutor : IOperationExecutor
    {
        /// <summary>
        /// Nothing pauses the operations.
        /// </summary>
        public bool IsPaused()
        {
            return false;
        }

        public void Execute(IEnumerable operation)
        {
            Execute(operation.GetEnumerator());
        }

        public void Execute(IEnumerator operation)
        {
            CoroutineUtil.StartCoroutine(operation);
        }

        /// <summary>
        /// The caller's coroutine runs the operation itself, and goes on once it has ended.
        /// </summary>
        public IEnumerator ExecuteYieldable(IEnumerable operation)
        {
            return operation.GetEnumerator();
        }

        public IEnumerator ExecuteYieldable(IEnumerator operation)
        {
            return operation;
        }

        public void ExecuteWithDelay(IEnumerator operation, float seconds)
        {
            Execute(Delayed(operation, seconds));
        }

        private IEnumerator Delayed(IEnumerator operation, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            yield return operation;
        }
    }
}
