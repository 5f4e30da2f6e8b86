// Stand-in for TextMesh Pro's font asset (TMPro.TMP_FontAsset).
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }
}
