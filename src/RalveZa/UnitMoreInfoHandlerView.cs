/*
 * Keeps a single more-info popup, instantiating it under moreInfoParent the first time it is
 * needed and reusing it afterwards. SetEntity activates and fills the popup, passing hideTappi
 * first so the popup's setup coroutine sees the value. The other methods query or close the same
 * instance.
 */
namespace RalveZa
{
	using UnityEngine;
	using strange.extensions.mediation.impl;

	public class UnitMoreInfoHandlerView : View
	{
		public UnitMoreInfoView moreInfoPrefab;
		public Transform moreInfoParent;
		public bool hideTappi;

		private UnitMoreInfoView currentMoreInfoView;

		private UnitMoreInfoView GetMoreInfoView()
		{
			if( currentMoreInfoView != null )
			{
				return currentMoreInfoView;
			}

			GameObject view = this.moreInfoParent.gameObject.AddChild( moreInfoPrefab.gameObject );
			currentMoreInfoView = view.GetComponent<UnitMoreInfoView>();
			return currentMoreInfoView;
		}

		public void SetEntity( UnitCollectionButtonData buttonData, bool showUpgradeButtons = true, bool canUpgrade = true, bool showAchievementInfo = false, UnitModel unitModelIn = null, bool showLockInfo = false )
		{
			var moreInfo = GetMoreInfoView();
			currentMoreInfoView.gameObject.SetActive( true );
			moreInfo.SetToHideTappi( hideTappi );
			moreInfo.SetEntity( buttonData, showUpgradeButtons, canUpgrade, showAchievementInfo, unitModelIn, showLockInfo );
		}

		public void SetAssociatedButton( UnitCollectionButtonSelectionView button )
		{
			var moreInfo = GetMoreInfoView();
			moreInfo.SetAssociatedButton( button );
		}

		/// <summary>
		/// Returns false until a popup has been created. After that it reports whether the popup is
		/// active in the hierarchy.
		/// </summary>
		public bool IsMoreInfoOpen()
		{
			if( currentMoreInfoView == null )
			{
				return false;
			}
			return this.currentMoreInfoView.gameObject.activeInHierarchy;
		}

		/// <summary>
		/// Unlike IsMoreInfoOpen, this expects the popup to exist already.
		/// </summary>
		public void CloseMoreInfo()
		{
			this.currentMoreInfoView.gameObject.SetActive( false );
		}
	}
}
