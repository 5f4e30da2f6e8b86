/*
 * Holds the quick-match button and looks up this object's FeatureLockView on first access,
 * returning null if there is none.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class MatchMakerButtonView : View
	{
		public QuickMatchButtonView quickMatch;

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
	}
}
