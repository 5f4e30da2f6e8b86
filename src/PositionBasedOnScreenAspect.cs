using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// this component is used for positioning things that should management the edges of the screen. e.g. left/right
/// alignment of a UIPanel.
/// </summary>
public class PositionBasedOnScreenAspect : MonoBehaviour
{
    public Vector3 defaultPosition;

    /// <summary>
    /// Every entry is checked, so the last matching entry in list order wins, not the tightest one.
    /// </summary>
    public List<PositionSetting> aspectSettings;

    void OnEnable()
    {
        Reposition();
    }

    [ContextMenu("Run")]
    public void Reposition()
    {
        // Width over height, so a 1920x1080 landscape screen gives about 1.78.
        float aspect = (float)Screen.width / Screen.height;
        Vector3 position = defaultPosition;
        foreach(var setting in aspectSettings)
        {
            if( aspect <= setting.aspectThreshold )
            {
                position = setting.position;
            }
        }
        transform.localPosition = position;
    }
}
