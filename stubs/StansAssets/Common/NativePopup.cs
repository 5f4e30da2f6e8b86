// Part of the Stan's Assets stand-in: a native dialog, which is not rebuilt. It prints its text
// and, on the next frame, once its caller has listened, answers its cancel button and goes away.
using UnityEngine;

public abstract class NativePopup : MonoBehaviour
{
    protected static T Show<T>(string title, string message, params string[] buttons) where T : NativePopup
    {
        Debug.Log("[native dialog] " + title + ": " + message + " [" + string.Join(" | ", buttons) + "]");
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    void Start()
    {
        Cancel();
        Destroy(gameObject);
    }

    protected abstract void Cancel();
}
