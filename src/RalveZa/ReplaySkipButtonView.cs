/*
 * Shows or hides a serialized contents object and exposes the input detectable whose click the
 * mediator treats as a skip.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class ReplaySkipButtonView : View
	{
		[SerializeField] private GameObject m_contents;
		public InputDetectable m_skipInputDetectable;

		public void Show()
        {
            m_contents.SetActive(true); 
        }

        public void Hide()
        {
            m_contents.SetActive(false); 
        }
	}
}
