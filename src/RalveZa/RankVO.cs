/*
 * Pairs a rank number with the ScoreVO it belongs to.
 */
namespace RalveZa
{
	public class RankVO
	{
		public RankVO(){}
		public int rankNumber;
		public ScoreVO score;
	}
}
