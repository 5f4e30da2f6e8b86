/*
 * Ties input locking on the sibling MatchCameraView to this component's enabled state: enabling
 * unlocks input, disabling locks it.
 */
using UnityEngine;

namespace RalveZa
{
    public class MatchCameraInputMask : MonoBehaviour
    {
        private MatchCameraView view;
        
        private void Awake()
        {
            view = GetComponent<MatchCameraView>();
        }
        
        private void OnEnable()
        {
            view.SetInputLocked(false);
        }

        private void OnDisable()
        {
            view.SetInputLocked(true);
        }

        private void Update()
        {
        }
    }
}
