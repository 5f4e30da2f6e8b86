namespace RalveZa
{
/// <summary>
/// These states are ordered by mission progress from Locked to Redeemed. Add new ones in their
/// progress position only if no code compares them by ordinal.
/// </summary>
public enum CampaignNodeViewState
    {
        // locked view (no clickable)
        Locked,

        // level selection before start (clickable)
        Disengaged,

        // level up acknowledged (clickable)
        Acknowledged,

        // ready to play (clickable /w green start button?)
        Ready,

        // mission in progress (clickable)
        InProgress,
        
        // completed (clickable)
        Completed,

        // rewards collected (clickable)
        Redeemed,
		
    }
}
