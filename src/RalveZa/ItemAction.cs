/*
 * Registers each constructed ItemAction in a static list and an id-keyed dictionary, so actions
 * can be listed through all or found from an id string by GetById, which returns null when the id
 * is unknown.
 */
using System.Collections.Generic;
namespace RalveZa
{
	public class ItemAction
	{
		public static ItemAction EQUIP = new ItemAction("equip");

		public static ItemAction UNEQUIP = new ItemAction("unequip");

		public static ItemAction CONSUME = new ItemAction("comsume");

		public static ItemAction COMPLETE = new ItemAction("complete");

		private static Dictionary<string, ItemAction> idDict;

		private static List<ItemAction> _all;

		private string _id;

		public ItemAction(string id)
		{
			// The static instances above are built while these registries are still null, so they
			// are created on first use here.
			if (idDict == null)
			{
				idDict = new Dictionary<string, ItemAction>();
			}
			if (_all == null)
			{
				_all = new List<ItemAction>();
			}
			_all.Add(this);
			this.id = id;
		}

		public string id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
				idDict.Add(value, this);
			}
		}

		public static ItemAction GetById(string id)
		{
			ItemAction value = null;
			idDict.TryGetValue(id, out value);
			return value;
		}

		public static List<ItemAction> all
		{
			get
			{
				return _all;
			}
		}
	}
}
