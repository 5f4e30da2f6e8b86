/*
 * Mirrors UnityEngine.Object members: name, hideFlags, instance id and ToString.
 */
namespace RalveZa
{
	public interface IObject
	{
		UnityEngine.HideFlags hideFlags { get; set; }

		string name { get; set; }
		int GetInstanceID();
		string ToString();
	}
}
