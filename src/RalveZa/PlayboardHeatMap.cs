namespace RalveZa
{
    /// <summary>
    /// Heat of the board's tiles for each property: every entity warms its tile and, less, the
    /// tiles around it, so the hottest tile lies in the thickest group.
    /// </summary>
    public class PlayboardHeatMap
    {
        /// <summary>
        /// Tiles this far (grid distance) from an entity still get a share of its heat.
        /// </summary>
        private const int HEAT_RADIUS = 2;

        private readonly int width;
        private readonly int height;
        private readonly float[,,] heat;

        public PlayboardHeatMap(int width, int height)
        {
            this.width = width;
            this.height = height;
            heat = new float[System.Enum.GetValues(typeof(PlayboardHeatMapProperty)).Length, width, height];
        }

        public void Add(UnitModel unit, bool isEnemy, float multiplier)
        {
            Add(unit.currentTile, isEnemy ? PlayboardHeatMapProperty.EnemyUnits : PlayboardHeatMapProperty.AllyUnits, isEnemy, multiplier);
        }

        public void Add(BuildingModel building, bool isEnemy, float multiplier)
        {
            Add(building.currentTile, isEnemy ? PlayboardHeatMapProperty.EnemyBuildings : PlayboardHeatMapProperty.AllyBuildings, isEnemy, multiplier);
        }

        /// <summary>
        /// False, with an invalid position, when no tile has any heat of that property.
        /// </summary>
        public bool MaxHeatPosition(PlayboardHeatMapProperty property, out Point2 position)
        {
            position = new Point2(-1, -1);
            float maxHeat = 0f;
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (heat[(int)property, x, y] > maxHeat)
                    {
                        maxHeat = heat[(int)property, x, y];
                        position = new Point2(x, y);
                    }
                }
            }
            return maxHeat > 0f;
        }

        public bool IsValidPosition(Point2 position)
        {
            return position.x >= 0 && position.y >= 0 && position.x < width && position.y < height;
        }

        /// <summary>
        /// Heat falls off with distance: the entity's tile gets the whole multiplier, a tile two
        /// away a third of it.
        /// </summary>
        private void Add(TileModel tile, PlayboardHeatMapProperty property, bool isEnemy, float multiplier)
        {
            if (tile == null)
            {
                return;
            }
            PlayboardHeatMapProperty presence = isEnemy ? PlayboardHeatMapProperty.EnemyPresence : PlayboardHeatMapProperty.AllyPresence;
            for (int x = tile.position.x - HEAT_RADIUS; x <= tile.position.x + HEAT_RADIUS; x++)
            {
                for (int y = tile.position.y - HEAT_RADIUS; y <= tile.position.y + HEAT_RADIUS; y++)
                {
                    Point2 point = new Point2(x, y);
                    int distance = Point2.GridDistance(tile.position, point);
                    if (!IsValidPosition(point) || distance > HEAT_RADIUS)
                    {
                        continue;
                    }
                    float share = multiplier * (HEAT_RADIUS + 1 - distance) / (HEAT_RADIUS + 1);
                    heat[(int)property, x, y] += share;
                    heat[(int)presence, x, y] += share;
                }
            }
        }
    }
}
