using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace RalveZa
{
/// <summary>
/// ICoroutineRunner is the unity monobehaviour abstraction
/// </summary>
public interface ICoroutineRunner {
    /// <summary>
    /// Starts the coroutine.
    /// </summary>
    /// <returns>The coroutine.</returns>
    /// <param name="routine">Routine.</param>
    Coroutine StartCoroutine(IEnumerator routine);
}
}
