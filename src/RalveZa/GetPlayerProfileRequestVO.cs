namespace RalveZa
{
    /// <summary>
    /// Asks for the profile of the player target_turbo_user_id.
    /// </summary>
    public class GetPlayerProfileRequestVO : NetworkRequestVO<GetPlayerProfileResponseVO>
    {
        public string target_turbo_user_id;

        public GetPlayerProfileRequestVO(string targetUserId)
            : base("profile/get")
        {
            target_turbo_user_id = targetUserId;
        }
    }
}
