/*
 * Strange signal that passes a CloudData value to each listener.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace RalveZa
{
    public class CloudDataReceivedSignal : Signal<CloudData> { }
}
