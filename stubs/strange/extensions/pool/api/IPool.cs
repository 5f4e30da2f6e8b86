// Replaces StrangeIoC (a small working stand-in, not the library): a pool of reusable instances.
using strange.framework.api;

namespace strange.extensions.pool.api
{
	public interface IPool<T>
	{
		/// <summary>Makes the instances when the pool has none to hand out.</summary>
		IInstanceProvider instanceProvider { get; set; }

		/// <summary>A returned instance (restored first) if there is one, else a new one.</summary>
		T GetInstance();

		/// <summary>Takes an instance back; one already returned is not taken twice.</summary>
		void ReturnInstance(object value);
	}

	/// <summary>An object that a pool restores before handing it out again.</summary>
	public interface IPoolable
	{
		void Restore();

		void Retain();

		void Release();

		bool retain { get; }
	}
}
