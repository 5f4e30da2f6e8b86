/*
 * Enum-like team type. A private constructor allows only the four static instances, each pairing
 * an id, display name, Unity color and Team value. FromEnum and ToEnum convert between these
 * instances and the Team enum.
 */
#region

using UnityEngine;

#endregion

namespace RalveZa
{
    /// <summary>
    /// An enum to define the team that a unit belongs to and therefore the affiliations
    /// </summary>
    public class PlayerTeam
    {
        private PlayerTeam(string id, string name, Color color, Team value)
        {
            this.id = id;
            this.name = name;
            this.color = color;
            this.enumValue = value;
        }

        public string id { get; private set; }
        public string name { get; private set; }
        public Color color { get; private set; }
        public Team enumValue { get; private set; }

        public static PlayerTeam None = new PlayerTeam("none", "None", Color.gray, Team.None);
        /// <summary>
        /// Colors take RGBA components from 0 to 1; Neutral omits alpha, which Color then sets to
        /// 1.
        /// </summary>
        public static PlayerTeam Ally = new PlayerTeam("ally", "Ally", new Color(0.9882353f, 0.6313726f, 0.011764706f, 1), Team.Ally);
        public static PlayerTeam Enemy = new PlayerTeam("enemy", "Enemy", new Color(0.6069782f, 0.4768599f, 0.66176474f, 1), Team.Enemy);
        public static PlayerTeam Neutral = new PlayerTeam("neutral", "Neutral", new Color(.75f, .75f, .75f), Team.Neutral);

        /// <summary>
        /// Team.None and any value not listed map to None.
        /// </summary>
        public static PlayerTeam FromEnum(Team team)
        {
            switch (team)
            {
                case Team.Ally:
                    return Ally;
                case Team.Enemy:
                    return Enemy;
                case Team.Neutral:
                    return Neutral;
            }

            return None;
        }

        /// <summary>
        /// Throws on a null team.
        /// </summary>
        public static Team ToEnum(PlayerTeam team)
        {
            return team.enumValue;
        }

        public override string ToString()
        {
            return name;
        }
    }
}
