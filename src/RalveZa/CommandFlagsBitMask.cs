namespace RalveZa
{
	/// <summary>
	/// Bits of a player command's commandExecuterFlags. Local senders set 16 with one bit of their
	/// own (trigger 1, CPU 2, player selection 4); a command that came over the network carries 8
	/// alone, so none of the local checks (such as the move confirm sound's 20) match it.
	/// </summary>
	public static class CommandFlagsBitMask
	{
		public const long IsNetworkMessage = 8L;
	}
}
