/*
 * Keeps the campaign map background scene in step with the world map panel's presentation events.
 * Presenting cuts the camera to the overview and presents the main campaign nodes. Hiding cuts
 * back to the overview, hides the campaign view and staggers its geometry out. Once the panel is
 * hidden, it calls HideView(false) on the campaign view.
 */
namespace RalveZa
{
	public class CampaignWorldMapMediator : ListenerMediator
	{
		[Inject]
		public CampaignWorldMapView view { get; set; }
		
		protected override void RegisterListeners ()
		{
			base.RegisterListeners();
			RegisterListener(view.presentable.onPresenting, OnPresenting);
			RegisterListener(view.presentable.onPresented, OnPresented);
			RegisterListener(view.presentable.onHiding, OnHiding);
			RegisterListener(view.presentable.onHidden, OnHidden);
		}

		void OnPresenting()
		{
			CampaignMapSceneView campaignMapScene = BackgroundScenes.campaignMap;
			campaignMapScene.CutToShot(campaignMapScene.overviewShot);
			campaignMapScene.campaignView.GetComponent<BasePresentableView>().PresentView();
			campaignMapScene.campaignView.collectionView.ShowMainCampaign();
		}

		void OnPresented()
		{
			// The continue icon shows only when the feature lock reports Unlocked.
			view.continueIcon.gameObject.SetActive(view.lockView.lockState == FeatureLockState.Unlocked);
		}

		void OnHiding()
		{
			CampaignMapSceneView campaignMapScene = BackgroundScenes.campaignMap;
			campaignMapScene.CutToShot(campaignMapScene.overviewShot);
			campaignMapScene.campaignView.GetComponent<BasePresentableView>().HideView();
			campaignMapScene.campaignView.HideAllGeometryPresentables();
		}

		void OnHidden()
		{
			CampaignMapSceneView campaignMapScene = BackgroundScenes.campaignMap;
			campaignMapScene.campaignView.GetComponent<BasePresentableView>().HideView(false);;
		}
	}
}
