// Stand-in for GoKit's tween properties: a public property or field of the target, found by name,
// moved from its value when the tween starts to its end value.
using System;
using System.Reflection;

public abstract class GoTweenProperty
{
    public readonly string propertyName;

    protected GoTweenProperty(string propertyName)
    {
        this.propertyName = propertyName;
    }

    internal abstract void prepare(object target);

    internal abstract void apply(object target, float progress);

    protected object getValue(object target)
    {
        PropertyInfo property = target.GetType().GetProperty(propertyName);
        if (property != null)
        {
            return property.GetValue(target, null);
        }
        return findField(target).GetValue(target);
    }

    protected void setValue(object target, object value)
    {
        PropertyInfo property = target.GetType().GetProperty(propertyName);
        if (property != null)
        {
            property.SetValue(target, value, null);
            return;
        }
        findField(target).SetValue(target, value);
    }

    private FieldInfo findField(object target)
    {
        FieldInfo field = target.GetType().GetField(propertyName);
        if (field == null)
        {
            throw new ArgumentException(target.GetType().Name + " has no property " + propertyName + " to tween");
        }
        return field;
    }
}

public class GoTweenProperty<T> : GoTweenProperty
{
    private readonly T endValue;
    private readonly bool isRelative;
    private readonly Func<T, T, T> add;
    private readonly Func<T, T, float, T> lerp;
    private T start;
    private T end;

    public GoTweenProperty(string propertyName, T endValue, bool isRelative, Func<T, T, T> add, Func<T, T, float, T> lerp)
        : base(propertyName)
    {
        this.endValue = endValue;
        this.isRelative = isRelative;
        this.add = add;
        this.lerp = lerp;
    }

    internal override void prepare(object target)
    {
        start = (T)getValue(target);
        end = isRelative ? add(start, endValue) : endValue;
    }

    internal override void apply(object target, float progress)
    {
        setValue(target, lerp(start, end, progress));
    }
}
