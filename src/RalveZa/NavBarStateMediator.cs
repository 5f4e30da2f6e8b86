using System.Collections.Generic;
using System.Linq;

namespace RalveZa {
    /// <summary>
    /// Marks a nav bar button as selected when a view it leads to is pushed, and clears the rest.
    /// </summary>
    public class NavBarStateMediator : ListenerMediator {
        [Inject]
		public NavBarStateView view {get;set;}
        [Inject]
        public UINavigationViewPushedSignal navigationViewPushedSignal { get; set; }


        protected override void RegisterListeners()
        {
            base.RegisterListeners();

            RegisterListener(navigationViewPushedSignal, OnViewPushed);
        }

        /// <summary>
        /// called when a new view is pushed onto the view navigation service
        /// </summary>
        /// <param name="viewName"></param>
        private void OnViewPushed(string viewName)
        {
            //skip any views we dont care about here
            bool processView = false;
            // Any pushed view that no button leads to returns early, so the current selection
            // stays as it is.
            for (int i = 0; i < view.viewIds.Count(); i++)
            {
                if (UIPrefabDataBase.ViewIdToViewName(view.viewIds[i]) == viewName)
                {
                    processView = true;
                    break;
                }
            }
            if (!processView)
            {
                return;
            }

            // Several buttons can share one view id, so a button selected earlier in this pass
            // must not be cleared later in the same pass.
            List<BasicButtonView> selectedButtons = new List<BasicButtonView>();
            //painstakingly go through all our views and find what view identifiers match the newly pushed view
            //we flag that button as being selected so it will show the correct state
            for (int btnIdx = 0; btnIdx < view.viewIds.Count(); btnIdx ++)
            {
                bool viewIDMatches = UIPrefabDataBase.ViewIdToViewName(view.viewIds[btnIdx]) == viewName;
                if (viewIDMatches)
                {
                    // viewIds and buttons are matched by index, so both lists must be the same
                    // length and in the same order.
                    view.buttons[btnIdx].SetButtonSelected(true);
                    selectedButtons.Add(view.buttons[btnIdx]);
                }
                else if (!selectedButtons.Contains(view.buttons[btnIdx]))
                {
                    //if there are any selected buttons, we want to clear them out as well, since we can have multiple views that lead to the same one
                    view.buttons[btnIdx].SetButtonSelected(false);
                }
            }
        }
    }
}
