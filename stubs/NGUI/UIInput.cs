// Stand-in for NGUI's UIInput: a text field that shows its value on its label, or its default text
// while the value is empty. Changing the value runs onChange; Submit runs onSubmit, as the Enter key
// would.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public delegate char OnValidate(string text, int charIndex, char addedChar);

    public static UIInput current;

    public UILabel label;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public OnValidate onValidate;

    private string mValue = string.Empty;
    private string mDefaultText = string.Empty;

    public string value
    {
        get { return mValue; }
        set
        {
            value = value ?? string.Empty;
            if (mValue == value)
            {
                return;
            }
            mValue = value;
            UpdateLabel();
            Run(onChange);
        }
    }

    public string defaultText
    {
        get { return mDefaultText; }
        set
        {
            mDefaultText = value;
            UpdateLabel();
        }
    }

    public void Submit()
    {
        Run(onSubmit);
    }

    public void UpdateLabel()
    {
        if (label != null)
        {
            label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
        }
    }

    private void Run(List<EventDelegate> list)
    {
        UIInput previous = current;
        current = this;
        EventDelegate.Execute(list);
        current = previous;
    }
}
