namespace RalveZa
{
	/// <summary>
	/// Events that GenericEnumTriggerEventSignal carries to the trigger system.
	/// </summary>
	public enum GenericEnumForTriggerEventEnum
	{
		EMPTY,
		COMBAT_PHASE,
		PLAYER_MOVED_UNIT,
		ENUM_UNITS_DESTOYED,
		HTOActivated
	}
}
