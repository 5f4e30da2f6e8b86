/*
 * Two parallel lists: the button at each index belongs to the view id at the same index.
 */
using System.Collections.Generic;

namespace RalveZa
{
    public class NavBarStateView : strange.extensions.mediation.impl.View {
        public List<ViewId> viewIds;
        public List<BasicButtonView> buttons;
    }
}
