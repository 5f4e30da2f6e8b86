/*
 * A friends/get request with no parameters, answered by GetFriendsResponseVO.
 */
namespace RalveZa
{
    public class GetFriendsRequestVO : NetworkRequestVO<GetFriendsResponseVO>
    {
        public GetFriendsRequestVO()
            : base("friends/get")
        {
        }
    }
}
