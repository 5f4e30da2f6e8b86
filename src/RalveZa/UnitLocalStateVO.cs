namespace RalveZa
{
	/// <summary>
	/// Unit values saved by PushLocalState and restored by PopLocalState.
	/// </summary>
	public class UnitLocalStateVO
	{
		public int hp;
	}
}
