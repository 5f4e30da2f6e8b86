/*
 * Defines a registry from string ids to widget game objects, with registration, deletion,
 * existence checks, predicate search and listing of all ids.
 */
using UnityEngine;
using System;

namespace RalveZa
{
    public interface ITriggerIDService
    {
        GameObject GetWidgetByID(string id);
		/// <summary>
		/// ignoreAlreadyRegistered defaults to true when the caller omits it.
		/// </summary>
		void RegisterTriggerID(string id, GameObject go, bool ignoreAlreadyRegistered=true);
		void DeleteID(string id);
		bool DoesIDExist(string id);
        bool FindId(Predicate<string> match);

		string[] GetAllAvailableTriggerIDs();
	}
}
