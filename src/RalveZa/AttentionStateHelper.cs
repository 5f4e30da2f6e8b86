using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// The marks that call the player's attention to something ready (a reward to claim, a gacha to
    /// open, new mail): shown while active, hidden otherwise.
    /// </summary>
    public class AttentionStateHelper : MonoBehaviour
    {
        public GameObject[] attentionObjects;

        public void SetActive(bool active)
        {
            foreach (GameObject attentionObject in attentionObjects)
            {
                attentionObject.SetActive(active);
            }
        }
    }
}
