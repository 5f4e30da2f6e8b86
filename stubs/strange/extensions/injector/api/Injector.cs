// Replaces StrangeIoC (a small working stand-in, not the library): fills [Inject] properties and fields from its
// binder, then calls the [PostConstruct] methods, base class first.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace strange.extensions.injector.api
{
	public class Injector : IInjector
	{
		private class Target
		{
			public readonly List<KeyValuePair<MemberInfo, Inject>> members = new List<KeyValuePair<MemberInfo, Inject>>();
			public readonly List<MethodInfo> postConstructs = new List<MethodInfo>();
		}

		private static readonly Dictionary<Type, Target> targets = new Dictionary<Type, Target>();
		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private readonly InjectionBinder binder;

		public Injector(InjectionBinder binder)
		{
			this.binder = binder;
		}

		public object Inject(object target)
		{
			return Inject(target, true);
		}

		/// <summary>
		/// attemptConstructorInjection is ignored in this stub, while StrangeIoC uses it to build
		/// the target through its constructor first.
		/// </summary>
		public object Inject(object target, bool attemptConstructorInjection)
		{
			Target info = Describe(target.GetType());
			foreach (KeyValuePair<MemberInfo, Inject> member in info.members)
			{
				object value = binder.GetInstance(MemberType(member.Key), member.Value.name);
				Set(member.Key, target, value);
			}
			foreach (MethodInfo method in info.postConstructs)
			{
				Call(() => method.Invoke(target, null));
			}
			return target;
		}

		public void Uninject(object target)
		{
			foreach (KeyValuePair<MemberInfo, Inject> member in Describe(target.GetType()).members)
			{
				Type type = MemberType(member.Key);
				Set(member.Key, target, type.IsValueType ? Activator.CreateInstance(type) : null);
			}
		}

		/// <summary>Runs a reflected call, letting its own exception through unwrapped.</summary>
		internal static object Call(Func<object> call)
		{
			try
			{
				return call();
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		private static void Set(MemberInfo member, object target, object value)
		{
			var property = member as PropertyInfo;
			if (property != null)
			{
				Call(() => { property.SetValue(target, value, null); return null; });
			}
			else
			{
				((FieldInfo)member).SetValue(target, value);
			}
		}

		private static Type MemberType(MemberInfo member)
		{
			var property = member as PropertyInfo;
			return property != null ? property.PropertyType : ((FieldInfo)member).FieldType;
		}

		private static Target Describe(Type type)
		{
			Target info;
			lock (targets)
			{
				if (targets.TryGetValue(type, out info))
				{
					return info;
				}
			}
			info = new Target();
			var chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				chain.Insert(0, t);
			}
			var seen = new HashSet<MethodInfo>();
			foreach (Type t in chain)
			{
				foreach (PropertyInfo property in t.GetProperties(Declared))
				{
					var attribute = (Inject)Attribute.GetCustomAttribute(property, typeof(Inject), true);
					if (attribute != null && property.CanWrite && info.members.FindIndex(m => m.Key.Name == property.Name) < 0)
					{
						info.members.Add(new KeyValuePair<MemberInfo, Inject>(property, attribute));
					}
				}
				foreach (FieldInfo field in t.GetFields(Declared))
				{
					var attribute = (Inject)Attribute.GetCustomAttribute(field, typeof(Inject), true);
					if (attribute != null)
					{
						info.members.Add(new KeyValuePair<MemberInfo, Inject>(field, attribute));
					}
				}
				foreach (MethodInfo method in t.GetMethods(Declared))
				{
					if (Attribute.IsDefined(method, typeof(PostConstruct), true) && seen.Add(method.GetBaseDefinition()))
					{
						info.postConstructs.Add(method);
					}
				}
			}
			lock (targets)
			{
				targets[type] = info;
			}
			return info;
		}
	}
}
