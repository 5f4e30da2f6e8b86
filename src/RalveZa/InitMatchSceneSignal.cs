/*
 * Signal whose dispatch carries a single MatchModel to its listeners.
 */
using strange.extensions.signal.impl;

namespace RalveZa {
    public class InitMatchSceneSignal : Signal<MatchModel> { }
}
