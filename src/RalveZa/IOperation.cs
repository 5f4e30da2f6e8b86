using System;

namespace RalveZa
{
    /// <summary>
    /// Async unit of work reporting progress and completion.
    /// </summary>
    public interface IOperation
    {
        /// <summary>
        /// Raised when the operation completes.
        /// </summary>
        event Action onComplete;

        /// <summary>
        /// True after completion.
        /// </summary>
        bool isDone { get; }

        /// <summary>
        /// Progress of the operation.
        /// </summary>
        float progress { get; }

        /// <summary>
        /// When true the operation runs again after completing.
        /// </summary>
        bool repeat { get; }

        /// <summary>
        /// Starts the operation.
        /// </summary>
        void Start();
    }
}
