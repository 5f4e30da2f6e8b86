/*
 * Strange signal that carries a Scene value to each listener.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class LoadSceneSignal : Signal<Scene>
    {
    }
}
