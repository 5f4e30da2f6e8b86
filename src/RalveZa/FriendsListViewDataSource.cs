/*
 * Shows friend records as cells, loading the FriendCell prefab from Resources on the first build
 * when none is assigned.
 */
using UnityEngine;

namespace RalveZa
{
	public class FriendsListViewDataSource : DefaultListViewDataSource<FriendVO, FriendCellView>
	{
		public override void ConfigureList(GameObject parent)
		{
			if(defaultPrefab == null)
				defaultPrefab = Resources.Load<GameObject>("Prefabs/UI/FriendCell");
			base.ConfigureList(parent);
		}
	}
}
