/*
 * Distinguishes input message data from gesture message data.
 */
namespace RalveZa
{
	public enum MessageDataType
	{
		MessageDataInput,
		MessageDataGesture
	}
}
