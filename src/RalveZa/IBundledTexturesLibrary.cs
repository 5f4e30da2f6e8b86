/*
 * Loads textures from bundles by id into a callback. Textures are sorted by library type: generic,
 * map, map background or unit. Generic and unit textures also have their own load methods.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using RalveZa.BundlePipeline;

namespace RalveZa
{
    public enum BundledTextureLibraryType
    {
        Generic,
        Map,
        MapBackground,
        Unit,
    }

    public interface IBundledTexturesLibrary
    {
        void Init(Action completeCallback);

        void LoadTexture(string id, BundledTextureLibraryType libraryType, Action<Texture2D> onLoadCallback);

        void LoadGenericTexture(string id, Action<Texture2D> onLoadCallback);

        void LoadUnitTexture(string unitId, Action<Texture2D> onLoadCallback);
    }
}
