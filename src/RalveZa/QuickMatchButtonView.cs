/*
 * Quick-match button that stores its queue name and looks up its feature lock and its required
 * BasicButtonView on first access, caching each. The button's UpdateValues runs when it is first
 * fetched.
 */
using strange.extensions.mediation.impl;


using UnityEngine;

namespace RalveZa
{	
	[RequireComponent(typeof(BasicButtonView))]
	public class QuickMatchButtonView : View
	{
		public string mmQueue;

		private FeatureLockView _featureLock;
		public FeatureLockView featureLock
		{
			get
			{
				if (_featureLock == null)
				{
					_featureLock = GetComponent<FeatureLockView>();
				}
				return _featureLock;								
			}
		}

		private BasicButtonView _button;
		public BasicButtonView button
		{
			get
			{
				if (_button == null)
				{
					_button = GetComponent<BasicButtonView>();
					_button.UpdateValues();
				}

				return _button;
			}
		}

		
		public void Init(string matchMakerQueue)
		{
			mmQueue = matchMakerQueue;
		}
	}
}
