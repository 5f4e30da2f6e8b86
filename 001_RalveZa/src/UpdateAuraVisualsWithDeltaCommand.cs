using UnityEngine;
using DG.Tweening;
using TRTDUtils;

namespace RalveZa
{
    public class UpdateAuraVisualsWithDeltaCommand : MonoBehaviourCommand
    {
    }
}
