/*
 * Defines super power lookups by id, for activation cost and component info, plus a toggle for
 * elaborate animations.
 */
namespace RalveZa
{
	public interface ISuperPowersService
	{
		int GetSuperPowerActivationCost( string id );
		SuperPowerComponentVO GetSuperPowerComponentInfo( string id );
		void SetElaborateAnimationsActive(bool active);
		bool AreElaborateAnimationsActive();
    }
}
