/*
 * Kinds of change a count can report, including Empty and Max.
 */
namespace UniRx
{
	public enum CountChangedStatus
	{
		Increment,
		Decrement,
		Empty,
		Max
	}
}
