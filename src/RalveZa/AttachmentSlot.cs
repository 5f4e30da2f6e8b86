namespace RalveZa
{
	/// <summary>
	/// A place on a unit for one attachment of the slot's type; empty while attachment is null.
	/// </summary>
	public class AttachmentSlot
	{
		public AttachmentSlot(AttachmentSlotType slotType)
		{
			this.slotType = slotType;
		}

		public AttachmentSlotType slotType { get; private set; }

		public AttachmentModel attachment;
	}
}
