namespace RalveZa
{
    /// <summary>
    /// A feature that unlocks with the tag feature_unlock_tag.
    /// </summary>
    public class FeatureUnlocksVO
    {
        public string name;
        public string feature_unlock_tag;
    }
}
