// Stand-in for EasyTouch 4's ECamera: a camera that EasyTouch picks touches through.
using UnityEngine;

public class ECamera
{
    public Camera camera;
    public bool guiCamera;

    public ECamera(Camera camera, bool guiCamera)
    {
        this.camera = camera;
        this.guiCamera = guiCamera;
    }
}
