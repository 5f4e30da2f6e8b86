/*
 * Fills a friend or opponent cell from a FriendVO, storing its turbo_user_id and setting the name,
 * corp and reward labels.
 */
using System;
using UnityEngine;

namespace RalveZa
{
	public class FriendCellView : CellView<FriendVO>
	{
		public LocalizedLabel opponentNameLabel;
		public LocalizedLabel opponentCorpLabel;
		public LocalizedLabel rewardLabel;
		public PlayerProfileImageView opponentImage;

		[NonSerialized]
		public string turboId;
		
		/// <summary>
		/// Looked up on first access and cached; if the component is missing, the lookup repeats on
		/// every access and returns null.
		/// </summary>
		UIButtonFocused _focusedButton;
		public UIButtonFocused focusedButton
		{
			get
			{
				if (_focusedButton == null)
				{
					_focusedButton = GetComponent<UIButtonFocused>();
				}
				
				return _focusedButton;
			}
		}
		
		public override void Init(FriendVO friend)
		{
			if (friend == null)
				return;
			
			// AI entries show their names unchanged and load no picture; other players get
			// fallback texts for empty names, and their photo URL is loaded.
			if (friend.isAi)
			{
				turboId = friend.turbo_user_id;
				opponentNameLabel.localizedText = friend.name;
				opponentCorpLabel.localizedText = friend.name_corp;
				rewardLabel.localizedText = "666";
			}
			else
			{
				turboId = friend.turbo_user_id;
				opponentNameLabel.localizedText = String.IsNullOrEmpty(friend.name) ? "Random Player" : friend.name;
				opponentCorpLabel.localizedText = String.IsNullOrEmpty(friend.name_corp) ? "Random Corp" : friend.name_corp;
				rewardLabel.localizedText = "666";
				opponentImage.SetImageUrl(friend.photo_url);
			}
		}
	}
}
