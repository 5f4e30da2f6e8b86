// Part of the Stan's Assets stand-in: a native dialog, which is not rebuilt. It prints and holds its text and stands open, as
// a device's dialog does, until its user taps one of its buttons (Tap, by the button's place in the order they were
// given); the answer reaches its caller on the next frame, and the dialog goes away.
using UnityEngine;

public abstract class NativePopup : MonoBehaviour
{
    int tapped = -1;
    public string title, message;
    public string[] buttons;

    protected static T Show<T>(string title, string message, params string[] buttons) where T : NativePopup
    {
        Debug.Log("[native dialog] " + title + ": " + message + " [" + string.Join(" | ", buttons) + "]");
        T popup = new GameObject(typeof(T).Name).AddComponent<T>();
        popup.title = title;
        popup.message = message;
        popup.buttons = buttons;
        return popup;
    }

    public void Tap(int button)
    {
        tapped = button;
    }

    void Update()
    {
        if (tapped < 0) return;
        Answer(tapped);
        Destroy(gameObject);
    }

    protected abstract void Answer(int button);
}
