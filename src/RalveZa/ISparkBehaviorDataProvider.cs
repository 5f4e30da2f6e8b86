/*
 * Defines behavior data lookup by id, after an initialization that reports completion through a
 * callback.
 */
using System;

namespace RalveZa
{
    public interface ISparkBehaviorDataProvider
	{
        SparkBehaviorVO this[ string behaviorId ] { get; }
		void Init( Action completeCallback );
    }
}
