/*
 * Extension with Setup from config data and a match, Init and CleanUp.
 */
namespace RalveZa
{
	public interface IPlayerCommandExtension
	{
		void Setup(object configData, MatchModel matchModel);
		void Init();
		void CleanUp();
	}
}
