/*
 * Shared by the platform auth states; loginAttempted prevents repeated transitions after a
 * connection result.
 */
using UnityEngine;

namespace RalveZa {
    public class PlatformAuthBlackboard {
        public bool loginAttempted;
    }
}
