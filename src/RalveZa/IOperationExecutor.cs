/*
 * Runs enumerator-based operations: Execute starts one and returns nothing, ExecuteYieldable
 * returns an enumerator a caller can yield on, and ExecuteWithDelay also takes a delay in seconds.
 */
using System.Collections;

namespace RalveZa
{
    public interface IOperationExecutor
    {
        bool IsPaused();

        void Execute(IEnumerable operation);

        void Execute(IEnumerator operation);

        IEnumerator ExecuteYieldable(IEnumerable operation);

        IEnumerator ExecuteYieldable(IEnumerator operation);

        void ExecuteWithDelay(IEnumerator operation, float seconds);
    }
}
