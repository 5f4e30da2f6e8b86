/*
 * An empty mediator with no listeners, next to a fade-presentable view with no members of its own.
 */
using UnityEngine;

namespace RalveZa {
    public class MatchUnloadMediator : ListenerMediator {
        protected override void RegisterListeners() {}
    }

    public class MatchUnloadView : FadePresentableView {
    }
}
