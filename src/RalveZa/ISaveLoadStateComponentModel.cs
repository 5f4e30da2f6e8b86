/*
 * Component state read and written as a single string.
 */
namespace RalveZa
{
	public interface ISaveLoadStateComponentModel
	{
		string GetStateString();

		void SetStateString(string state);
	}
}
