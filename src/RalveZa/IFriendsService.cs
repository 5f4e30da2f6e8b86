/*
 * Friends contract: checks whether an id belongs to a friend, and requests the friend list through
 * FriendsRetrievedHandler with a success flag. It also loads and releases profile picture
 * textures.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RalveZa
{
		public delegate void FriendsRetrievedHandler(List<FriendVO> friends, bool success);
		
		public interface IFriendsService
		{
				bool IsFriend (string turboId);
				
				void RequestFriends(FriendsRetrievedHandler onFriendsRetrieved, bool includeSelf);
				
				void UpdateProfilePicture(ProfilePicRetrievedHandler picHandler, string url, string turboId, bool forceUpdate = false);
				
				void ReleaseProfilePicture(Texture2D texture);
		}
}
