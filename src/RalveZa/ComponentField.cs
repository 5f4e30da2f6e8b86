/*
 * Registry of known component field names. Each static ComponentFieldBase in ComponentField adds
 * its string to the shared collections in ComponentFieldManager when it is constructed. This means
 * lookups only find names once ComponentField's static fields have been initialized.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RalveZa {

	public class ComponentField {

		public static readonly ComponentFieldBase<string> ID = new ComponentFieldBase<string> ("id");
		public static readonly ComponentFieldBase<string> TYPE = new ComponentFieldBase<string> ("type");
		public static readonly ComponentFieldBase<int> VALUE = new ComponentFieldBase<int> ("value");

		public static readonly ComponentFieldBase<string> NAME = new ComponentFieldBase<string> ("name");
		public static readonly ComponentFieldBase<int> ARMOR = new ComponentFieldBase<int> ("armor");
		public static readonly ComponentFieldBase<int> DAMAGE = new ComponentFieldBase<int> ("damage");

		public static readonly ComponentFieldBase<string> ATTACK_TYPE = new ComponentFieldBase<string> ("attack_type");
		public static readonly ComponentFieldBase<int> ATTACK_POWER = new ComponentFieldBase<int> ("attack_power");
		public static readonly ComponentFieldBase<bool> CAN_MOVE_AND_ACT = new ComponentFieldBase<bool> ("can_move_and_act");

		public static readonly ComponentFieldBase<int> HEALTH = new ComponentFieldBase<int> ("health");
		public static readonly ComponentFieldBase<int> TRANSPORT_MAX = new ComponentFieldBase<int> ("transport_max");

		public static readonly ComponentFieldBase<string> MOVEMENT_TYPE = new ComponentFieldBase<string> ("movementType");
		public static readonly ComponentFieldBase<int> MOVEMENT_POINTS = new ComponentFieldBase<int> ("movementPoints");
	}

	public class ComponentFieldBase<T> : IComponentFieldBase {
		public string fieldString { get; protected set; }

		/// <summary>
		/// The shared collections are created lazily by whichever field is constructed first.
		/// </summary>
		public ComponentFieldBase (string s) {
			if (ComponentFieldManager.validFields == null) {
				ComponentFieldManager.validFields = new HashSet<string> ();
			}
			if (ComponentFieldManager.stringsToFields == null) {
				ComponentFieldManager.stringsToFields = new Dictionary<string, IComponentFieldBase> ();
			}
			fieldString = s;
			ComponentFieldManager.validFields.Add (s);
			// Dictionary.Add throws on a duplicate string, so two fields can't share a name.
			ComponentFieldManager.stringsToFields.Add (s, this);
		}

		public override string ToString () {
			return fieldString;
		}
	}

	public static class ComponentFieldManager {
		public static HashSet<string> validFields;
		public static Dictionary<string, IComponentFieldBase> stringsToFields;

		public static bool ValidateFieldTypeExists (string fieldToCheck) {
			// Throws if no field has been constructed yet, because validFields is still null.
			return validFields.Contains (fieldToCheck);
		}

		public static IComponentFieldBase StringToField (string field) {
			if (stringsToFields.ContainsKey (field)) {
				return stringsToFields [field];
			}

			// Unknown names give null, not an exception.
			return null;
		}
	}
}
