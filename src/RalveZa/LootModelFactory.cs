/*
 * Creates loot pieces and places them in the match. A LootStateVO resolves to its id, the id
 * resolves to its LootVO, and the VO overload builds the model, links model and tile both ways,
 * and appends the model to matchState.loot.
 */
namespace RalveZa
{
    public class LootModelFactory : GamePieceModelFactory<LootModel>, ILootModelFactory
    {
        [Inject] public ILootDataProvider lootData { get; set; }
        
        public LootModelFactory():base()
        {
        }

        public LootModel CreateLootModel(string lootId, int x, int y, int modelUid)
        {
            return CreateLootModel(lootData[lootId], x, y, modelUid);
        }
        
        public LootModel CreateLootModel(LootVO lootVo, int x, int y, int modelUid)
        {
            LootModel model = new LootModel(lootVo);
            model.uid = modelUid;

            TileModel tileModel = matchState.match.map.grid.GetTileAt(x, y);
            model.currentTile = tileModel;
            model.currentTile.loot = model;
            matchState.loot.Add(model);
            return model;
        }

        public LootModel CreateLootModel(LootStateVO lootState)
        {
            LootModel model = CreateLootModel(lootState.id, lootState.x, lootState.y, lootState.uid);
            // The saved state is applied only after placement, so it lands on a model that already
            // sits on its tile.
            model.FromStateVO(lootState);
            return model;
        }
        
        public override int currentUid
        {
            get { return matchState.nextLootUid;}
            set { matchState.nextLootUid = value; }
        }

        /// <summary>
        /// These explicit interface members forward to the base Init and CleanUp.
        /// </summary>
        void ILootModelFactory.Init(MatchStateModel matchState)
        {
            Init(matchState);
        }

        void ILootModelFactory.CleanUp()
        {
            CleanUp();
        }
    }
}
