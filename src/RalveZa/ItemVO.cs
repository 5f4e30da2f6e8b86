/*
 * Data record for an item with template, tags, timestamps, quantity and a raw data string, plus a
 * string metadata map.
 */
using System.Collections.Generic;
namespace RalveZa
{
	public class ItemVO
	{
		public string item_id;

		public string template_id;

		public List<string> tag_ids;

		public long date_created;

		public long date_updated;

		public string data;

		public long quantity;

		private Dictionary<string, string> _metadata;

		public Dictionary<string, string> metadata
		{
			get
			{
				// Created on first read and then kept, so metadata never returns null and entries
				// added through it persist.
				if (_metadata == null)
				{
					_metadata = new Dictionary<string, string>();
				}
				return _metadata;
			}
		}

		public override string ToString()
		{
			// Shows an empty tag list if tag_ids is null.
			return string.Format("[ItemVO: item_id={0}, tag_ids=[{1}], template_id={2}, quantity={3}]", new object[4] { item_id, (tag_ids == null) ? string.Empty : string.Join(", ", tag_ids.ToArray()), template_id, quantity });
		}
	}
}
