// Stand-in of the Unity engine (not rebuilt): components the game's files only name as types (IComponent
// lists them, as Unity's Component had a property for each). They hold nothing and do nothing.
namespace UnityEngine
{
    public class Animation : Behaviour { }
    public class Collider2D : Behaviour { }
    public class ConstantForce : Behaviour { }
    public class GUIText : Behaviour { }
    public class GUITexture : Behaviour { }
    public class HingeJoint : Component { }
    public class NetworkView : Behaviour { }
    public class ParticleEmitter : Component { }
    public class Rigidbody : Component { }
    public class Rigidbody2D : Component { }
}
