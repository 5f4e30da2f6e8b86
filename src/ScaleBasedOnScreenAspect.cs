/*
 * On enable, sets a uniform scale from width divided by height. An entry in specificAspects within
 * 0.01 of that ratio wins and returns at once. Otherwise a ratio below aspectThreshold uses scale,
 * and a ratio above iPhoneXAspect uses iPhoneXScale. Ratios between the two leave the scale
 * unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// scale the object based on key aspect ratio thresholds
/// </summary>
public class ScaleBasedOnScreenAspect : MonoBehaviour 
{
    public List<ScaleBasedOnAspectPoint> specificAspects;
    public float aspectThreshold = 1.4f;
    public float scale = 0.75f;
    public float iPhoneXAspect = 2.0f;
    public float iPhoneXScale = 0.8f;
    void OnEnable()
    {
        float aspect = (float)Screen.width / Screen.height;

        if( specificAspects != null)
        {
            foreach(var point in specificAspects)
            {
                // For example, 1920x1080 gives 1.778, which matches an entry at 1.77 because the
                // difference is 0.008.
                if( Mathf.Abs(aspect - point.aspect) < 0.01f )
                {
                    transform.localScale = new Vector3(point.scale, point.scale, point.scale);
                    return;
                }
            }
        }

        if( aspect < aspectThreshold )
        {
            transform.localScale = new Vector3(scale, scale, scale);
        }
        // With the defaults of 1.4 and 2.0, at most one of these two checks can apply.
        if( aspect > iPhoneXAspect)
        {
            transform.localScale = new Vector3(iPhoneXScale, iPhoneXScale, iPhoneXScale);
        }
    }
}
