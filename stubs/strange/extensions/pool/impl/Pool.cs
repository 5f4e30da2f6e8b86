// Replaces StrangeIoC (a small working stand-in, not the library): a pool of reusable instances; its instance
// provider (injected, or set) makes new ones when none was returned.
using System.Collections.Generic;
using strange.extensions.pool.api;
using strange.framework.api;

namespace strange.extensions.pool.impl
{
	public class Pool<T> : IPool<T>
	{
		private readonly Stack<T> available = new Stack<T>();

		[Inject]
		public IInstanceProvider instanceProvider { get; set; }

		public T GetInstance()
		{
			if (available.Count == 0)
			{
				return instanceProvider.GetInstance<T>();
			}
			T value = available.Pop();
			var poolable = value as IPoolable;
			if (poolable != null)
			{
				poolable.Restore();
			}
			return value;
		}

		public void ReturnInstance(object value)
		{
			if (value is T && !available.Contains((T)value))
			{
				available.Push((T)value);
			}
		}
	}
}
