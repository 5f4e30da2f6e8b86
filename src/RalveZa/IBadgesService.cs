using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Attaches badges to UI containers by name and updates their counts.
    /// </summary>
    public interface IBadgesService
    {
        /// <summary>
        /// The badge is placed under the given transform. configView is optional.
        /// </summary>
        void AddBadgeToContainer(string name, Transform transform, UIBadgeConfigView configView = null);
        void UpdateKnownBadges();
        /// <summary>
        /// Sets the number shown on the badge registered under this name.
        /// </summary>
        void UpdateBadge(string name, int number);
    }
}
