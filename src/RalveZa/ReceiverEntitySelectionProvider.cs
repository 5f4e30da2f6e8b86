using RalveZa.EntitySelectionSystem;

namespace RalveZa
{
	/// <summary>
	/// The selection of a turn that this device only receives (the CPU's, or the remote player's):
	/// the same signals and selection as the local player's blackboard, but with no state machine
	/// behind it, and no command sent from it.
	/// </summary>
	public class ReceiverEntitySelectionProvider : EntitySelectionBlackboard, IEntitySelectionProvider
	{
		public new void UnselectEntity()
		{
			CleanUp();
		}

		/// <summary>
		/// The turn's commands come from its own player.
		/// </summary>
		public new void ExecuteCommand(IPlayerCommand command)
		{
			Logger.Warn("A received turn sends no command: " + command);
		}
	}
}
