/*
 * Holds the map texture entries loaded from the "map_texture_library" asset bundle and serves
 * lookups by visual id, falling back to the library's first entry. Loading starts at construction
 * if the bundle service is ready, or else when it signals that it is. Loading runs again whenever
 * the bundle manifest reloads, which first empties the lookup dictionary. Until the load callback
 * runs, lookups only log a warning and work from whatever is held.
 */
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
	public class MapTextureLibraryService : IMapTextureLibraryService
	{
        private List<MapTextureItemVO> textureLibList;
        private Dictionary<string, MapTextureItemVO> textureLibDictionary;
        private bool loadCompleted;

        [Inject] public IBundleService bundleService { get; set; }
        [Inject] public BundleServiceReadySignal bundleServiceReadySignal { get; set; }
        [Inject] public BundleManifestReloadedSignal bundleManifestReloadedSignal { get; set; }

        [PostConstruct]
        public void PostConstruct()
        {
            textureLibDictionary = new Dictionary<string, MapTextureItemVO>();
			if( bundleService.isReady )
			{
                LoadDataFromBundle();
			}
			else
			{
                bundleServiceReadySignal.AddListener(LoadDataFromBundle);
			}
            bundleManifestReloadedSignal.AddListener(OnBundleManifestReloaded);
        }

        /// <summary>
        /// The load callback replaces both the list and the dictionary.
        /// </summary>
        private void LoadDataFromBundle()
        {
            bundleService.LoadBundle<MapTextureLibraryBundle>("map_texture_library", false, OnMapTextureLibraryBundleLoaded);
        }

        private void OnBundleManifestReloaded()
		{
            Logger.Debug("MapTextureLibraryService.OnBundleManifestReloaded");
            textureLibDictionary.Clear();
            LoadDataFromBundle();
        }

        /// <summary>
        /// A miss always leaves vo null, so any unknown id, or any lookup that finds the dictionary
        /// empty, gets DefaultMapTexture instead. That default is null while no list has loaded.
        /// </summary>
        public MapTextureItemVO GetMapTextureItem(string visualId)
        {
            if (!loadCompleted)
            {
                Logger.Warn("Trying to find map texture but the bundle wasn't loaded yet");
            }

            MapTextureItemVO vo;
            if (textureLibDictionary.TryGetValue(visualId, out vo))
            {
                return vo;
            }

            if (vo == null)
            {
                Logger.Warn("Cred data and visual data do not match for visual id: " + visualId + " ------ using Riverfall as backup visuals.");
                vo = DefaultMapTexture();
            }

            return vo;
        }

        public MapTextureItemVO DefaultMapTexture()
        {
            if(!loadCompleted)
            {
                Logger.Warn("Trying to find map texture but the bundle wasn't loaded yet");
            }

            if (textureLibList == null)
            {
                return null;
            }
            return textureLibList.FirstOrDefault();
        }

        /// <summary>
        /// When the map entry has tier textures, returns the first one whose missionVisualId equals
        /// visualId, or null if none matches. Without tier textures it uses the default map's first
        /// tier texture.
        /// </summary>
        public MissionTextureItemVO GetMissionTextureItem(MapTextureItemVO mapTextureVO, string visualId)
        {
            if (mapTextureVO.tierTextures == null)
            {
                Logger.Warn("Cred data and tier data do not match for visual id: " + visualId + " ------ using null as backup visuals.");
                return DefaultMapTexture().tierTextures.FirstOrDefault();
            }

            return mapTextureVO.tierTextures.Where(map => map.missionVisualId == visualId).FirstOrDefault();
        }

        void OnMapTextureLibraryBundleLoaded(string name, MapTextureLibraryBundle textureLib)
        {
            textureLibList = textureLib.textureItemVOs;
            // Duplicate visual ids keep only their first entry in list order, so ToDictionary
            // never meets a repeated key. The list itself keeps all entries, and DefaultMapTexture
            // reads its first one.
            textureLibDictionary = textureLibList.GroupBy(lib => lib.visualId).Select(lib => lib.First()).ToDictionary(s => s.visualId, s => s);
            loadCompleted = true;
            Logger.Debug("Texture Lib Bundle loaded.");
        }
    }
}
