/*
 * Defines an XP lookup by string, initialization, an inventory refresh that forces by default, and
 * level-up notifications.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public interface IXPService
	{
        Dictionary<string, ItemVO> buildingXPLookup { get; }
        void Init();
        void RefreshXpInventory ( bool forceRefresh = true );
        void HandleLevelUpNotifications();
	}
}
