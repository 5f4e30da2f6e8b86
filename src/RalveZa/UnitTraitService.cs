/*
 * Turns a unit's components and attack properties into trait descriptors for display, and
 * summarizes an attack as counts of positive and negative traits. A fixed library maps trait ids
 * to descriptors. GetUnitTraits matches attachment component ids against those ids as prefixes,
 * then adds the four traits checked in code. GetTraitsForAttack combines the attacker's combat
 * components with the target's armor traits, marked negative. GetAttackTraitStats counts that list
 * and adds armor piercing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
	/// <summary>
	/// Immutable descriptor whose strings are stored exactly as passed.
	/// </summary>
	public class UnitTraitInfo
	{
		public UnitTraitInfo(string id, string visualId, string name, string description, bool isPositive)
		{
			this.id = id;
			this.visualId = visualId;
			this.name = name;
			this.description = description;
			this.isPositive = isPositive;
		}

		public string id {get; private set;}
		public string visualId {get; private set;}
		public string name {get; private set;}
		public string description {get; private set;}
		public bool isPositive {get; private set;}
	}

	public class AttackTraitStats
	{
		public AttackTraitStats(int pos, int neg)
		{
			this.numPositive = pos;
			this.numNegative = neg;
		}

		public int numPositive{get;private set;}
		public int numNegative{get;private set;}
	}

	public class UnitTraitService : IUnitTraitService
	{
		/// <summary>
		/// Keys serve as id prefixes in GetUnitTraits and as exact ids in DoesUnitHaveTrait.
		/// </summary>
		private Dictionary<string, UnitTraitInfo> traitLibrary;

		private const string EntrenchedTraitId = "entrenched";
		private const string SplashTraitId = "splash";
		private const string ArmorPiercingTraitId = "armorpiercing";
		private const string AssaultTraitId = "assault";

		/// <summary>
		/// Every library entry is positive; a negative version exists only as a copy made in
		/// GetTraitsForAttack.
		/// </summary>
		public UnitTraitService()
		{
			traitLibrary = new Dictionary<string, UnitTraitInfo>();

			traitLibrary[EntrenchedTraitId] = new UnitTraitInfo(EntrenchedTraitId, "trait_entrenched", "TRAIT_ENTRENCHED", "TRAIT_ENTRENCHED_DESCR", true);
			traitLibrary[SplashTraitId] = new UnitTraitInfo(SplashTraitId, "trait_splash", "TRAIT_AOE", "TRAIT_AOE_DESCR", true); 
			traitLibrary[ArmorPiercingTraitId] = new UnitTraitInfo(ArmorPiercingTraitId, "trait_armor-piercing", "COMP_HUNTER_ANTI_FORTIFIED", "COMP_HUNTER_ANTI_FORTIFIED_DESCR", true);
			traitLibrary[AssaultTraitId] = new UnitTraitInfo(AssaultTraitId, "trait_assault", "TRAIT_ASSAULT", "TRAIT_ASSAULT_DESCR", true);

			traitLibrary["comp_armor_light"] = new UnitTraitInfo("comp_armor_light", "trait_fortified_light", "TRAIT_ARMOR_LIGHT", "TRAIT_ARMOR_LIGHT_DESCR", true);
			traitLibrary["comp_armor_heavy"] = new UnitTraitInfo("comp_armor_heavy", "trait_fortified_heavy", "TRAIT_ARMOR_HEAVY", "TRAIT_ARMOR_HEAVY_DESCR", true);
			traitLibrary["comp_attack_unit_senso_revenge"] = new UnitTraitInfo("comp_attack_unit_senso_revenge", "trait_paladin", "TRAIT_PALADIN", "TRAIT_PALADIN_DESCR", true);
			traitLibrary["comp_effect_frenzy"] = new UnitTraitInfo("comp_effect_frenzy", "trait_reaper", "TRAIT_FRENZY", "TRAIT_FRENZY_DESCR", true);
			traitLibrary["comp_aura_attack_fundraiser"] = new UnitTraitInfo("comp_aura_attack_fundraiser", "trait_zealot", "TRAIT_AURA_ATTACK_BUFF", "TRAIT_AURA_ATTACK_BUFF_DESCR", true);
			traitLibrary["comp_effect_displacement_magician"] = new UnitTraitInfo("comp_effect_displacement_magician", "trait_archmage", "TRAIT_MAGICIAN", "TRAIT_MAGICIAN_DESCR", true);
			traitLibrary["comp_effect_displacement_knockback"] = new UnitTraitInfo("comp_effect_displacement_knockback", "trait_rhino", "TRAIT_KNOCKBACK", "TRAIT_KNOCKBACK_DESCR", true);

			traitLibrary["comp_hunter_anti_entrenched"] = new UnitTraitInfo("comp_hunter_anti_entrenched", "trait_blitz", "COMP_HUNTER_ANTI_ENTRENCHED", "COMP_HUNTER_ANTI_ENTRENCHED_DESCR", true);
			traitLibrary["comp_hunter_anti_assault"] = new UnitTraitInfo("comp_hunter_anti_assault", "trait_anti-assault", "COMP_HUNTER_ANTI_ASSAULT", "COMP_HUNTER_ANTI_ASSAULT_DESCR", true);
			traitLibrary["comp_hunter_anti_infantry"] = new UnitTraitInfo("comp_hunter_anti_infantry", "trait_headshot", "TRAIT_HUNTER_INFANTRY", "TRAIT_HUNTER_INFANTRY_DESCR", true);
			traitLibrary["comp_hunter_anti_vehicle"] = new UnitTraitInfo("comp_hunter_anti_vehicle", "trait_vehiclehunter", "TRAIT_HUNTER_VEHICLE", "TRAIT_HUNTER_VEHICLE_DESCR", true);
			traitLibrary["comp_hunter_anti_air"] = new UnitTraitInfo("comp_hunter_anti_air", "trait_flyswatter", "TRAIT_HUNTER_AIR", "TRAIT_HUNTER_AIR_DESCR", true);
			traitLibrary["comp_hunter_anti_senso"] = new UnitTraitInfo("comp_hunter_anti_senso", "trait_demolition", "TRAIT_HUNTER_SENSO", "TRAIT_HUNTER_SENSO_DESCR", true);
		}

		private UnitTraitInfo GetInfoFromComponent(ComponentModel comp)
		{
			// Built from the component's own fields and always positive.
			return new UnitTraitInfo(comp.id, comp.icon_id, comp.name, comp.description, true);
		}

		public UnitTraitInfo[] GetUnitTraits(UnitModel unit)
		{
			List<UnitTraitInfo> traits = new List<UnitTraitInfo>();

			foreach(AttachmentSlot slot in unit.attachmentSlots)
			{
				if(slot.attachment != null)
				{
					foreach(ComponentModel component in slot.attachment.components)
					{
						// Prefix matching means a component id such as "comp_armor_heavy_2" picks
						// up the "comp_armor_heavy" entry. Matches are not deduplicated, so the
						// same trait found on two attachments is added twice.
						foreach(string traitKey in traitLibrary.Keys)
						{
							if(component.id.StartsWith(traitKey))
							{
								traits.Add(traitLibrary[traitKey]);
							}
						}				
					}
				}
			}

			// hard coded unit types

			foreach(UnitTraitInfo traitinfo in traitLibrary.Values)
			{
				// DoesUnitHaveTrait can be true only for splash, armorpiercing, assault and
				// entrenched, so every other library entry is never added by this loop. An entry
				// already matched by prefix can appear a second time.
				if(DoesUnitHaveTrait(unit, traitinfo.id))
				{
					traits.Add(traitinfo);
				}
			}

			return traits.ToArray();
		}

		public UnitTraitInfo[] GetTraitsForAttack(UnitModel attacker, UnitModel target)
		{
			List<UnitTraitInfo> traits = new List<UnitTraitInfo>();

			// Buildings yield null rather than an empty array, so callers must test for null
			// before iterating.
			if(attacker.isBuilding)
				return null;

			// OfType keeps only the items that are ComponentModel instances.
			var combatComps = attacker.GetCombatComponentsThatAffectUnitType(target.unitType).OfType<ComponentModel>();
			foreach(ComponentModel comp in combatComps)
			{
				traits.Add(GetInfoFromComponent(comp));
			}

			// Only light and heavy armor count as negative traits; the target's other traits are
			// ignored.
			List<string> defenses = new List<string>{"comp_armor_light", "comp_armor_heavy"};

			// add negative traits - defenses mostly
			var targetTraits = GetUnitTraits(target);
			foreach(UnitTraitInfo info in targetTraits)
			{
				if(defenses.Contains(info.id))
				{
					// A new descriptor is made so the shared library entry keeps isPositive true.
					traits.Add(new UnitTraitInfo(info.id, info.visualId, info.name, info.description, false));
				}
			}

			return traits.ToArray();
		}


		public AttackTraitStats GetAttackTraitStats(UnitModel attacker, UnitModel target)
		{
			// Needed because GetTraitsForAttack returns null for buildings, and the foreach below
			// would throw on it.
			if(attacker.isBuilding)
				return null;
			
			var traits = GetTraitsForAttack(attacker, target);
			int numPos = 0;
			int numNeg = 0;
			foreach(UnitTraitInfo trait in traits)
			{
				if(trait.isPositive)
					numPos++;
				else
					numNeg++;
			}

			// armor piercing is not among the attack components' traits, so it is counted here
			numPos += DoesUnitHaveTrait(attacker, ArmorPiercingTraitId) ? 1 : 0;

			// Example: two attacker combat components, a target with heavy armor, and an
			// armor-piercing attacker give 2 + 1 = 3 positive and 1 negative.
			return new AttackTraitStats(numPos, numNeg);
		}

		private bool DoesUnitHaveTrait(UnitModel unit, string traitID)
		{
			// Splash is present when any attack component's aoe has more than one entry; armor
			// piercing when any has isArmorPiercing set.
			List<AttackComponentModel> attackComps = unit.GetAttackComponents();
			foreach(AttackComponentModel comp in attackComps)
			{
				if(traitID == SplashTraitId)
				{
					if(comp.aoe.Count > 1)
						return true;
				}
				else if(traitID == ArmorPiercingTraitId)
				{
					if(comp.isArmorPiercing)
						return true;
				}
			}

			// Assault and entrenched need an exact match in the unit-type list; a unit without a
			// UnitComponentModel has neither. Trait ids other than these four reach false.
			UnitComponentModel unitComp = unit.GetComponent<UnitComponentModel>();
			if(unitComp == null)
				return false;
			
			List<string> unitTypes = unitComp.unitType;
			foreach(string unitType in unitTypes)
			{
				if(traitID == AssaultTraitId)
				{
					if(unitType == AssaultTraitId)
						return true;
				}
				else if(traitID == EntrenchedTraitId)
				{
					if(unitType == EntrenchedTraitId)
						return true;	
				}
			}
			return false;
		}
	}
}
