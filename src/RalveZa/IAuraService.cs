namespace RalveZa
{
	/// <summary>
	/// Keeps the aura generators of the current match.
	/// </summary>
	public interface IAuraService
	{
		void Init(MatchModel match);
		void RegistrateAuraGenerator(IAuraGenerator auraGenerator);
		void UnRegistrateAuraGenerator(IAuraGenerator auraGenerator);
	}
}
