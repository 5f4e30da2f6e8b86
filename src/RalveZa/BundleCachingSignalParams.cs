namespace RalveZa
{
    /// <summary>
    /// A bundle being cached: its name and its place (from 1) among the totalCount being cached.
    /// </summary>
    public class BundleCachingSignalParams
    {
        public readonly string bundleName;
        public readonly int index;
        public readonly int totalCount;

        public BundleCachingSignalParams(string bundleName, int index, int totalCount)
        {
            this.bundleName = bundleName;
            this.index = index;
            this.totalCount = totalCount;
        }
    }
}
