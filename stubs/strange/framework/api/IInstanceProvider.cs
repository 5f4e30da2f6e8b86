// Replaces StrangeIoC (a small working stand-in, not the library): something that hands out instances by type.
using System;

namespace strange.framework.api
{
	public interface IInstanceProvider
	{
		T GetInstance<T>();
		object GetInstance(Type key);
	}
}
