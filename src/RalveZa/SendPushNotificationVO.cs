namespace RalveZa
{
    /// <summary>
    /// Nudges the opponent of a match with a push notification that it is their turn.
    /// </summary>
    public class SendPushNotificationVO : NetworkRequestVO<NetworkResponseVO>
    {
        public string match_id;

        public SendPushNotificationVO(string matchId)
            : base("notification/push")
        {
            match_id = matchId;
        }
    }
}
