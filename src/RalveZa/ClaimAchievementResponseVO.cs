using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Every achievement the player has claimed, the items the claim granted and the new balance.
    /// </summary>
    public class ClaimAchievementResponseVO : NetworkResponseVO
    {
        public List<AchievementResponseVO> achievements;
        public List<ItemVO> reward_items;
        public List<ItemVO> currency_balance;
    }
}
