/*
 * Versioned manifest naming a branch and listing its file entries.
 */
using System.Collections.Generic;
using RalveZa;

namespace RalveZa.BattleCore
{
    public class ManifestVO<TFileVO>
    {
        public int version;
        public string branch;
        public List<TFileVO> files;
    }
}
