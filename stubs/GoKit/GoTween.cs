// Stand-in for GoKit's GoTween: moves the named properties of its target from the values they have
// when it starts to the values its config gives, over its duration.
using System;
using System.Collections.Generic;

public class GoTween : AbstractGoTween
{
    public readonly object target;
    private readonly List<GoTweenProperty> properties;
    private bool prepared;

    public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
    {
        this.target = target;
        this.duration = duration;
        this.iterations = config.iterations;
        this.loopType = config.loopType;
        this.easeType = config.easeType;
        this.properties = new List<GoTweenProperty>(config.tweenProperties);
        this.onComplete = onComplete;
    }

    protected override void apply(float progress)
    {
        if (!prepared)
        {
            prepared = true;
            foreach (GoTweenProperty property in properties)
            {
                property.prepare(target);
            }
        }
        foreach (GoTweenProperty property in properties)
        {
            property.apply(target, progress);
        }
    }
}
