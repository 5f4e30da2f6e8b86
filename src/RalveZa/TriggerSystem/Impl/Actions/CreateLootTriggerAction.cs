/*
 * Spawns a loot pickup on a tile. It builds a loot state whose id encodes the amount and turns it
 * into a model through the factory. It then places the view at the model's tile on the grid's loot
 * layer and waits for the game object service to finish creating it.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "AddLoot", "Add Loot", "Unit", "Adds loot to a specific tile.", "    Add loot of amount ({0}) at ({1})" ) ]
	public class CreateLootTriggerAction : TriggerAction
	{
		public CreateLootTriggerAction() :
			base() { }
		
		[ Inject ] public ILootModelFactory lootModelFactory { get; set; } 
		[ Inject ] public IGameObjectService<LootModel> lootGameObjectService { get; set; }
		[ Inject ] public IMatchGridService gridService { get; set; }
		

		[ TriggerParam ( 0, "Amount" ) ] private int typeAmt { get { return GetParamValue <int> ( 0 ); } }
		[ TriggerParam ( 1, "Tile" ) ] private TileModel tile { get { return GetParamValue <TileModel> ( 1 ); } }

		public override IEnumerator Execute()
		{
			// Amount 5 gives the id "loot_5"; the amount reaches the loot only through this id.
			string typeName = "loot_" + typeAmt;
			LootStateVO newLootState = new LootStateVO { id = typeName, x = tile.position.x, y = tile.position.y };

			var lootModel = lootModelFactory.CreateLootModel(newLootState);
			var lootRequest = new CreateGameObjectRequest<LootModel>(lootModel, true, false);
			lootRequest.initialPosition = gridService.TileToWorld(lootModel.currentTile.position, MatchGridLayer.Loot);

			yield return StartCoroutine(lootGameObjectService.CreateNewGameObject(lootRequest));
		}
	}
}
