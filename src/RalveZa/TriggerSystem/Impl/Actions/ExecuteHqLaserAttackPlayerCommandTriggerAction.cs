/*
 * Fires the current player's HQ laser super power. Init declines when the command reports it
 * cannot execute in the current match. Otherwise it logs a warning and aims the command from the
 * first HQ in the current player's state.
 */
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "ExecuteHqLaserAttackPlayerCommand", "HQ Laser Attack", "Building", "Attacks enemy HQ.", "    Attacks enemy HQ with laser." ) ]	
	public class ExecuteHqLaserAttackPlayerCommandTriggerAction : ExecutePlayerCommandTriggerAction <SuperPowerHqLaserPlayerCommand>
	{
		public ExecuteHqLaserAttackPlayerCommandTriggerAction() :
			base() { }

		[ Inject ] public ICurrentMatchService currentMatchService { get; set; }
		
		protected override bool Init ( SuperPowerHqLaserPlayerCommand playerCommand )
		{
			if(!SuperPowerHqLaserPlayerCommand.CanExecute( currentMatchService.currentMatch))
			{
				return false;
			}

			Logger.Warn("Trigger is using old laser logic");
			playerCommand.InitSuperPower(currentMatchService.currentMatch.state.currentPlayerState.GetHqs()[0].uid,"comp_hq_laser_0");
			return true;		
		}
	}
}
