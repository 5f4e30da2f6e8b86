namespace RalveZa
{
    /// <summary>
    /// What happened to an achievement.
    /// </summary>
    public enum AchievementOperationType
    {
        CLAIM_COMPLETED,
    }
}
