/*
 * Exposes the world map panel's feature lock view, its continue icon and its required presentable,
 * which is fetched on first access and then cached.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	[RequireComponent(typeof(BasePresentableView))]
	public class CampaignWorldMapView : View
	{
		public FeatureLockView lockView;
		public UIWidget continueIcon;

		private BasePresentableView _presentable;

		public BasePresentableView presentable
		{
			get
			{
				if(_presentable == null)
				{
					_presentable = GetComponent<BasePresentableView>();
				}

				return _presentable;
			}
		}
	}
}
