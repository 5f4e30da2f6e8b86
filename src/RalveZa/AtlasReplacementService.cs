namespace RalveZa
{
    /// <summary>
    /// Keeps the standard atlases. No file names an atlas or an HD variant of one, so a
    /// replacement finds nothing to swap in, and HD atlases are never the ones in use.
    /// </summary>
    public class AtlasReplacementService : IAtlasReplacementService
    {
        public bool isUsingHDAtlases
        {
            get { return false; }
        }

        public void ReplaceAtlas(string referenceAltasId)
        {
            Logger.Log("No HD variant of atlas " + referenceAltasId + "; the standard one stays.", GameLoggerLevel.LOADING);
        }

        public void ReplaceAllAtlases()
        {
            // No reference atlas is known, so there is none to replace.
        }
    }
}
