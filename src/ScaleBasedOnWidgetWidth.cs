/*
 * Each frame scales uniformly by the reference widget's width, less any margin, divided by
 * widthForScale1, and writes the transform only when that value changes. On enable, if the screen
 * is wider than iPhoneXAspect and the widget is full screen, the margin is set to twice
 * ScrimGlobals.iPhoneXMargin.
 */
using UnityEngine;
using RalveZa;

/// <summary>
/// Scale based on width of a referenceWidget.
/// </summary>
public class ScaleBasedOnWidgetWidth : MonoBehaviour 
{
    public UIWidget referenceWidget;
    public int widthForScale1;

    float widthReduction = 0;

    public bool windgetIsFullScreen = true;
    public float iPhoneXAspect = 2.0f;

    float currentScale = 1f;

    void OnEnable()
    {
        float aspect = (float)Screen.width / Screen.height;
        if( aspect > iPhoneXAspect && windgetIsFullScreen)
        {
            ScrimGlobals globals = GameObject.FindObjectOfType<ScrimGlobals>();
            if( globals != null )
            {
                // widthReduction is never reset, so once set it stays in effect for later enables.
                widthReduction = globals.iPhoneXMargin * 2;
            }
        }
    }

    void Update()
    {
        // widthReduction is a float, so this is floating-point division; for example, width 1200
        // with no reduction and widthForScale1 of 1000 gives 1.2.
        var scale = (referenceWidget.width - widthReduction) / widthForScale1;
        if( scale != currentScale)
        {
            transform.localScale = new Vector3(scale, scale, scale);
            currentScale = scale;
        }
    }
}
