namespace RalveZa
{
    public class BuildingModelFactory : GamePieceModelFactory<BuildingModel>, IBuildingModelFactory
    {
        [Inject] public ITerrainDataProvider terrainData { get; set; }
        [Inject] public IUnitModelFactory unitModelFactory { get; set; }
        [Inject] public IComponentFactory componentFactory { get; set; }
        [Inject] public IMovementCostDataProvider movementCostData { get; set; }
        
        public BuildingModelFactory() :base()
        {
        }

        /// <summary>
        /// Rebuilds a building from saved state. An owner index of -1 means neutral. Any other
        /// value must be a valid index into playerStates.
        /// </summary>
        public BuildingModel CreateBuildingModel(TerrainStateVO buildingState)
        {
            // the terrain has a unit and the unit has a owner = playerState but we have no access to PlayerStates because they cant be modeled on serverside
            // therefor we only create the Terrain modeled on server and this method resides on both "sides" - first get the player based on the owner value
            PlayerStateModel owner = null;
            if (buildingState.owner != -1)
            {
                owner = matchState.playerStates[buildingState.owner];
            }
            var model = CreateBuildingModel(
                buildingState.id,
                buildingState.unitBuildingState.id,
                buildingState.x,
                buildingState.y,
                owner,
                buildingState.uid);
            
            // Saved state is applied last so that it overwrites the defaults set during
            // construction.
            model.FromStateVO(buildingState);
            return model;
        }

        BuildingModel CreateBuildingModel(string terrain_id,
                                string unitData,
                                int x,
                                int y,
                                PlayerStateModel owner,
                                int modelUid)
        {
            // since supers borrow models for HQs...
            // the uid for the building model is stored in the unit model for easy access
            // this base uid is pushed way above everythign but looped to keep refs unique for local matches
            // see decrement logic in match update.
            // hardcoded multiplier uses same logic as grid tile uid
            UnitModel unitBuilding = unitModelFactory.CreateUnitModel(unitData, null, x, y, owner, 5000 + modelUid);
            
            // Superpowers are attached only when the owner's deck lists supers. Neutral buildings
            // never get them.
            if (owner!= null && owner.matchSettings.unitDeck != null && owner.matchSettings.unitDeck.supers != null)
            {
                AttachDynamicSuperPowers(owner, unitBuilding);
            }
            
            TerrainVO terrainVo = terrainData[terrain_id];
            BuildingModel model = new BuildingModel(terrainVo, unitBuilding);
            model.uid = modelUid;

            TileModel tileModel = matchState.match.map.grid.GetTileAt(x, y);
            model.currentTile = tileModel;
            // The building replaces any terrain already on the tile. The tile itself is not
            // null-checked, unlike in TerrainModelFactory.
            model.currentTile.terrain = model;

            if (owner != null)
            {
                owner.AddBuilding(model);
            }
            else if (matchState.neutralBuildings != null)
            {
                matchState.neutralBuildings.Add(model);
            }

            modelMap[modelUid] = model;
            // The movement-cost table is reset from the building's id, so what you can move
            // through follows the building, not the terrain underneath it.
            tileModel.fastMoveCostLookup = movementCostData.GetFastLookUp(model.id); 
            return model;
        }

        private void AttachDynamicSuperPowers(PlayerStateModel owner, UnitModel unit)
        {
            // Builds an attachment from the deck's super class ids, mapped through
            // unitClassIdToUnitDataRefs. The indexer throws on an id that has no mapping.
            AttachmentSlot slot = new AttachmentSlot(AttachmentSlotType.SUPERPOWER);
            AttachmentVO vo = new AttachmentVO
            {
                type = "building",
                slot = AttachmentSlotType.SUPERPOWER.id,
                component_list = owner.matchSettings.unitDeck.supers.ConvertAll(superClassId => owner.matchSettings.unitClassIdToUnitDataRefs[superClassId])
            };
            
            var attachmentModel = new AttachmentModel(vo, componentFactory);
            attachmentModel.components.ForEach(comp => { comp.AttachToUnit(unit); });
            slot.attachment = attachmentModel;

            unit.attachmentSlots.Add(slot);
        }

        public override int currentUid
        {
            get { return matchState.nextBuildingUid;}
            set { matchState.nextBuildingUid = value; }
        }
    }
}
