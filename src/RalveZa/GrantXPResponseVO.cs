namespace RalveZa
{
    /// <summary>
    /// The reply to experience granted to the player.
    /// </summary>
    public class GrantXPResponseVO : NetworkResponseVO
    {
    }
}
