using System.Collections.Generic;

namespace RalveZa
{
	public interface IPlayerCommandResult
	{
		/// <summary>
		/// Settable flags, mirroring commandExecuterFlags on IPlayerCommand.
		/// </summary>
		long commandExecuterFlags { get; set; }

		List<IPlayerCommand> subCommands { get; }

		PlayerCommandResultExtensionData extensionData { get; }

		CommandTrackEventResult commandTrackEventResult { get; set; }

		// prevents or allows input from the player while visuals for history's state are playing
		bool visualsDisableInput { get; }
	}
}
