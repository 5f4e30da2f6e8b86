/*
 * Suspension toggles the root container, while show and hide toggle the controls container, so
 * each setting stays as it was when the other changes.
 */
using UnityEngine;

namespace RalveZa
{
	public class PlayerControlsView : strange.extensions.mediation.impl.View
	{
		public GameObject rootContainer;
		[SerializeField] private GameObject m_controlsContainer;

		public void SetSuspended(bool suspended)
		{
			rootContainer.SetActive(!suspended);
		}

		public void ShowControls()
        {
            m_controlsContainer.SetActive(true); 
        }

        public void HideControls()
        {
            m_controlsContainer.SetActive(false); 
        }
	}
}
