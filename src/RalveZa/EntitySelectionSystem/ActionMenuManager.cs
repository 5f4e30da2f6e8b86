/*
 * Keeps the list of match actions shown in the action menu, each paired with the callback run when
 * the player picks it, and shows, hides and highlights that menu by dispatching signals on the
 * blackboard's selection provider. Callers add actions with their callbacks and then call
 * ShowActionMenu. A pick coming back through actionSelectedSignal is routed to the matching
 * callback. PushActionsStack and PopActionsStack let a nested menu, such as a cancel-only one,
 * replace the current actions and later restore them together with the action that was
 * highlighted.
 */
namespace RalveZa.EntitySelectionSystem
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using UnityEngine;


    public class ActionMenuManager : MoveOrActionManager
    {
        /// <summary>
        /// Last action passed to HighlightAction; OnActionSelected compares against it so a
        /// callback can tell whether its action was already highlighted.
        /// </summary>
        private IMatchAction currentHighlightedAction;

        private MatchActionCollection actions;
        /// <summary>
        /// Keyed by action instance, so adding the same action again replaces its callback instead
        /// of adding a second one.
        /// </summary>
        private Dictionary<IMatchAction, Action<IMatchAction, bool>> callbacks;

        /// <summary>
        /// Snapshot of one menu level, saved by PushActionsStack and restored by PopActionsStack.
        /// </summary>
        private class ActionStack
        {
            public IMatchAction currentHighlightedAction;
            public MatchActionCollection actions;
            public Dictionary<IMatchAction, Action<IMatchAction, bool>> callbacks;
        }

        private Stack<ActionStack> actionsStack;

        public ActionMenuManager() : base()
        {
        }

        /// <summary>
        /// Creates the collections the other methods use, so it must run before AddAction or the
        /// stack calls; running it again discards every added action and saved level.
        /// </summary>
        public override void Init()
        {
            base.Init();
            actions = new MatchActionCollection();
            actionsStack = new Stack<ActionStack>();
            callbacks = new Dictionary<IMatchAction, Action<IMatchAction, bool>>();
        }

        protected override void AddListeners()
        {
            base.AddListeners();

            blackboard.selectionProvider.actionSelectedSignal.AddListener(OnActionSelected);
        }

        public override void CleanUp()
        {
            base.CleanUp();
            HideActionMenu();
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();

            blackboard.selectionProvider.actionSelectedSignal.RemoveListener(OnActionSelected);
        }

        public void AddAction(IMatchAction action, Action<IMatchAction, bool> callback)
        {
            actions.AddAction(action);
            callbacks[action] = callback;
        }

        public void ShowActionMenu()
        {
            // With no actions nothing is dispatched, so an empty menu is never shown and a menu
            // already on screen stays as it is.
            if (actions.Any())
            {
                blackboard.selectionProvider.showUnitActionsSignal.Dispatch(actions);
            }
        }

        private void OnCancelDeployClicked(IMatchAction unitAction, bool isActive)
        {
            blackboard.CleanUpManagers(true, true);
            blackboard.InitManagers(true);
        }

        public void OnActionSelected(IMatchAction action)
        {
            // Throws KeyNotFoundException if the picked action was not added at the current stack
            // level. The bool is true only when this same instance was highlighted before the
            // pick.
            callbacks[action](action, action == currentHighlightedAction);
        }

        public void HideActionMenu()
        {
            blackboard.selectionProvider.hideActionsSignal.Dispatch();
        }

        public void HighlightAction(IMatchAction action)
        {
            // Highlighting the action that is already current dispatches nothing.
            if (currentHighlightedAction != action)
            {
                blackboard.selectionProvider.setHighlightUnitActionSignal.Dispatch(action, true);
                currentHighlightedAction = action;
            }
        }

        public void ShowInfoAction(IMatchAction action)
        {
            blackboard.selectionProvider.showInfoUnitActionSignal.Dispatch(action, true);
        }

        /// <summary>
        /// Saves the current collection and dictionary by reference, then creates new ones so later
        /// AddAction calls touch only the new level.
        /// </summary>
        public void PushActionsStack()
        {
            actionsStack.Push(new ActionStack
            {
                currentHighlightedAction = currentHighlightedAction,
                actions = actions,
                callbacks = callbacks
            });

            actions = new MatchActionCollection();
            callbacks = new Dictionary<IMatchAction, Action<IMatchAction, bool>>();
            HideActionMenu();
        }

        public void PopActionsStack()
        {
            HideActionMenu();

            // Throws InvalidOperationException if no matching push was made.
            ActionStack actionStack = actionsStack.Pop();

            actions = actionStack.actions;
            callbacks = actionStack.callbacks;
            // Cleared so that the HighlightAction call below sees a change and dispatches the
            // highlight again for the restored menu.
            currentHighlightedAction = null;

            ShowActionMenu();

            if (actionStack.currentHighlightedAction != null)
            {
                HighlightAction(actionStack.currentHighlightedAction);
            }
        }
    }
}
