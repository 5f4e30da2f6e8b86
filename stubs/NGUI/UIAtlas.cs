// Stand-in for NGUI's UIAtlas: the sprite sheet sprites name their sprites in.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
