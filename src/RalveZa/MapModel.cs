/*
 * Wraps a MapVO for runtime use. It copies the id, name and size into properties that are set only
 * here, and creates a GridModel of that size with no tiles in it yet.
 */
using UnityEngine;

namespace RalveZa
{
    public class MapModel
    {

        public MapModel(MapVO vo)
        {
            // The data object is kept by reference, not copied.
            this.vo = vo;
            id = vo.id;
            name = vo.name;
            // size.x becomes the width and size.y the height, matching GridModel's [x, y]
            // indexing.
            width = vo.size.x;
            height = vo.size.y;

            grid = new GridModel(width, height);
        }

        //-------------------------------------------------------------
        //  public variables
        //-------------------------------------------------------------

        public MapVO vo { get; private set; }
        public string id { get; private set; }
        public string name { get; private set; }
        public int width { get; private set; }
        public int height { get; private set; }

        public GridModel grid { get; private set; }
    }


}
