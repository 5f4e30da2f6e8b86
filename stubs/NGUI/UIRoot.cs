// Stand-in for NGUI's UIRoot: the top of a UI hierarchy. Every enabled root is in UIRoot.list.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    public int manualHeight = 720;

    public int activeHeight
    {
        get { return manualHeight; }
    }

    /// <summary>
    /// Sends the message to every component under every root.
    /// </summary>
    public static void Broadcast(string funcName)
    {
        foreach (UIRoot root in list.ToArray())
        {
            root.BroadcastMessage(funcName, null, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnEnable()
    {
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }
}
