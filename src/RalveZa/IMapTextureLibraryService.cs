namespace RalveZa
{
    /// <summary>
    /// Resolves map and mission textures from visual ids.
    /// </summary>
    public interface IMapTextureLibraryService
    {
        /// <summary>
        /// Map texture for a visual id; see DefaultMapTexture when none is provided.
        /// </summary>
        MapTextureItemVO GetMapTextureItem(string visualId);
        /// <summary>
        /// Mission texture looked up within the given map texture entry.
        /// </summary>
        MissionTextureItemVO GetMissionTextureItem(MapTextureItemVO mapTextureVO, string visualId);

        /// <summary>
        /// Gets the default map texture to be used when none provided.
        /// </summary>
        /// <returns>The map texture.</returns>
        MapTextureItemVO DefaultMapTexture();
    }
}
