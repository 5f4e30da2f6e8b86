/*
 * Creates terrain pieces on grid tiles, either from a TerrainStateVO or from a terrain id, and
 * records them in the base modelMap. Every overload ends in the TerrainVO version, which links
 * model and tile both ways and gives the tile the movement-cost lookup for this terrain.
 */
namespace RalveZa
{
    public class TerrainModelFactory : GamePieceModelFactory<TerrainModel>, ITerrainModelFactory
    {
        [Inject] public ITerrainDataProvider terrainData { get; set; }
        [Inject] public IMovementCostDataProvider movementCostData { get; set; }

        public TerrainModelFactory() :base()
        {
        }
        
        public TerrainModel CreateTerrainModel(TerrainStateVO terrainState)
        {
            return this.CreateTerrainModel(terrainState.id, terrainState.x, terrainState.y, terrainState.uid);
        }

        public TerrainModel CreateTerrainModel(string buildingName, int x, int y)
        {
            TerrainVO terrainVO = terrainData[buildingName];
            // The pre-increment writes the counter back before it is used: with nextTerrainUid at
            // 41, the model gets uid 42 and the counter stays at 42.
            return CreateTerrainModel(terrainVO, x, y, ++currentUid); 
        }

        public TerrainModel CreateTerrainModel(string buildingName, int x, int y, int modelUid)
        {
            return CreateTerrainModel(terrainData[buildingName], x, y, modelUid);
        }

        public TerrainModel CreateTerrainModel(TerrainVO terrainVO, int x, int y, int modelUid)
        {
            TerrainModel model = new TerrainModel(terrainVO);
            model.uid = modelUid;
            TileModel tileModel = matchState.match.map.grid.GetTileAt(x, y);
            // A position outside the grid is logged and returns null before the tile or the map is
            // touched. On the auto-uid path the counter has already advanced by then.
            if (tileModel == null)
            {
                BattleCoreLogger.Error("Could not find tile @" + x + "," + y);
                return null;
            }

            model.currentTile = tileModel;
            model.currentTile.terrain = model; 
            
            tileModel.fastMoveCostLookup = movementCostData.GetFastLookUp(model.id);
            
            modelMap[modelUid] = model;
            return model;
        }
        
        public override int currentUid
        {
            get { return matchState.nextTerrainUid;}
            set { matchState.nextTerrainUid = value; }
        }
    }
}
