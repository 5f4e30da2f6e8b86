// Stand-in for TextMesh Pro's TextContainer (TMPro.TextContainer): the box a TextMeshPro lays its
// text in.
using UnityEngine;

namespace TMPro
{
    public class TextContainer : MonoBehaviour
    {
        public float width = 20f;
        public float height = 5f;
        public bool isAutoFitting;
    }
}
