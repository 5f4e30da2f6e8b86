/*
 * Request asking the server to claim the achievement achievement_id, answered with a
 * ClaimAchievementResponseVO.
 */
namespace RalveZa
{
    public class ClaimAchievementRequestVO : NetworkRequestVO<ClaimAchievementResponseVO>
    {
        public string achievement_id;

        public ClaimAchievementRequestVO(string achievementId)
            : base("achievement/claim")
        {
            achievement_id = achievementId;
        }
    }
}
