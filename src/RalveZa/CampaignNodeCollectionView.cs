/*
 * Presents a set of campaign nodes, each a CampaignNodeTuple pairing an id with its node view and
 * child collection. Show and ShowMainCampaign present the container and start PresentCollection.
 * That coroutine registers the node views as radio buttons, hides them, waits one frame, then
 * initialises and presents them one at a time, with nodePresentablesDelay between them. The main
 * campaign takes names and section states from the campaign service; other collections take
 * mission names and states and end by selecting a node. Hide closes every node at once and
 * deactivates the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using System.Linq;

namespace RalveZa
{
	[RequireComponent(typeof(BasePresentableView))]
	public class CampaignNodeCollectionView : View
	{
		public string collectionId;
		public List<CampaignNodeTuple> campaignNodeCollection;

		private BasePresentableView _presentableView;

		[Inject]
		public ICampaignService campaignService { get; set; }
		
		[Inject]
		public IMissionDataProvider missionData { get; set; }
		
		public BasePresentableView presentableView
		{
			get
			{
				if (_presentableView == null)
				{
					_presentableView = GetComponent<BasePresentableView>();
				}
				
				return _presentableView;
			}
		}

		public float nodePresentablesDelay = 0.1f;


		public void RefreshNodeStates()
		{
			foreach (CampaignNodeTuple tuple in campaignNodeCollection)
			{
				tuple.associatedNodeView.SetNodeState(campaignService.GetCampaignMissionState(tuple.id));
			}
		}

		public void Show()
		{
			presentableView.PresentView();

			StartCoroutine(PresentCollection(false));
		}

		public void ShowMainCampaign ()
		{
			presentableView.PresentView();

			// Starts the coroutine only while the object is active in the hierarchy, because Unity
			// cannot start a coroutine on an inactive object; Show has no such check.
			if (gameObject.activeInHierarchy)
			{
				StartCoroutine(PresentCollection(true));
			}
		}

		public void Hide()
		{
			foreach (CampaignNodeTuple tuple in campaignNodeCollection)
			{
				tuple.associatedNodeView.presentable.HideView(false);
			}
			presentableView.HideView(false);
			gameObject.SetActive(false);

		}

		IEnumerator PresentCollection(bool mainCampaign)
		{
			RadioButtonContainerView radioButtonContainer = GetComponent<RadioButtonContainerView>();
			if (radioButtonContainer != null)
			{
				List<BaseRadioButtonView> buttons = campaignNodeCollection.Select((c) => c.associatedNodeView).ToList<BaseRadioButtonView>();
				radioButtonContainer.SetButtons(buttons);
			}

			foreach (CampaignNodeTuple nodeTuple in campaignNodeCollection)
			{
				if (nodeTuple.associatedNodeView != null)
				{
					nodeTuple.associatedNodeView.presentable.gameObject.SetActive(true);
					nodeTuple.associatedNodeView.presentable.HideView(false);
				}
			}

			// One frame passes after hiding, so each node starts hidden before it is initialised
			// and presented.
			yield return null;
			CampaignMissionNodeView nodeToSelect = null;
			for (int i = 0; i < campaignNodeCollection.Count; i++)
			{
				CampaignNodeTuple nodeTuple = campaignNodeCollection[i];

				if (nodeTuple.associatedNodeView == null)
				{
					continue;
				}
				if (mainCampaign)
				{
					nodeTuple.associatedNodeView.InitMission(nodeTuple.id, campaignService.mainCampaign[nodeTuple.id].name, campaignService.GetCampaignSectionState(nodeTuple.id));
				}
				else
				{
					nodeTuple.associatedNodeView.InitMission(nodeTuple.id, missionData[nodeTuple.id].name, campaignService.GetCampaignMissionState(nodeTuple.id));
				}

				// The first non-null node is the fallback, and any later node that is not Locked
				// replaces it, so the last unlocked node wins. For example, states Completed,
				// InProgress, Locked select the InProgress node.
				if (nodeToSelect == null)
				{
					nodeToSelect = nodeTuple.associatedNodeView;
				}
				else  if (nodeTuple.associatedNodeView.nodeViewState != CampaignNodeViewState.Locked)
				{
					nodeToSelect = nodeTuple.associatedNodeView;
				}

				// Disengaged nodes are acknowledged through their mediator while they are being
				// presented.
				if (nodeTuple.associatedNodeView.nodeViewState == CampaignNodeViewState.Disengaged)
				{
					nodeTuple.associatedNodeView.GetComponent<CampaignMissionNodeMediator>().Acknowledge();
				}

				nodeTuple.associatedNodeView.presentable.PresentView();

				// No wait follows the last node.
				if (i < campaignNodeCollection.Count - 1)
				{
					yield return new WaitForSeconds(nodePresentablesDelay);
				}
			}

			if (!mainCampaign && nodeToSelect != null)
			{
				nodeToSelect.Select(true);
			}
		}

		public void HideAllGeometryPresentables()
		{
			StartCoroutine(HideGeometry());
		}

		IEnumerator HideGeometry()
		{
			PremadeTweenPresentableView[] geoPresentables = gameObject.GetComponentsInChildren<PremadeTweenPresentableView>();
			// Hides the geometry in reverse child order, one piece per delay step.
			for (int i = geoPresentables.Length-1; i >= 0; i--)
			{
				geoPresentables[i].HideView();
				yield return new WaitForSeconds(nodePresentablesDelay);
			}
		}

		public void ShowCampaignCollection(string nodeId)
		{
			// First throws if no tuple has this id.
			CampaignNodeTuple tuple = campaignNodeCollection.Where(kvp => kvp.id == nodeId).First();
			tuple.nodeCollection.SetActive(true);
		}
	}
}
