// Replaces StrangeIoC (a small working stand-in, not the library): marks a property or field to be filled by the
// injector, optionally under a name (a string, an enum value or any object).
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
public class Inject : Attribute
{
	public object name { get; private set; }

	public Inject()
	{
	}

	public Inject(object name)
	{
		this.name = name;
	}
}

/// <summary>
/// Marks a method the injector calls once every [Inject] member of the object is filled.
/// </summary>
[AttributeUsage(AttributeTargets.Method, Inherited = true)]
public class PostConstruct : Attribute
{
}
