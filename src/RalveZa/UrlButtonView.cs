/*
 * Holds the url to open and caches the BasicButtonView on the same object on first access;
 * RequireComponent ensures that component exists.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	[RequireComponent(typeof(BasicButtonView))]
	public class UrlButtonView : View
	{
		public string url;

		private BasicButtonView _buttonView = null;

		public BasicButtonView buttonView
		{
			get
			{
				if (_buttonView == null)
				{
					_buttonView = GetComponent<BasicButtonView>();
				}

				return _buttonView;
			}
		}
	}
}
