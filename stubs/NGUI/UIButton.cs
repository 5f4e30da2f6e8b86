// Stand-in for NGUI's UIButton: a click on its GameObject (the OnClick message) runs its onClick
// list while UIButton.current is this button.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public static UIButton current;

    public GameObject tweenTarget;
    public string normalSprite;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void Awake()
    {
        if (tweenTarget == null)
        {
            tweenTarget = gameObject;
        }
    }

    void OnClick()
    {
        if (enabled)
        {
            UIButton previous = current;
            current = this;
            EventDelegate.Execute(onClick);
            current = previous;
        }
    }
}
