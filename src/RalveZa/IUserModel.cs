/*
 * Defines the signed-in user's state: identity, photo URL, progression values, color indices,
 * balances and an accelerator end time. It also holds device, Facebook, session and platform
 * tokens. The Facebook, session and platform tokens each pair a read-only existence check with a
 * delete call. Completed objectives are recorded and queried by id.
 */
namespace RalveZa
{
    public interface IUserModel
    {
        bool loggedIn { get; set; }
        string id { get; set; }
        string username { get; set; }
        ItemVO turboUserNameItem { get; set; }
        string photo_url { get; set; }
        long xp { get; set; }
        long level { get; set; }
        long pvpTier { get; set; }
        long cred { get; set; }
        long primaryColorIndex { get; set; }
        long secondaryColorIndex { get; set; }
        long softBalance { get; set; }
        long hardBalance { get; set; }
        long currencyAcceleratorEndTime { get; set; }
        string deviceToken { get; set; }
        string facebookAccessToken { get; set; }
        bool facebookAccessTokenExists { get; }
        void DeleteFacebookAccessToken();
        string facebookUsername { get; set; }
        string turboSessionToken { get; set; }
        bool turboSessionTokenExists { get; }
        void DeleteTurboSessionToken();
        string platformAccessToken { get; set; }
        bool platformAccessTokenExists { get; }
        void DeletePlatformAccessToken();
        string platformUsername { get; set; }

        void AddCompletedObjective( string objectiveId );
        bool HasCompletedObjective( string objectiveId );
    }
}
