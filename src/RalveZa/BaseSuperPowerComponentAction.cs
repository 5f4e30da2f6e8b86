/*
 * Runs a super power for the deploy flow. SetActiveComponent picks the super power component by
 * id. OnSuperPowerActivated then subscribes to the selection provider's super power confirmation
 * signal. When that signal fires, a TCommand is built from the owner's HQ building and the active
 * component id, passed through the overridable InitializeCommand hook, and executed by the
 * blackboard's command manager. CleanUp removes the listener, and Init clears activatedComponent,
 * so a component must be set again before each activation.
 */
using System;
using ZeroFormatter.Internal;
using System.Linq;

namespace RalveZa {
    public interface IBaseSuperPowerComponentAction {
        void SetActiveComponent(string id);
        void OnSuperPowerActivated();
        void CleanUp();
    }

    public abstract class BaseSuperPowerComponentAction<TComponent, TAction, TCommand> : EntitySelectionSystem.ComponentAction<TComponent>,
        IBaseSuperPowerComponentAction
        where TComponent : BaseSuperPowerComponentModel 
        where TAction : BaseSuperPowerAction, new()
        where TCommand : BaseSuperPowerPlayerCommand, new() {

        [Inject]
        public IPlayerCommandService playerCommandService { get; set; }

        [Inject]
        public SetSuperPowerButtonSignal setSuperPowerButtonSignal { get; set; }

        [Inject]
        public UnitActionSystemController actionSystemController { get; set; }

		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }

		[Inject]
		public HudPreviewPlayerFundsSignal previewPlayerFundsSignal { get; set; }

        protected BaseSuperPowerAction activatedAction;
        protected TComponent activatedComponent;

        protected BaseSuperPowerComponentAction() { }

        public override void Init() {
            base.Init();
            activatedComponent = null;
        }

        public override void CleanUp() {
            base.CleanUp();
            actionSystemController.selectionProvider.superPowerActivatedSignal.RemoveListener(OnSuperConfirmed);
        }

        /// <summary>
        /// Looks the component up by id on the unit that owns the bound component. It must run
        /// before a confirmation arrives, because CreateCommand reads activatedComponent's unit and
        /// owner.
        /// </summary>
        public void SetActiveComponent(string id) {
			activatedComponent = this.associatedComponent.associatedUnit.GetComponent<TComponent>(id);
        }

		/// <summary>
		/// Builds a menu entry of type TAction for the given super power, with its priority set to
		/// the passed index; subclasses can override it to fill more fields.
		/// </summary>
		protected virtual TAction CreateActionMenuItem(TComponent attachedSuperPower, int index) {
			TAction action = new TAction();
			action.associatedComponent = attachedSuperPower;
			action.hasSufficientPoints = true; //should be checked beforehand.
			action.priority = index++;
			action.isValid = true;
			return(action);
		}

        public virtual void OnSuperPowerActivated() {
            // Each call adds OnSuperConfirmed as a listener again; in the shown code only CleanUp
            // removes it.
            actionSystemController.selectionProvider.superPowerActivatedSignal.AddListener(OnSuperConfirmed);
        }
		
        /// <summary>
        /// Builds and runs the command for activatedComponent; when CreateCommand yields null
        /// because no HQ was found, the confirmation is ignored.
        /// </summary>
        private void OnSuperConfirmed(string superComponentId) {
            TCommand command = CreateCommand();
            if (command == null) {
                return;
            }
            blackboard.commandManager.ExecuteCommand(InitializeCommand(command));
        }

        /// <summary>
        /// The command is issued from the first owned building whose id contains "hq"; with none,
        /// no command is created and the default value is returned.
        /// </summary>
        protected TCommand CreateCommand() {
			BuildingModel hq = null;
			foreach (var b in activatedComponent.associatedUnit.owner.buildings)
			{
				if(b.id.Contains("hq"))
				{
					hq = b;
					break;
				}
			}

			if (hq == null) {
				return default(TCommand);
			}

			return (TCommand)playerCommandService
                .CreatePlayerCommand<TCommand>()
				.InitSuperPower(hq.uid, activatedComponent.id);
        }

        /// <summary>
        /// Hook for subclasses to add data to the command before it runs; the base returns it
        /// unchanged.
        /// </summary>
        protected virtual IPlayerCommand InitializeCommand(TCommand command) {
            return command;
        }
    }
}
