// Replaces StrangeIoC (a small working stand-in, not the library): the commands bound to one trigger and how they run.
using System;
using System.Collections.Generic;
using strange.extensions.command.api;

namespace strange.extensions.command.impl
{
	public class CommandBinding : ICommandBinding
	{
		internal readonly object key;
		internal readonly List<Type> commands = new List<Type>();
		internal Type[] valueTypes = Type.EmptyTypes;
		internal bool isSequence;
		internal bool isPooled;
		internal bool isOnce;

		internal CommandBinding(object key)
		{
			this.key = key;
		}

		public ICommandBinding To<T>()
		{
			commands.Add(typeof(T));
			return this;
		}

		public ICommandBinding InSequence()
		{
			isSequence = true;
			return this;
		}

		public ICommandBinding Pooled()
		{
			isPooled = true;
			return this;
		}

		public ICommandBinding Once()
		{
			isOnce = true;
			return this;
		}
	}
}
