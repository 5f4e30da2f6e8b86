/*
 * Caches this object's T component, repeating GetComponent whenever the cached reference is null.
 */
namespace RalveZa
{
	using UnityEngine;

	public class CachedComponentProvider<T> : MonoBehaviour where T : MonoBehaviour
	{
		private T _component;

		public T component
		{
			get
			{
				if (_component == null)
				{
					_component = this.GetComponent<T>();
				}

				return _component;
			}
		}
	}
}
