namespace RalveZa
{
	/// <summary>
	/// Builds attachments, with their components, from the attachment catalogue.
	/// </summary>
	public interface IAttachmentFactory
	{
		AttachmentModel CreateAttachment(string attachmentId);
	}
}
