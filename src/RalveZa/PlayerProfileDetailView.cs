/*
 * Profile panel with three states, all driven by its mediator. ShowLoader turns content on, hides
 * info and presents the spinner. ShowContent turns both on and hides the spinner. Hide turns both
 * off with zero alpha, hides the spinner without animation and clears the pending-request flag.
 * Stat rows are created from a prefab inside a grid and are removed by destroying the grid's
 * children.
 */
using UnityEngine;

namespace RalveZa {
    [RequireComponent(typeof(UIWidget))]
	public class PlayerProfileDetailView : strange.extensions.mediation.impl.View
    {

        public GameObject content;
        public GameObject info;
		public LoadingIndicatorView loadingIndicator;
		public LoadingIndicatorView profilePicLoadingIndicator;
		public BasePresentableView detailsPresentable;
		public UITexture profileDetailTexture;
        public LocalizedLabel detailPlayerNameLabel;
		public LocalizedLabel detailsPlayerLevelLabel;
        public InputDetectable detailsInputDetectable;
		public UIGrid detailsStatsGrid;
		public GameObject detailsStatsPrefab;
        public UnitCollectionView unitCollection;
        public ProfileDeckUnitDataProviderComponent unitDataComponent;
        public BasicButtonView changeProfilePicButton;
        public ProfilePictureSelectionView profilePicSelection;

        public int maxNumStats = 6;

		public bool awaitingPlayerInfo = false;

		public void ShowLoader()
		{
			this.content.SetActive(true);
			this.info.SetActive(false);
			this.loadingIndicator.presentableView.PresentView(true);
		}

		public void ShowContent()
		{
			this.content.SetActive(true);
			this.info.SetActive(true);
			this.loadingIndicator.presentableView.HideView(true);
		}

		public void Hide()
		{
			this.content.SetActive(false);
			// Both content and info must have a UIWidget, because the GetComponent result is used
			// here without a null check.
			this.content.GetComponent<UIWidget>().alpha = 0.0f;
			this.info.SetActive(false);
			this.info.GetComponent<UIWidget>().alpha = 0.0f;
			this.loadingIndicator.presentableView.HideView(false);

			this.awaitingPlayerInfo = false;
		}

		public void UpdatePicture(Texture2D image)
		{
			this.profileDetailTexture.mainTexture = image;
		}

		public void UpdateLevel(long newVisualLevel)
		{
			this.detailsPlayerLevelLabel.SetLabel(newVisualLevel.ToString());
		}

		public void ClearStats()
		{
			this.detailsStatsGrid.transform.DestroyAllChildren();
		}

		public void AddStat(string title, string value, int index)
		{
			// The stats prefab must have an InfoBarStatView, because the component is used without
			// a null check.
			GameObject go = this.detailsStatsGrid.gameObject.AddChild(this.detailsStatsPrefab);
			InfoBarStatView statsView = go.GetComponent<InfoBarStatView>();
			// Odd indices use the alternate color: index 0 gets the light palette, 1 the dark, 2
			// the light again, and so on.
			statsView.Init(title, value, (index % 2) == 0 ? false : true);
			this.detailsStatsGrid.repositionNow = true;
		}
    }
}
