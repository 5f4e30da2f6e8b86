namespace RalveZa
{
	/// <summary>
	/// Outcome of one hit. Success names the same value as Hit, so attacker components that check
	/// for Success act on every plain hit.
	/// </summary>
	public enum AttackResultType
	{
		Unknown,
		Hit,
		Success = Hit,
		Miss,
		Evade,
		Armor,
		ArmorCharge,
		ArmorRecharging,
		ARMOR_PIERCED,
		ARMOR_BROKEN
	}
}
