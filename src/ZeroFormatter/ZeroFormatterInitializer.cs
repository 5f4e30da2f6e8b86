/*
 * Registers, with ZeroFormatter's DefaultResolver, the object formatters for each record type and
 * the dictionary, array and list formatters their fields use. Unity runs Register before the first
 * scene loads, so they are in place before any serialization. A static flag turns every later call
 * into a no-op.
 */
using System.Collections.Generic;
using ZeroFormatter.Formatters;
using ZeroFormatter.Internal;
using ZeroFormatter.Segments;

namespace ZeroFormatter {
    public static class ZeroFormatterInitializer {
        /// <summary>
        /// Set on the first call. It is static, so it lasts for the whole app domain.
        /// </summary>
        static bool registered = false;

        /// <summary>
        /// BeforeSceneLoad runs this after assemblies load but before the first scene's objects
        /// awake, so scene code can serialize right away.
        /// </summary>
        [UnityEngine.RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void Register() {
            // Repeated calls, manual or automatic, return here without registering twice.
            if (registered) {
                return;
            }

            // The flag is set before any registration, so a reentrant call made during these
            // registrations returns at once.
            registered = true;

            // Each record type gets its own formatter, bound to DefaultResolver. The same resolver
            // type must be used when serializing, or these formatters are not the ones looked up.
            Formatter<DefaultResolver, global::RalveZa.AchievementPrerequisiteEventVO>.Register(new global::ZeroFormatter.DynamicObjectSegments.RalveZa.AchievementPrerequisiteEventVOFormatter<DefaultResolver>());
            Formatter<DefaultResolver, global::RalveZa.AchievementPrerequisiteProductVO>.Register(new global::ZeroFormatter.DynamicObjectSegments.RalveZa.AchievementPrerequisiteProductVOFormatter<DefaultResolver>());
            Formatter<DefaultResolver, global::RalveZa.AchievementVO>.Register(new global::ZeroFormatter.DynamicObjectSegments.RalveZa.AchievementVOFormatter<DefaultResolver>());
            Formatter<DefaultResolver, global::RalveZa.AchievementVOList>.Register(new global::ZeroFormatter.DynamicObjectSegments.RalveZa.AchievementVOListFormatter<DefaultResolver>());
            Formatter<DefaultResolver, global::RalveZa.GachaInfoVO>.Register(new global::ZeroFormatter.DynamicObjectSegments.RalveZa.GachaInfoVOFormatter<DefaultResolver>());
            Formatter<DefaultResolver, global::RalveZa.GachaInfoVOList>.Register(new global::ZeroFormatter.DynamicObjectSegments.RalveZa.GachaInfoVOListFormatter<DefaultResolver>());
            Formatter<DefaultResolver, global::RalveZa.ProductVO>.Register(new global::ZeroFormatter.DynamicObjectSegments.RalveZa.ProductVOFormatter<DefaultResolver>());
            Formatter<DefaultResolver, global::RalveZa.ProductVOList>.Register(new global::ZeroFormatter.DynamicObjectSegments.RalveZa.ProductVOListFormatter<DefaultResolver>());
            Formatter<DefaultResolver, global::RalveZa.UpgradePrerequisiteTagVO>.Register(new global::ZeroFormatter.DynamicObjectSegments.RalveZa.UpgradePrerequisiteTagVOFormatter<DefaultResolver>());
            Formatter<DefaultResolver, global::RalveZa.UpgradePrerequisiteProductVO>.Register(new global::ZeroFormatter.DynamicObjectSegments.RalveZa.UpgradePrerequisiteProductVOFormatter<DefaultResolver>());
            Formatter<DefaultResolver, global::RalveZa.UpgradeInputItemVO>.Register(new global::ZeroFormatter.DynamicObjectSegments.RalveZa.UpgradeInputItemVOFormatter<DefaultResolver>());
            Formatter<DefaultResolver, global::RalveZa.UpgradeVO>.Register(new global::ZeroFormatter.DynamicObjectSegments.RalveZa.UpgradeVOFormatter<DefaultResolver>());
            Formatter<DefaultResolver, global::RalveZa.UpgradeVOList>.Register(new global::ZeroFormatter.DynamicObjectSegments.RalveZa.UpgradeVOListFormatter<DefaultResolver>());
            // Dictionary formatters for string keys. The string-to-string one serves
            // AchievementVO.metadata.
            Formatter.RegisterDictionary<DefaultResolver, System.String, System.Int32>();
            Formatter.RegisterDictionary<DefaultResolver, System.String, System.String>();
            // Registers an array formatter for string elements, alongside the List formatters
            // below.
            Formatter.RegisterArray<DefaultResolver, System.String>();
            // Each List of a record type gets a collection formatter, such as
            // List<AchievementPrerequisiteEventVO> for AchievementVO.prerequisite_events.
            Formatter.RegisterCollection<DefaultResolver, global::RalveZa.AchievementPrerequisiteEventVO, List<global::RalveZa.AchievementPrerequisiteEventVO>>();
            Formatter.RegisterCollection<DefaultResolver, global::RalveZa.AchievementPrerequisiteProductVO, List<global::RalveZa.AchievementPrerequisiteProductVO>>();
            Formatter.RegisterCollection<DefaultResolver, global::RalveZa.AchievementVO, List<global::RalveZa.AchievementVO>>();
            Formatter.RegisterCollection<DefaultResolver, global::RalveZa.GachaInfoVO, List<global::RalveZa.GachaInfoVO>>();
            Formatter.RegisterCollection<DefaultResolver, global::RalveZa.ProductVO, List<global::RalveZa.ProductVO>>();
            Formatter.RegisterCollection<DefaultResolver, global::RalveZa.UpgradeInputItemVO, List<global::RalveZa.UpgradeInputItemVO>>();
            Formatter.RegisterCollection<DefaultResolver, global::RalveZa.UpgradePrerequisiteProductVO, List<global::RalveZa.UpgradePrerequisiteProductVO>>();
            Formatter.RegisterCollection<DefaultResolver, global::RalveZa.UpgradePrerequisiteTagVO, List<global::RalveZa.UpgradePrerequisiteTagVO>>();
            Formatter.RegisterCollection<DefaultResolver, global::RalveZa.UpgradeVO, List<global::RalveZa.UpgradeVO>>();
            // List<string> backs fields such as tag_ids, reward_entry_ids and
            // prerequisite_achievement_ids.
            Formatter.RegisterCollection<DefaultResolver, System.String, List<System.String>>();
        }
    }
}
