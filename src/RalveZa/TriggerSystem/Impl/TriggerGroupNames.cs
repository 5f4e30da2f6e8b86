/*
 * Group name strings for global and match triggers; each equals its constant's name.
 */
namespace RalveZa.TriggerSystem.Impl
{
    public static class TriggerGroupNames
    {
        public const string GLOBAL_TRIGGERS = "GLOBAL_TRIGGERS";
        public const string MATCH_TRIGGERS = "MATCH_TRIGGERS";
    }
}
