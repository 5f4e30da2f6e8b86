/*
 * Selects Update, FixedUpdate or end-of-frame as the frame timing.
 */
namespace UniRx
{
	public enum FrameCountType
	{
		Update,
		FixedUpdate,
		EndOfFrame
	}
}
