/*
 * Adds no behaviour; its only effect is to require a Camera on the same GameObject.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraFrustumDrawer : MonoBehaviour
{
}
