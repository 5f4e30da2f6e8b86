/*
 * Swaps atlases one at a time or all together, and reports whether HD atlases are in use.
 */
namespace RalveZa
{
    public interface IAtlasReplacementService
    {
        bool isUsingHDAtlases { get; }

        void ReplaceAtlas(string referenceAltasId);

        void ReplaceAllAtlases();
    }
}
