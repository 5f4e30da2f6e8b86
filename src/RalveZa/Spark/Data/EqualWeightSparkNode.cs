namespace RalveZa.Spark.Data {

    /// <summary>
    /// The weight of an action node that weighs every candidate the same, so the agent takes the
    /// candidates in the order the action nodes make them.
    /// </summary>
    [FormulaNode( "EqualWeight" )]
    public class EqualWeightSparkNode : SparkNode<float> {

        public EqualWeightSparkNode() : base() {
        }

        public override float GetValue() {
            return 1f;
        }
    }
}
