/*
 * A player entry in a match: id, name, photo URL, level, state, archived flag and chosen color
 * indices.
 */
#region


#endregion

namespace RalveZa
{
    public class PlayerVO
    {
        public string id;
        public string name;
        public string state;
        public string photo_url;
        public bool archived;
        public int level;
        public int primaryColorIndex;
        public int secondaryColorIndex;
    }
}
