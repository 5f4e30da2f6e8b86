/*
 * Pairs a manifest of file entries with a string-to-string dictionary of database content.
 */
using System.Collections.Generic;
using RalveZa;

namespace RalveZa.BattleCore
{
    public class DataBaseInfo
    {
        public ManifestVO<ManifestFileVO> manifest;
        public Dictionary<string, string> dataBase;

        public DataBaseInfo(ManifestVO<ManifestFileVO> manifest, Dictionary<string, string> dataBase)
        {
            this.manifest = manifest;
            this.dataBase = dataBase;
        }
    }
}
