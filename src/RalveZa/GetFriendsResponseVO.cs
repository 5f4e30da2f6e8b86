/*
 * The reply to GetFriendsRequestVO, listing FriendVO entries.
 */
using System.Collections.Generic;

namespace RalveZa
{
    public class GetFriendsResponseVO : NetworkResponseVO
    {
        public List<FriendVO> friends;
    }
}
