namespace RalveZa
{
	/// <summary>
	/// Attachment catalogue.
	/// </summary>
	public interface IAttachmentDataProvider : IMatchDataProvider<AttachmentVO>
	{
	}
}
