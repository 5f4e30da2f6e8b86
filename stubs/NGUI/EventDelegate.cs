// Stand-in for NGUI's EventDelegate: a callback kept in the lists that buttons, toggles, inputs and
// tweens run when they fire.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    public readonly Callback callback;

    public EventDelegate(Callback callback)
    {
        this.callback = callback;
    }

    public void Execute()
    {
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Runs every callback of the list, in order.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate del in list.ToArray())
        {
            del.Execute();
        }
    }

    /// <summary>
    /// Adds the callback to the list unless it is there already.
    /// </summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate existing = list.Find(del => del.callback == callback);
        if (existing != null)
        {
            return existing;
        }
        EventDelegate added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }

    /// <summary>
    /// Makes the callback the only one of the list.
    /// </summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        return Add(list, callback);
    }
}
