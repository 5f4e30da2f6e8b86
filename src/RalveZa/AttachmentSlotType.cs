using System.Collections.Generic;

namespace RalveZa
{
	/// <summary>
	/// Kind of attachment slot, keyed by the slot id the data uses. An id first met in data gets a
	/// type of its own.
	/// </summary>
	public class AttachmentSlotType
	{
		static Dictionary<string, AttachmentSlotType> idDict;

		public static AttachmentSlotType UNIT = new AttachmentSlotType("unit");
		public static AttachmentSlotType SUPERPOWER = new AttachmentSlotType("superpower");

		private AttachmentSlotType(string id)
		{
			if (idDict == null)
			{
				idDict = new Dictionary<string, AttachmentSlotType>();
			}
			this.id = id;
			idDict[id] = this;
		}

		public string id { get; private set; }

		public static AttachmentSlotType GetById(string id)
		{
			AttachmentSlotType type;
			if (idDict.TryGetValue(id, out type))
			{
				return type;
			}
			return new AttachmentSlotType(id);
		}
	}
}
