// Stand-in for UniRx's ObservableDisableTrigger (UniRx.Triggers): tells when its GameObject is
// disabled, for TakeUntilDisable.
using System;
using UnityEngine;

namespace UniRx.Triggers
{
    public class ObservableDisableTrigger : MonoBehaviour
    {
        internal event Action disabled;

        void OnDisable()
        {
            if (disabled != null)
            {
                disabled();
            }
        }
    }
}
