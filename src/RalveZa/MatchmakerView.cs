/*
 * Builds the matchmaker grid and switches the PvP backdrop and game mode texts. Callers reset the
 * grid, supply a list of MatchmakerVO, then call DisplayMatchmakerItems. That call creates one
 * cell per item from the prefab and passes each cell the injected texture loader. PresentContent
 * and HideContent toggle the shared pvpRoom background scene, and PresentContent first gives that
 * scene this view's fader.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class MatchmakerView : View
	{
		public UIGrid matchmakerGrid;
		public GameObject matchmakerCellPrefab;
		public BasePresentableView viewPresentable;
		public BasePresentableView matchTypePresentable;
		public FadePresentableView bgFader;

		private List<MatchmakerVO> matchmakerItems;

		[Inject]
		public IResourceLoadingService<Texture> imageLoading
		{
			get;
			set;
		}

		//---------------------------------------------------

		public void ResetMatchmaker()
		{
			// Remove all grid children.
            GameObjectUtil.DestroyAllChildren(matchmakerGrid.transform);

			// An empty list rather than null, so displaying right after a reset adds no cells.
			matchmakerItems = new List<MatchmakerVO>();
		}

		public void PopulateMatchmakerData(List<MatchmakerVO> vos)
		{
			matchmakerItems = vos;
		}

		public void DisplayMatchmakerItems()
		{
			StartCoroutine(DisplayRoutine());
		}

		public void PresentContent()
		{
			// Activate the scene backdrop.
			var pvpBackgroundScene = BackgroundScenes.pvpRoom;
			// The fader is assigned before SetVisibility, so the shared scene holds this view's
			// fader when it is shown.
			pvpBackgroundScene.faderPresentable = bgFader;
			pvpBackgroundScene.SetVisibility(true);

			// Present the gamemode texts.
			matchTypePresentable.PresentView();
		}

		public void HideContent()
		{
			// Hide the backdrop.
			var pvpBackgroundScene = BackgroundScenes.pvpRoom;
			pvpBackgroundScene.SetVisibility(false);

			// Hide the gamemode texts
			matchTypePresentable.HideView();
		}

		//---------------------------------------------------

		private IEnumerator DisplayRoutine()
		{
			// All cells are created in one frame; the routine yields only once, after the loop.
			foreach (MatchmakerVO vo in matchmakerItems)
			{
				var cell = NGUITools.AddChild(matchmakerGrid.gameObject, matchmakerCellPrefab.gameObject);
				var cellView = cell.GetComponent<MatchmakerCell>();
				cellView.Init(vo, imageLoading);

				// NGUI's UIGrid lays out its children again on its next update while this flag is
				// set.
				matchmakerGrid.repositionNow = true;
			}
			yield return null;
		}
	}
}
