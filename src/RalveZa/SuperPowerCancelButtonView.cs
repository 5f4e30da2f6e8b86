/*
 * Button view whose visibility is set by toggling its contents object.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
	public class SuperPowerCancelButtonView : View
	{
		public GameObject contents;
		public BasicButtonView button;

		public void SetVisible(bool visible)
		{
			contents.SetActive(visible);
		}
	}
}
