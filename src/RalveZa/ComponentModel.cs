/*
 * Base class for unit components: it holds identity fields copied from a ComponentVO, a
 * back-reference to the owning unit, and a stack of state snapshots. Subclasses override GetState
 * and SetState; PushState stores a snapshot and PopState restores the most recent one, so calls
 * pair in last-in-first-out order. ComponentType is a registry of component kinds, keyed by id
 * string and by enum value, that its static fields fill when they are created.
 */
using System;
using System.Collections.Generic;
using RalveZa;

namespace RalveZa {

	/// <summary>
	/// associatedUnit and componentType are not serialized, so after deserializing, AttachToUnit
	/// has to restore the unit link.
	/// </summary>
	[Serializable]
	public class ComponentModel {

		//Buncha fields from ComponentVO:
		[NonSerialized]
		public UnitModel associatedUnit; //Needs to be attached to a unit.
		public string id;
		public string name;
		public string type;
		[NonSerialized]
		public ComponentType componentType;
		public int value;
		public string visualId { set; get; }
		public string icon_id;
		public string description;

		/// <summary>
		/// Components whose GetState returns null push nothing, so PushState and PopState do
		/// nothing for them.
		/// </summary>
		private Stack<ComponentStateVO> storedState = new Stack<ComponentStateVO>();

		public ComponentModel () {}
		public ComponentModel(ComponentVO vo) {
			this.id = vo.id;
			this.type = vo.type;
			// Resolved through ComponentType.GetById, which can return null for an unknown type
			// string.
			this.componentType = ComponentType.GetById(type);
			this.value = vo.value;
			this.name = vo.name;
			this.icon_id = vo.icon_id;
			this.description = vo.description;
			this.visualId = vo.visual_id;
		}

		//Needed when unserializing a UnitModel to store reference to itself
		//on child ComponentModels.
		public virtual void AttachToUnit(UnitModel unit) {
			associatedUnit = unit;
		}

		//Needed when unserializing a UnitModel with tracked unit uids to UnitModels
		//so things like transport component can get the correct unit models
		//after all units are attached.
		public virtual void PreCreatedUnitSetup(){

		}

		/// <summary>
		/// Clears only the unit link; stored state snapshots are kept.
		/// </summary>
		public virtual void DetachFromUnit() {
			associatedUnit = null;
		}

		protected virtual ComponentStateVO GetState () {return null;}
		/// <summary>
		/// A matching PopState restores this snapshot through SetState.
		/// </summary>
		public void PushState () {
			ComponentStateVO state = GetState();
			if (state != null) {
				storedState.Push(state);
			}
		}

		protected virtual void SetState (ComponentStateVO state) {}
		public void PopState () {
			// Popping with an empty stack does nothing.
			if(storedState.Count > 0) {
				SetState(storedState.Pop());
			}
		}

		public virtual ComponentResult OnSync() { return null;}

		public override string ToString () 	{
			return string.Format ("[ComponentModel: id={0}, type={1}, value={2}]", id, type, value);
		}
	}

	/// <summary>
	/// Registry of component kinds, filled by its static fields in declaration order.
	/// </summary>
	public class ComponentType {
		static private Dictionary<string, ComponentType> idDict;
		static private Dictionary<ComponentTypeValue, ComponentType> valueDict;

		//ARMOR
		public static ComponentType ARMOR = new ComponentType("armor", ComponentTypeValue.ARMOR);

		//ATTACK
		public static ComponentType ATTACK = new ComponentType("attack", ComponentTypeValue.ATTACK);

		//HEALTH
		public static ComponentType HEALTH = new ComponentType("health", ComponentTypeValue.HEALTH);

		//LOAD
		public static ComponentType LOAD = new ComponentType("load", ComponentTypeValue.LOAD);

		//UNLOAD
		public static ComponentType UNLOAD = new ComponentType("unload", ComponentTypeValue.UNLOAD);

		//LOOT
		public static ComponentType LOOT = new ComponentType("loot", ComponentTypeValue.LOOT);

		//MOVEMENT
		public static ComponentType MOVEMENT = new ComponentType("movement", ComponentTypeValue.MOVEMENT);

		//UNIT
		public static ComponentType UNIT = new ComponentType("unit", ComponentTypeValue.UNIT);

		//DEPLOY
		public static ComponentType DEPLOY = new ComponentType("deploy", ComponentTypeValue.DEPLOY);

		//BUILDING
		public static ComponentType BUILDING = new ComponentType("building", ComponentTypeValue.BUILDING);

		//FUNDS GENERATOR
		public static ComponentType FUNDS_GENERATOR = new ComponentType("funds-generator", ComponentTypeValue.FUNDS_GENERATOR);

		
		
		//EMOTE
		public static ComponentType EMOTE = new ComponentType("emote", ComponentTypeValue.EMOTE);

		//LASER
		public static ComponentType SP_LASER = new ComponentType("superpower-laser", ComponentTypeValue.SP_LASER);

		//TELEPORT
		public static ComponentType SP_TELEPORT = new ComponentType("superpower-teleport", ComponentTypeValue.SP_TELEPORT);

		//SP_GLOBAL_AFFECT
		public static ComponentType SP_GLOBAL_AFFECT = new ComponentType("superpower-global-affect", ComponentTypeValue.SP_GLOBAL_AFFECT);

		//SP_BOMB
		public static ComponentType SP_BOMB = new ComponentType("superpower-bomb", ComponentTypeValue.SP_BOMB);

		public static ComponentType SP_INSPIRE = new ComponentType("superpower-inspire", ComponentTypeValue.SP_INSPIRE);

		//HUNTER
		public static ComponentType HUNTER = new ComponentType("hunter", ComponentTypeValue.HUNTER);

		//FRENZY
		public static ComponentType FRENZY = new ComponentType("frenzy", ComponentTypeValue.FRENZY);

		//DISPLACEMENT
		public static ComponentType DISPLACEMENT = new ComponentType("displacement", ComponentTypeValue.DISPLACEMENT);

		//DAMAGE MODIFIER HANDLER
		public static ComponentType DAMAGE_MODIFIER_HANDLER = new ComponentType("damage_modifier_handler", ComponentTypeValue.DAMAGE_MODIFIER_HANDLER);

		//DAMAGE MODIFIER AURA
		public static ComponentType DAMAGE_MODIFIER_AURA = new ComponentType("damage_modifier_aura", ComponentTypeValue.DAMAGE_MODIFIER_AURA);

		//DAMAGE MODIFIER
		public static ComponentType DAMAGE_MODIFIER = new ComponentType("damage_modifier", ComponentTypeValue.DAMAGE_MODIFIER);

		//EFFECT
		public static ComponentType EFFECT = new ComponentType("effect", ComponentTypeValue.EFFECT);

		//UNIT DEPLOY
		public static ComponentType UNIT_DEPLOY = new ComponentType("unit_deploy", ComponentTypeValue.UNIT_DEPLOY);

		//SPAWN ON DEATH
		public static ComponentType SPAWN_ON_DEATH = new ComponentType("spawn_on_death", ComponentTypeValue.SPAWN_ON_DEATH);

		//SPAWN ON KILL
		public static ComponentType SPAWN_ON_KILL = new ComponentType("spawn_on_kill", ComponentTypeValue.SPAWN_ON_KILL);

		//WARDEN
		public static ComponentType WARDEN = new ComponentType("warden", ComponentTypeValue.WARDEN);

		//NEUROMANCER SPECIAL
		public static ComponentType NEUROSPECIAL = new ComponentType("neurospecial", ComponentTypeValue.NEUROSPECIAL);


		private string _id;
		private ComponentTypeValue _value;

		/// <summary>
		/// The dictionaries are created lazily by the first static instance; assigning id and value
		/// through their properties registers the instance.
		/// </summary>
		public ComponentType (string id, ComponentTypeValue value) {
			if (idDict == null) {
				idDict = new Dictionary<string, ComponentType> ();
			}
			if (valueDict == null) {
				valueDict = new Dictionary<ComponentTypeValue, ComponentType> ();
			}
			this.id = id;
			this.value = value;
		}

		public string id {
			set {
				_id = value;
				// A duplicate id is logged and not registered again, although the instance still
				// keeps that id.
				if (idDict.ContainsKey (value)) {
					BattleCoreLogger.Error (value + " ID already exists");
					return;
				} else {
					idDict.Add (value, this);

				}
			}
			get {
				return _id;
			}
		}

		public ComponentTypeValue value {
			set {
				_value = value;
				// Dictionary.Add throws on a duplicate enum value.
				valueDict.Add(value, this);
			}
			get {
				return _value;
			}
		}

		public static ComponentType GetById(string id) {
			ComponentType type = null; 
			if (id == null) {
				BattleCoreLogger.Error ("Component ID is null");
				return null;
			}

			// Tries an exact id match first.
			idDict.TryGetValue(id, out type);
			if (type == null) {
				//we desellect on unit based matching, ie. match to unit_xyz_deselect. this is because the unit component only has a type in data, not specific unit id.
				string partialMatchedId = System.Linq.Enumerable.FirstOrDefault (idDict.Keys, id.StartsWith);
				if (partialMatchedId != null) {
					idDict.TryGetValue(partialMatchedId, out type);
				}
			}

			return type;
		}

		public static ComponentType GetByValue(ComponentTypeValue value) {
			ComponentType type = null;
			// Unregistered values give null.
			valueDict.TryGetValue(value, out type);
			return type;
		}
	}
}
