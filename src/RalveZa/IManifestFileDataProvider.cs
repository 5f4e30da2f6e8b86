/*
 * Declares a provider of manifest entries and file text keyed by data id; Init and the single-item
 * lookups return promises, while GetManifests returns a list directly.
 */
using System.Collections.Generic;
using strange.extensions.promise.impl;
using RalveZa.BattleCore;

namespace RalveZa
{
    public interface IManifestFileDataProvider
    {
        Promise Init();

        void ReleaseData();

        Promise<ManifestFileVO> GetManifestData(ManifestFileVO file);

        Promise<string> GetFileData(string dataId);

        Promise<ManifestFileVO> GetFileManifestData(string dataId);

        List<ManifestFileVO> GetManifests(string dataId);
    }
}
