/*
 * Handles a tap on a campaign node in one of two contexts. Under a campaign map scene, an unlocked
 * node becomes the current campaign section and the sector map is pushed as a modal. The camera
 * then cuts to the node's island shot and input is turned off. When any camera blend ends, input
 * returns, the back function becomes Back, and the sector map shows the selected section with its
 * title. Outside the map scene, the node is handed to the sector map mediator of the top view.
 */
using System;
using System.Linq;
using UnityEngine;
using strange.extensions.command.impl;

namespace RalveZa
{
	public class CampaignNodeSelectedCommand : Command
	{
		[Inject]
		public CampaignMissionNodeView paramNodeView { get; set; }

		[Inject]
		public INavigationService navigationService { get; set; }

		[Inject]
		public ICampaignService campaignService { get; set; }

		[Inject]
		public IProductService productService { get; set; }

		[Inject]
		public ICampaignDataProvider campaignData { get; set; }

		[Inject]
		public IOperationExecutor executor { get; set; }

		[Inject]
		public IInputService inputService { get; set; }

		[Inject]
		public SetInfoBarVisibilitySignal setInfoBarVisibilitySignal { get; set; }

		[Inject]
		public BackButtonFunctionChangedSignal backButtonFunctionChangedSignal { get; set; }

		public override void Execute()
		{
			// A non-null parent map scene is what tells the world map context apart from the
			// sector map context.
			var campaignMapView = paramNodeView.GetComponentInParent<CampaignMapSceneView>();

			if(campaignMapView != null)
			{
				if (paramNodeView.nodeViewState != CampaignNodeViewState.Locked)
				{
					campaignService.currentCampaignSection = paramNodeView;
					ZoomAndGoToSectorMap(campaignMapView);
				}
			}
			else
			{
				CampaignSectorMapMediator sectorCampaign =	navigationService.GetTopViewMeta().view.GetComponent<CampaignSectorMapMediator>();

				if (sectorCampaign == null || sectorCampaign.view == null || 
					sectorCampaign.view.campaignView == null || 
					paramNodeView == null || 
					string.IsNullOrEmpty(paramNodeView.missionId))
				{
					Logger.Warn("Mission id for sector is not setup, call Init with mission id before trying to access it");
					return;
				}

				sectorCampaign.SetSelectedNodeView(paramNodeView);
			}
		}

		private void ZoomAndGoToSectorMap(CampaignMapSceneView campaignMapSceneView)
		{
			// Keeps the command alive across the asynchronous push and camera blend. Both the
			// blend callback and the failure handler call Release.
			Retain();
			
			navigationService
				.PushModalView<CampaignSectorMapView>(ViewId.CAMPAIGN_SECTOR_MAP)
				.Then((CampaignSectorMapView campaignSectorMapView) =>
				{
					campaignMapSceneView.campaignView.GetComponent<BasePresentableView>().HideView();
					campaignMapSceneView.CutToShot(paramNodeView.islandView.cameraShot);
					setInfoBarVisibilitySignal.Dispatch(0);
					campaignSectorMapView.presentable.PresentView();
					// Input stays off until the blend callback turns it back on, so input during
					// the camera move is blocked.
					inputService.SetInputState(false, InputStateFlags.Generic);

					Action blendingCompleteCalback = () =>
					{
						inputService.SetInputState(true, InputStateFlags.Generic);
						backButtonFunctionChangedSignal.Dispatch(EBackButtonFunc.Back);
						setInfoBarVisibilitySignal.Dispatch(InfoBarVisibilityFlags.ActionOrBack);

						// Finds the node collection entry whose id equals the tapped node's id,
						// and passes it to the sector map.
						var selectedNodeTuple = campaignMapSceneView.campaignView.collectionView.campaignNodeCollection
							.Where(kvp => kvp.id == paramNodeView.id)
							.FirstOrDefault();

						campaignSectorMapView.campaignView.ShowCampaignSection(selectedNodeTuple);

						// The title comes from campaign data, keyed by the id of the matching
						// collection entry.
						CampaignVO campaignVO = campaignData[selectedNodeTuple.id];
						campaignSectorMapView.SetTitle(campaignVO.name, campaignVO.description);

						Release();
					};

					// If the camera is still blending, the callback runs once when the blend ends.
					// Otherwise it runs right away.
					if (campaignMapSceneView.cameraShotsManager.isBlending)
					{
						campaignMapSceneView.cameraShotsManager.onBlendingComplete.AddOnce(blendingCompleteCalback);
					}
					else
					{
						blendingCompleteCalback();
					}
				})
				.Fail((Exception exception) =>
				{
					Release();
				});
		}
	}
}
