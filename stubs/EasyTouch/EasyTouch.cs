// Stand-in for EasyTouch 4's gesture manager (the global EasyTouch component): it holds its settings
// and cameras, and its gesture events, which no touch screen raises here. The component is the one a scene
// holds, else it is made the first time it is needed; it reports itself ready when it starts.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EasyTouch : MonoBehaviour
{
    public delegate void GestureHandler(Gesture gesture);

    public static event GestureHandler On_DragStart;
    public static event GestureHandler On_Drag;
    public static event GestureHandler On_DragEnd;
    public static event GestureHandler On_SwipeStart;
    public static event GestureHandler On_Swipe;
    public static event GestureHandler On_SwipeEnd;
    public static event GestureHandler On_TouchStart2Fingers;
    public static event GestureHandler On_DragStart2Fingers;
    public static event GestureHandler On_Drag2Fingers;
    public static event GestureHandler On_DragEnd2Fingers;
    public static event GestureHandler On_Cancel2Fingers;
    public static event GestureHandler On_PinchIn;
    public static event GestureHandler On_PinchOut;
    public static event GestureHandler On_PinchEnd;

    private static event Action isReady;
    private static EasyTouch current;

    public bool enable = true;
    public bool useBroadcastMessage = true;
    public bool autoSelect;
    public LayerMask pickableLayers;
    public bool enabledNGuiMode;
    public LayerMask nGUILayers;
    public List<Camera> nGUICameras = new List<Camera>();
    public List<ECamera> touchCameras = new List<ECamera>();
    public bool enableTwist = true;

    /// <summary>Raised when the EasyTouch component starts.</summary>
    public static event Action On_EasyTouchIsReady
    {
        add
        {
            isReady += value;
        }
        remove
        {
            isReady -= value;
        }
    }

    public static EasyTouch instance
    {
        get
        {
            if (current == null)
            {
                GameObject easyTouchObject = new GameObject("EasyTouch");
                DontDestroyOnLoad(easyTouchObject);
                current = easyTouchObject.AddComponent<EasyTouch>();
            }
            return current;
        }
    }

    void Awake()
    {
        current = this;
    }

    void Start()
    {
        if (isReady != null)
        {
            isReady();
        }
    }

    public static void SetCamera(Camera camera)
    {
        instance.touchCameras.Add(new ECamera(camera, false));
    }

    public static void SetEnableTwist(bool enable)
    {
        instance.enableTwist = enable;
    }
}
