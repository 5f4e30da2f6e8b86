/*
 * Holds the runtime state of one unit, built from a UnitVO: hit points, remaining moves and
 * attacks, stun, ownership and the units loaded inside it. Its behaviour comes from component
 * models, gathered from the attachment slots plus a list of dynamic components, and the typed
 * query methods filter that combined sequence. ToStateVO and FromStateVO write and restore a
 * UnitStateVO, with one state string per saveable component keyed by component type id.
 * PushLocalState and PopLocalState stack hp and component states so that a temporary change can be
 * rolled back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
    [Serializable]
    public class UnitModel : GamePieceModel
    {
        /// <summary>
        /// Upper bound applied by ApplyHeal. The UnitVO constructor does not set it.
        /// </summary>
        public int hpMax;
        /// <summary>
        /// ApplyDamage keeps this at 0 or above. isAlive is true only while it is above 0.
        /// </summary>
        public int hp;
        /// <summary>
        /// canAttack requires this to be above 0. resetAttacks sets it back to 1 for every unit
        /// class except ZOMBIE_TOMBBOMB.
        /// </summary>
        public int attacksLeft = 1;
        public float defenseCombatFactor = 1f;
        public int veterancy;

        /// <summary>
        /// Saved and restored as isSpecialMode in UnitStateVO.
        /// </summary>
        public bool isStealthMode; // Has stealth unit
        public bool strafe; // Can attack after moving

        public bool echo; // Has the echo unit power
        public bool neurospecial; // Has the neurospecial unit power
        public int neurospecialExplosionDamage; // The damage of the neurospecial explosion

        public int neuromancerDeathDamage = -1;

        /// <summary>
        /// This attribute keeps the list out of serialization. ToStateVO writes each loaded unit as
        /// a nested UnitStateVO instead. Only the UnitVO constructor creates the list.
        /// </summary>
        [NonSerialized]
        public List<UnitModel> loadedUnits;
        public int loadedAtTurn = -1;
        public string selectedSkinId;

        // BUILDING
        public int upgrade_level;
        public long timerExpiration;
        public bool isBuilding;
        public bool isVip;
        public bool isLoot;
        public Dictionary<string, int> terrainVisionModifiers;

        public int movePoints;
        public int pointValue;
        public int aiPointValue;
        public string droppedLootId;
        public int deployCost;
        public int generatedFundsIncome;
        public string unitClass;

        public string movementType;
        public int movementTypeHash;
        /// <summary>
        /// Bit flags tested by IsMovementType. A tested value matches only when all of its bits are
        /// set here.
        /// </summary>
        public UnitMovementType movementTypeFlag;
        public List<TerrainModifierVO> visionTerrain;

        public bool charger = false;
        public bool charging = false;

        /// <summary>
        /// Source of the attachment components read by GetComponents and GetAttackComponents. Slots
        /// whose attachment is null are skipped.
        /// </summary>
        public List<AttachmentSlot> attachmentSlots;

        /// <summary>
        /// resetMoves refills this from movePoints. canMove requires it to be above 0.
        /// </summary>
        public int movesLeft;
        public bool healedThisTurn = false;
        /// <summary>
        /// While this is above 0, canMove and canAttack both return false and isExhausted returns
        /// true.
        /// </summary>
        public int stunnedTurnsLeft = 0;

        public UnitGroupMovementCostVO[,] fastLookUpMoveCostGrid;
        /// <summary>
        /// Read by isMostlyExhausted. When it is null, the unit is treated as having no targets.
        /// </summary>
        public UnitRange activeRange;
        public TileModelCollection activePath;

        public List<string> unitType;

        /// <summary>
        /// PushLocalState adds one entry and the matching PopLocalState removes it.
        /// </summary>
        private Stack<UnitLocalStateVO> storeLocalState = new Stack<UnitLocalStateVO>();
        /// <summary>
        /// Components added at runtime, including those FromStateVO creates for saved states with
        /// no matching component. GetComponents lists them ahead of the attachment components.
        /// </summary>
        private List<ComponentModel> dynamicComponents = new List<ComponentModel>();

        /// <summary>
        /// Sets nothing beyond the field initializers, so loadedUnits, visionTerrain and
        /// terrainVisionModifiers stay null unless assigned later.
        /// </summary>
        protected UnitModel()
        {
        }

        /// <summary>
        /// Copies the VO's scalar data and creates empty collections. hp, hpMax, movePoints,
        /// movesLeft, owner and attachmentSlots are not set here.
        /// </summary>
        public UnitModel(UnitVO vo)
        {
            UnitVo = vo;
            uid = 0; // Needs to be set from map data or created when deployed.
            id = vo.id;
            unitClass = vo.unit_class;
            pointValue = vo.point_value;
            aiPointValue = vo.ai_point_value;
            droppedLootId = vo.dropped_loot_id;
            deployCost = vo.deploy_cost;
            generatedFundsIncome = vo.generated_funds_income;
            isBuilding = vo.isBuilding;
            isLoot = vo.isLoot;
            upgrade_level = vo.upgrade_level;
            strafe = vo.strafe;
            echo = vo.echo;
            neurospecial = vo.neurospecial;
            neurospecialExplosionDamage = vo.neurospecial_explosion_damage;
            visionTerrain = new List<TerrainModifierVO>();
            terrainVisionModifiers = new Dictionary<string, int>();
            loadedUnits = new List<UnitModel>();
        }

        public UnitVO UnitVo { get; set; }

        public bool isSenso
        {
            get
            {
                return this.id.StartsWith("unit_senso_");
            }
        }

        public bool isLoadedIntoUnit
        {
            get
            {
                // A null currentTile is read as being carried by another unit, so a unit not yet
                // placed on a tile also reports true.
                return currentTile == null;
            }
        }

        public bool isAlive
        {
            get
            {
                return hp > 0;
            }
        }

        /// <summary>
        /// Returns true when the unit has spent some movement (or has no move points at all) and
        /// also has either no enemy on its attackable tiles or no attack left. Example: movePoints
        /// 3, movesLeft 1 and no enemy in range gives true; with movesLeft still 3 it gives false
        /// whatever the targets.
        /// </summary>
        public bool isMostlyExhausted()
        {
            var hasntUsedAllMoves = this.movePoints <= 0 || this.movesLeft < this.movePoints;
            // Collects tiles in activeRange.attackableTiles that hold a unit other than this one
            // which IsEnemy reports as hostile. Without an active range the list is empty.
            var hasTargetsInAttackRange = this.activeRange != null ?
                this.activeRange.attackableTiles.Where(
                    t => t.unit != null && t.unit!=this && t.unit.IsEnemy(this)
                ).ToList() : new List<TileModel>();
            bool hasNoMovesOrNoTargets = hasTargetsInAttackRange.Count == 0
                || !this.canAttack();
            return hasntUsedAllMoves && hasNoMovesOrNoTargets;
        }

        public bool isExhausted()
        {
            // True when the unit is stunned, or when its attacks and its moves are both used up. A
            // unit with moves left but no attack is not exhausted.
            return this.stunnedTurnsLeft > 0 ||
                   (!this.canAttack() && !this.canMove());
        }

        public bool canMove()
        {
            return this.stunnedTurnsLeft <= 0 && this.movesLeft > 0;
        }

        public bool canAttack()
        {
            return this.stunnedTurnsLeft <= 0 && this.attacksLeft > 0;
        }

        public string selectedOrDefaultSkin
        {
            get
            {
                // With no skin selected, this takes the first key of UnitVo.visual_ids. That map
                // must not be empty, because First throws on an empty sequence. Unlike
                // GetVisualId, a selected skin missing from the map is returned as it is.
                return string.IsNullOrEmpty(selectedSkinId) ? UnitVo.visual_ids.First().Key : selectedSkinId;
            }
        }

        /// <summary>
        /// Resets moves count
        /// </summary>
        public void resetMoves()
        {
            this.movesLeft = this.movePoints;
            // Charging is cleared along with the moves, so each reset also ends a charge.
            this.charging = false;
        }

        public void resetAttacks()
        {
            // Units of class ZOMBIE_TOMBBOMB keep whatever attacksLeft they had, so once their
            // attack is spent they stay unable to attack.
            if (this.unitClass != "ZOMBIE_TOMBBOMB")
            {
                this.attacksLeft = 1;
            }
        }

        /// <summary>
        /// Declared with new, so it hides the base method only when called through a UnitModel
        /// reference; a GamePieceModel reference runs the base version. Loaded units are written
        /// recursively with the same owner index. A unit off the board gets position (-1, -1). A
        /// save/load component adds an entry only when its state string is not null.
        /// </summary>
        public new UnitStateVO ToStateVO(int ownerIndex)
        {
            UnitStateVO vo = new UnitStateVO();
            vo.uid = uid;
            vo.id = id;
            vo.hp = hp;
            vo.defenseCombatFactor = defenseCombatFactor;
            vo.veterancy = veterancy;
            vo.isSpecialMode = isStealthMode;
            vo.isVip = isVip;
            vo.movesLeft = movesLeft;
            vo.skin = this.selectedSkinId;
            vo.loadedUnits = new List<UnitStateVO>();
            foreach(UnitModel loadedUnit in loadedUnits)
            {
                vo.loadedUnits.Add(loadedUnit.ToStateVO(ownerIndex));
            }
            if(currentTile != null){
                vo.x = currentTile.position.x;
                vo.y = currentTile.position.y;
            }
            else{
                vo.x = -1;
                vo.y = -1;
            }
            vo.owner = ownerIndex;
            foreach (var component in this.GetSaveLoadStateComponents())
            {
                string state = component.GetStateString();
                if (state != null)
                {
                    // This component type id is the key that FromStateVO matches on later.
                    string componentTypeId = (component as ComponentModel).componentType.id;
                    vo.componentStateForType.Add(new ComponateStateForType(componentTypeId, state));
                }
            }

            return vo;
        }

        /// <summary>
        /// Also hides the base method through new. Restores identity, hp, defense factor, skin,
        /// veterancy, stealth, the VIP flag and moves. Position, owner and loaded units are not
        /// read here.
        /// </summary>
        public new void FromStateVO(UnitStateVO vo)
        {
            this.uid = vo.uid;
            this.id = vo.id;
            this.hp = vo.hp;
            defenseCombatFactor = vo.defenseCombatFactor;
            this.selectedSkinId = vo.skin;
            this.veterancy = vo.veterancy;
            this.isStealthMode = vo.isSpecialMode;
            this.isVip = vo.isVip;
            this.movesLeft = vo.movesLeft;

            // Captured once, before the loop, so dynamic components created below are not matched
            // by later saved entries. Two saved entries with the same type id and no existing
            // component therefore create two dynamic components.
            List<ISaveLoadStateComponentModel> existingSaveLoadStateComponents = GetSaveLoadStateComponents();

            foreach (var componentState in vo.componentStateForType)
            {
                bool didFindComponent = false;

                foreach (var component in existingSaveLoadStateComponents)
                {
                    ComponentType type = (component as ComponentModel).componentType;
                    // The first component with a matching type id takes the state, and the search
                    // stops. If several components share that type id, only the first is restored.
                    if (type.id == componentState.componentTypeId)
                    {
                        component.SetStateString(componentState.componentState);
                        didFindComponent = true;
                        break;
                    }
                }

                // Create dynamic components that support older battle iterations
                if (!didFindComponent)
                {
                    // The factory builds a fresh component for the saved type id. If that
                    // component does not support save/load state, the saved entry is dropped.
                    ComponentModel component = ComponentFactory.instance.CreateComponent(componentState.componentTypeId);
                    ISaveLoadStateComponentModel saveLoadComponent = component as ISaveLoadStateComponentModel;
                    if (saveLoadComponent != null)
                    {
                        AddDynamicComponent(component);
                        saveLoadComponent.SetStateString(componentState.componentState);
                    }
                }
            }
        }

        /// <summary>
        /// Must be paired with PopLocalState. hp is the only field stored at unit level; the rest
        /// of the rollback comes from each component's own PushState.
        /// </summary>
        public void PushLocalState()
        {
            UnitLocalStateVO localState = new UnitLocalStateVO();
            localState.hp = hp;
            storeLocalState.Push(localState);

            foreach (var component in GetComponents())
            {
                component.PushState();
            }
        }

        public void PopLocalState()
        {
            // Pop throws InvalidOperationException on an empty stack, so every call needs an
            // earlier PushLocalState. Components are read again here, so a component added since
            // the push gets PopState without a matching PushState.
            UnitLocalStateVO localState = storeLocalState.Pop();
            this.hp = localState.hp;

            foreach (var component in GetComponents())
            {
                component.PopState();
            }
        }

        public string GetVisualId()
        {
            // With no visual ids, this logs an error and returns an empty string instead of
            // throwing.
            if (this.UnitVo.visual_ids == null || this.UnitVo.visual_ids.Count == 0)
            {
                BattleCoreLogger.Error("No visual id for: " + id);
                return string.Empty;
            }

            string visualId;
            // An unset or unknown selected skin falls back to the value of the first entry.
            if (string.IsNullOrEmpty(selectedSkinId) || !this.UnitVo.visual_ids.TryGetValue(selectedSkinId, out visualId))
            {
                return this.UnitVo.visual_ids.First().Value;
            }

            return visualId;
        }

        /// <summary>
        /// Returns the requested amount, not the amount actually gained. Example: hp 8, hpMax 10
        /// and heal 5 leave hp at 10 and return 5.
        /// </summary>
        public int ApplyHeal(int heal)
        {
            hp += heal;
            if (hp > hpMax)
            {
                hp = hpMax;
            }
            return heal;
        }

        /// <summary>
        /// Likewise returns the requested damage. Example: hp 3 and damage 5 leave hp at 0 and
        /// return 5.
        /// </summary>
        public int ApplyDamage(int damage)
        {
            hp -= damage;
            if (hp <= 0)
            {
                hp = 0;
            }
            return damage;
        }

        public override string ToString()
        {
            return string.Format("[{0}:{1}, {2}]", id, uid, currentTile);
        }

        /// <summary>
        /// Neutral units are enemies of every owned unit but not of each other. Two owned units are
        /// enemies when their owners' ids differ, so owners are compared by id, not by reference.
        /// </summary>
        public bool IsEnemy(UnitModel unit)
        {
            if (this.owner == PlayerStateModel.NEUTRAL_UNIT_OWNER)
            {
                return unit.owner != PlayerStateModel.NEUTRAL_UNIT_OWNER;
            }
            else
            {
                if (unit.owner == PlayerStateModel.NEUTRAL_UNIT_OWNER)
                {
                    return this.owner != PlayerStateModel.NEUTRAL_UNIT_OWNER;
                }
                else
                {
                    return unit.owner.id != this.owner.id;
                }
            }
        }

        /// <summary>
        /// Against the neutral owner, any non-neutral unit is an enemy. Otherwise, a unit with a
        /// null owner is never an enemy, and an owned unit is one when the ids differ.
        /// </summary>
        public bool IsEnemy(PlayerStateModel playerstate)
        {
            if (playerstate == PlayerStateModel.NEUTRAL_UNIT_OWNER)
            {
                if (owner == PlayerStateModel.NEUTRAL_UNIT_OWNER)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            return owner != null && playerstate.id != owner.id;
        }

        /// <summary>
        /// Rejects a null tile, a "bridge" tile for a unit with the Sea movement flag, and any tile
        /// whose terrain is a BuildingModel. Every other tile is accepted.
        /// </summary>
        public bool CanEndMovementOnTile(TileModel tile)
        {
            if (tile == null)
            {
                return false;
            }

            if (tile.terrain.id == "bridge" && this.IsMovementType(UnitMovementType.Sea))
            {
                return false;
            }

            if (tile.terrain is BuildingModel)
            {
                return false;
            }

            return true;
        }

        public bool IsMovementType(UnitMovementType type)
        {
            // Every bit of type must be set, so a unit holding only one of two combined bits fails
            // a test for both.
            return (movementTypeFlag & type) == type;
        }

        /// <summary>
        /// Filled on the first GetAttackComponents call and never reset in this class, so
        /// attachments changed later are not seen by that method.
        /// </summary>
        private List<AttackComponentModel> fastLookup_attackComponents = null;

        // Returns the actual attack components, not per-attack components
        public virtual List<AttackComponentModel> GetAttackComponents()
        {
            // Callers receive the cached list itself, so changing it changes every later result.
            if (fastLookup_attackComponents != null)
            {
                return fastLookup_attackComponents;
            }

            List<AttackComponentModel> attackModels = new List<AttackComponentModel>();

            // Only attachment components are scanned; dynamic components never appear in this
            // list.
            foreach (AttachmentSlot attachment in attachmentSlots)
            {
                if (attachment.attachment != null)
                {
                    foreach (ComponentModel component in attachment.attachment.components)
                    {
                        if (component is AttackComponentModel)
                        {
                            attackModels.Add(component as AttackComponentModel);
                        }
                    }
                }
            }

            fastLookup_attackComponents = attackModels;
            return attackModels;
        }

        public AttackComponentModel GetAttackComponentById(string id)
        {
            // Returns null when no attack component has the given id.
            return GetAttackComponents().Find(ac => ac.id == id);
        }

        /// <summary>
        /// The first attack component in slot order, or null when there is none.
        /// </summary>
        public AttackComponentModel attackComponent
        {
            get
            {
                return GetAttackComponents().FirstOrDefault();
            }
        }

        public int baseAttack
        {
            get
            {
                var atks = GetAttackComponents();
                if (atks == null || atks.Count == 0)
                {
                    return 0;
                }
                // The highest damage among the attack components, or 0 when there are none.
                // Example: damages 3 and 5 give 5.
                return atks.Max(m => m.damage);
            }
        }

        public int nrOfSalvos
        {
            get
            {
                var atks = GetAttackComponents();
                if (atks == null || atks.Count == 0)
                {
                    return 0;
                }
                // Computed separately from baseAttack, so the salvo count may come from a
                // different component than the damage.
                return atks.Max(m => m.nrOfSalvos);
            }
        }

        /// <summary>
        /// These typed queries filter GetComponents. Unlike GetAttackComponents, they include
        /// dynamic components and are rebuilt on every call.
        /// </summary>
        public List<ICombatComponentModel> GetCombatComponents()
        {
            return GetComponents().OfType<ICombatComponentModel>().ToList();
        }

        public List<IPerAttackComponentModel> GetPerAttackComponents()
        {
            return GetComponents().OfType<IPerAttackComponentModel>().ToList();
        }

        public List<ICommandComponentModel> GetCommandComponents()
        {
            return GetComponents().OfType<ICommandComponentModel>().ToList();
        }

        public List<ISaveLoadStateComponentModel> GetSaveLoadStateComponents()
        {
            return GetComponents().OfType<ISaveLoadStateComponentModel>().ToList();
        }

        public List<IEffectComponentModel> GetEffectComponents()
        {
            return GetComponents().OfType<IEffectComponentModel>().ToList();
        }

        /// <summary>
        /// Keeps, in order, each combat component that affects at least one of the given types. An
        /// empty type list gives an empty result.
        /// </summary>
        public List<ICombatComponentModel> GetCombatComponentsThatAffectUnitType(List<string> unitType)
        {
            List<ICombatComponentModel> components = new List<ICombatComponentModel>();
            List<ICombatComponentModel> combatComponents = GetCombatComponents();
            foreach (ICombatComponentModel combatComponent in combatComponents)
            {
                if (unitType.Any((type) =>
                {
                    return combatComponent.AffectsUnitOfType(type);
                }))
                {
                    components.Add(combatComponent);
                }
            }
            return components;
        }

        /// <summary>
        /// The component is added to the list before it is attached, so GetComponents already
        /// includes it during AttachToUnit.
        /// </summary>
        public void AddDynamicComponent(ComponentModel component)
        {
            dynamicComponents.Add(component);
            component.AttachToUnit(this);
        }

        public void RemoveDynamicComponent(ComponentModel component)
        {
            // DetachFromUnit runs even when the component was not in the list.
            dynamicComponents.Remove(component);
            component.DetachFromUnit();
        }

        public List<ComponentModel> GetDynamicComponents()
        {
            // Returns the live list, so changes made to it skip AttachToUnit and DetachFromUnit.
            return dynamicComponents;
        }

        public IEnumerable<ComponentModel> GetComponents()
        {
            // Without dynamic components, this returns a lazy query that is evaluated again on
            // every enumeration. With them, it returns a new list with the dynamic components
            // first.
            if (dynamicComponents.Count == 0)
            {
                return attachmentSlots.Where((AttachmentSlot s) => s.attachment != null)
                    .SelectMany((AttachmentSlot slot) => slot.attachment.components);
            }

            List<ComponentModel> components = new List<ComponentModel>(dynamicComponents);
            List<ComponentModel> attachmentComponents = attachmentSlots
                .Where((AttachmentSlot s) => s.attachment != null)
                .SelectMany((AttachmentSlot slot) => slot.attachment.components).ToList();
            // Attachment components come after the dynamic ones, so GetComponent picks a dynamic
            // component over an attachment component of the same type.
            components.AddRange(attachmentComponents);

            return components;
        }

        public IEnumerable<TComponentModel> GetComponents<TComponentModel>()
            where TComponentModel : ComponentModel
        {
            return GetComponents().OfType<TComponentModel>();
        }

        public T GetComponent<T>() where T : ComponentModel
        {
            // Null when no component of type T exists.
            return GetComponents<T>().FirstOrDefault();
        }

        public T GetComponent<T>(string compId) where T : ComponentModel
        {
            // The first component of type T with that id, or null.
            return GetComponents<T>().Where((T c) => c.id == compId).FirstOrDefault();
        }
    }

    public static class UnitModelExtensions
    {
        /// <summary>
        /// The carrier needs an UnloadComponentModel and the carried unit a LoadComponentModel.
        /// When both exist, the unload component decides. A null carried unit gives false.
        /// </summary>
        public static bool CanLoadUnit(this UnitModel unit, UnitModel associatedUnit)
        {
            if (associatedUnit == null)
            {
                return false;
            }

            UnloadComponentModel unloadComponent = unit.GetComponent<UnloadComponentModel>();
            LoadComponentModel loadComponent = associatedUnit.GetComponent<LoadComponentModel>();

            return loadComponent != null && unloadComponent != null && unloadComponent.CanLoadUnit(loadComponent);
        }

        public static bool CanAnyAttackComponentMoveAndAttack(this UnitModel unit)
        {
            // Reads attachment components directly, so dynamic components and the attack-component
            // cache play no part. Returns true as soon as one attack component has canMoveAndAct.
            return unit.attachmentSlots.Where((AttachmentSlot slot) => slot.attachment != null)
                .SelectMany((AttachmentSlot slot) => slot.attachment.components)
                .OfType<AttackComponentModel>()
                .Select(component => component)
                .Any((AttackComponentModel acm) => acm.canMoveAndAct);
        }
    }
}
