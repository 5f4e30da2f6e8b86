namespace RalveZa
{
    /// <summary>
    /// A provider the account has logged in with: its id and its TurboLoginType id.
    /// </summary>
    public class LoginRecordVO
    {
        public string id;
        public string type;
    }
}
