/*
 * Map placement records with a uid, an id, grid coordinates and an owner. LootLocationVO only
 * changes ToString to include uid. LootStateVO is a separate record that adds hp.
 */
using System;

namespace RalveZa
{
    public class LocationVO
    {
        public int uid;

        public string id;

        public int x;

        public int y;

		/// <summary>
		/// Starts at -1 unless the data sets it.
		/// </summary>
		public int owner = -1;

        public override string ToString()
        {
            return String.Format("[LocationVO x={0}, y={1}]", x, y);
        }
    }

    public class LootLocationVO : LocationVO
    {
        public override string ToString()
        {
            return String.Format("[LootLocationVO uid={0}, x={1}, y={2}]", uid, x, y);
        }
    }

    public class LootStateVO
    {
        public int uid;

        public string id;

        public int x;

        public int y;

        public int hp;
    }
}
