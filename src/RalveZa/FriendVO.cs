namespace RalveZa
{
    /// <summary>
    /// A player to battle: a friend, or a CPU opponent (isAi).
    /// </summary>
    public class FriendVO
    {
        public string turbo_user_id;
        public string name;
        public string name_corp;
        public string photo_url;
        public bool isAi;
    }
}
