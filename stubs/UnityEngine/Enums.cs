// Stand-in of the Unity engine (not rebuilt): the engine's enumerations that the scripts name (Unity's values).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Each enum holds only a few of Unity's members, so other Unity names do not compile against
    /// these stubs.
    /// </summary>
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum Space { World = 0, Self = 1 }
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, NotEditable = 8, HideAndDontSave = 61 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2 }
    public enum KeyCode { None = 0, Escape = 27 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1 }
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
    public enum FullScreenMovieControlMode { Hidden = 3 }
    public enum FullScreenMovieScalingMode { AspectFill = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum FilterMode { Point = 0, Bilinear = 1 }
    public enum CameraClearFlags { Skybox = 1, Depth = 3 }
    public enum LightShadows { None = 0 }
    public enum LightType { Spot = 0, Directional = 1, Point = 2 }
    public enum ParticleSystemScalingMode { Hierarchy = 0 }
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }
    public enum RenderTextureFormat { Default = 7 }
}
