/*
 * Parameterless strange signal; Dispatch() calls its listeners with no arguments.
 */
using strange.extensions.signal.impl;
using RalveZa;
using UnityEngine;

namespace RalveZa
{
    public class StartFtueSignal : Signal
    {
    }
}
