/*
 * Serves Texture2D objects from texture packages held in two libraries, generic and unit; each
 * caches loaded textures by id and falls back to a named default texture. Init builds both
 * libraries, and each constructor reads the package names for its type from IBundleService and
 * starts loading its default. The completion callback fires once both default loads have reported
 * success or failure. LoadTexture routes to a library by type, and a unit id ending in _default
 * falls back to the bare id when no package has the suffixed name. The bundle service's manifest
 * and lookup table must be built before Init.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

namespace RalveZa
{
    public class BundledTexturesLibrary : IBundledTexturesLibrary
    {
        [Inject]
        public IBundleService bundleService {get; set;}

        private TextureLibrary<GenericTextureBundle> genericTextureLib;
        private TextureLibrary<UnitTextureBundle> unitTextureLib;

        /// <summary>
        /// Must equal the number of TextureLibrary instances created in Init, since the callback
        /// fires only when initCount reaches it.
        /// </summary>
        private const int NUM_LIBRARIES = 2;
        private int initCount;
        private Action initCompleteCallback;

        public void Init(Action completeCallback)
        {
            initCompleteCallback = completeCallback;
            
            // 'missing' and 'empty' are the package names loaded as each library's fallback
            // texture.
            genericTextureLib = new TextureLibrary<GenericTextureBundle>(bundleService, "missing", OnTextureLibraryInitComplete);
            unitTextureLib = new TextureLibrary<UnitTextureBundle>(bundleService, "empty", OnTextureLibraryInitComplete);
        }

        public void LoadTexture(string id, BundledTextureLibraryType libraryType, Action<Texture2D> onLoadCallback)
        {
            switch(libraryType)
            {
                case BundledTextureLibraryType.Generic:
                    LoadGenericTexture(id, onLoadCallback);
                    break;
                case BundledTextureLibraryType.Unit:
                    LoadUnitTexture(id, onLoadCallback);
                    break;
                default:
                    Logger.Error("Unhandled texture library type " + libraryType);
                    break;
            }
        }

        public void LoadGenericTexture(string id, Action<Texture2D> onLoadCallback)
        {
            genericTextureLib.LoadTexture(id, onLoadCallback);
        }

        public void LoadUnitTexture(string unitId , Action<Texture2D> onLoadCallback)
        {
            // For example, 'knight_default' with no package of that name becomes 'knight'. Replace
            // removes every occurrence of the text, not only the suffix.
            if(unitId.EndsWith("_default") && !unitTextureLib.TextureExists(unitId))
            {
                unitId = unitId.Replace("_default", string.Empty);
            }

            unitTextureLib.LoadTexture(unitId, onLoadCallback);
        }

        private void OnTextureLibraryInitComplete()
        {
            initCount++;
            // Success and failure callbacks both count, so a failed default load still lets init
            // complete.
            if(initCount == NUM_LIBRARIES)
            {
                initCompleteCallback();
            }
        }

        private class TextureLibrary<T> where T : AbstractTextureBundle
        {
            private IBundleService bundleService;
            /// <summary>
            /// Package names from the manifest at construction; ids outside this set get the
            /// default texture with no load attempt.
            /// </summary>
            private HashSet<string> allAvailableTextures;
            /// <summary>
            /// Loaded textures by id. Entries whose Unity object has been destroyed compare equal
            /// to null and are removed by ClearUnloadedTextures.
            /// </summary>
            private Dictionary<string , Texture2D> loadedTextures;

            /// <summary>
            /// The constructor always overwrites this initial value.
            /// </summary>
            private string defaultTextureId = "default";

            public TextureLibrary(IBundleService bundleService, string defaultTextureId, Action doneLoadingCallback)
            {
                this.bundleService = bundleService;
                this.defaultTextureId = defaultTextureId;

                loadedTextures = new Dictionary<string, Texture2D>();

                string[] textureBundleNames = bundleService.FindAllBundleNamesOfType<T>();
                // FindAllBundleNamesOfType can return null, which is treated as an empty list.
                allAvailableTextures = new HashSet<string>(textureBundleNames ?? new string[0]);

                // The default goes through the same load path, so its texture lands in
                // loadedTextures under its own id.
                bundleService.LoadBundle<T>(this.defaultTextureId, false, (id, texBundle) =>
                {
                    OnTextureLoaded(id , texBundle.texture);
                    doneLoadingCallback();
                } , (id) => {
                    Logger.Error("Failed to load bundle '" + id + "' (Type: " + typeof(T).Name + ")");
                    doneLoadingCallback();
                });
            }

            public bool TextureExists(string id)
            {
                if(!allAvailableTextures.Contains(id))
                {
                    return false;
                }

                return true;
            }

            public void LoadTexture(string id , Action<Texture2D> onLoadCallback)
            {
                // Unknown ids get the cached default texture synchronously.
                if(!allAvailableTextures.Contains(id))
                {
                    onLoadCallback(loadedTextures[defaultTextureId]);
                    return;
                }

                // Purging before the cache check means a destroyed texture is loaded again instead
                // of being returned.
                ClearUnloadedTextures();

                if(loadedTextures.ContainsKey(id))
                {
                    onLoadCallback(loadedTextures[id]);
                    return;
                }

                // Concurrent requests for the same uncached id each start a load; OnTextureLoaded
                // then overwrites the entry instead of adding a duplicate.
                bundleService.LoadBundle<T>(id, false, (bundleId, texBundle) =>
                {
                    OnTextureLoaded(bundleId , texBundle.texture);
                    onLoadCallback(texBundle.texture);
                } , (bundleId) => {
                    // A failed load gets the default texture instead.
                    onLoadCallback(loadedTextures[defaultTextureId]);
                });
            }

            private void OnTextureLoaded(string textureId , Texture2D texture)
            {
                ClearUnloadedTextures();
                // Renames the Unity texture to the id it is cached under.
                texture.name = textureId;

                if(!loadedTextures.ContainsKey(textureId))
                {
                    loadedTextures.Add(textureId, texture);
                    return;
                }

                loadedTextures[textureId] = texture;
            }

            private void ClearUnloadedTextures()
            {
                // Iterates over a copy because removing from a dictionary while enumerating it
                // throws.
                Dictionary<string , Texture2D> loadedTexturesToParse = new Dictionary<string, Texture2D>(loadedTextures);
                foreach(KeyValuePair<string, Texture2D> pair in loadedTexturesToParse)
                {
                    if (pair.Value == null)
                    {
                        loadedTextures.Remove(pair.Key);
                    }
                }
            }
        }
    }
}
