/*
 * Priority constants for match actions; lower numbers sort first in MatchActionCollection, so
 * HIGHEST (10) leads and LOWEST (100) ends the list.
 */
namespace RalveZa
{
    public class MatchActionPriority
    {
        public const int PRIORITY_HIGHEST = 10;
        public const int PRIORITY_CEO_ARM_ATTACK = 15;
        public const int PRIORITY_HIGH = 20;
        public const int PRIORITY_CREATE = 30;
		public const int PRIORITY_LOW = 50;
		public const int PRIORITY_WAIT = 60;
		public const int PRIORITY_UNLOAD = 65;
		public const int PRIORITY_CONFIRM = 70;
		public const int PRIORITY_UNDO = 71;
		public const int PRIORITY_CANCEL = 72;
        public const int PRIORITY_LOWEST = 100;
    }
}
