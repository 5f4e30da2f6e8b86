/*
 * State that also carries a settable data value of type TStateDataType.
 */
namespace RalveZa
{
	public interface IState<TStateDataType> : IState
	{
		TStateDataType data { get; set; }
	}
}
