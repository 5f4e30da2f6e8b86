/*
 * Defines a registry of game objects keyed by name, supporting add, get, existence check, remove,
 * destroy-and-remove and clear.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RalveZa
{
	public interface ISimpleGameObjectService
	{
		Dictionary<string, GameObject> objects { get; set; }
		void Clear();
		void Add( string name, GameObject go );
		GameObject Get( string name );
		void Remove( string name );
		void DestroyAndRemove( string name );
		bool CheckExist( string name );
	}
}
