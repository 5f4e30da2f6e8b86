

/*
 * Defines setting the current mission id and reading a general tip.
 */
namespace RalveZa
{
	public interface ITipsService
    {
		void SetMissionId(string missionId);
		TipVO generalTip { get; }
	}
}
