/*
 * Per-agent think settings, stored on both blackboards; editorHasControl stops SparkAgent from
 * invoking its command callback.
 */
using RalveZa.Spark.Impl;

namespace RalveZa.Spark
{
    public class SparkAgentThinkOptions
    {
        public bool editorHasControl;
        public SparkBehaviorVO behavior;
        public float threshold;
        public int maxSelectableRandomActions;

        public SparkAgentThinkOptions()
        {
            behavior = new SparkBehaviorVO();
        }
    }
}
