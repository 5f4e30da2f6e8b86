/*
 * Map definition data: an id, a name and description, a default settings id, a size in tiles and
 * the terrain placements.
 */
using System.Collections.Generic;

namespace RalveZa
{
    public class MapVO : IIdentifiable
    {
        public string id { get; set; }

        public string name;

        public string description;

        public string default_settings_id;

        /// <summary>
        /// MapModel reads x as the width and y as the height.
        /// </summary>
        public Point2 size;

        public List<TerrainLocationVO> terrain_locations;
    }
}
