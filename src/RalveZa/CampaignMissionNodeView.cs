/*
 * A radio button for one campaign mission node that turns nodeViewState into state markers, an
 * icon, label visibility, a highlight and connection lines. InitMission and SetNodeState only
 * store the state and set isDirty. UpdateValues then rebuilds the visuals: it resets the markers,
 * applies the case for the state, draws a line to each connecting node and passes the state to an
 * optional island view before calling the base. ShowLockLevel shows an unlock-level label for four
 * seconds.
 */
using UnityEngine;
using System.Collections;

namespace RalveZa
{
	[RequireComponent(typeof(BasicButtonView))]
	[ExecuteInEditMode]
	public class CampaignMissionNodeView : BaseRadioButtonView
	{
		public LocalizedLabel nodeLabel;
		public BasePresentableView nodeLabelPresentable;
		public UISprite nodeIcon;

		public GameObject completedGo;
		public GameObject lockedGo;
		public GameObject inprogressGo;
		public GameObject disengagedGo;

		public CampaignNodeViewState nodeViewState;

		[Header("Connections")]
		public Transform[] connectingNodes;
		public UISprite[] nodeConnectionSprites;

		[Header("Data")]
		public string missionId;
		public MissionVO associatedMission;
		public MatchVO associatedMatch;

		public string id;
		public string title;

		[Header("3D Map only")]
		public CampaignMapIslandView islandView;

		/// <summary>
		/// Swatch applied to connection lines; UpdateValues sets it to Active only for Completed or
		/// Redeemed, and to Disabled otherwise.
		/// </summary>
		private ColorID nodeColorId;

		public BasePresentableView presentable
		{
			get
			{
				return baseButton.presentableView;
			}
		}

		public void InitMission(string id, string name, CampaignNodeViewState state)
		{
			missionId = id;
			nodeLabel.SetLabel(name);
			nodeViewState = state;
			isDirty = true;
			// Leaves the freshly initialised node deselected.
			Deselect();
		}

		public void SetNodeState(CampaignNodeViewState state)
		{
			nodeViewState = state;
			isDirty = true;
		}

		public void ConnectTo(Transform other, UISprite nodeConnectionSprite)
		{
			nodeConnectionSprite.gameObject.SetActive(true);
			GUIUtils.SetActiveColorSwatch(nodeConnectionSprite, nodeColorId);
			// Stretches the sprite to the distance between the two local positions, truncated to
			// an int. For example, nodes 3 and 4 units apart on two axes give a width of 5. The
			// LookatConstraint then turns the sprite toward the other node.
			nodeConnectionSprite.width = (int)Vector3.Distance(other.localPosition, transform.localPosition);
			LookatConstraint constraint = nodeConnectionSprite.GetComponent<LookatConstraint>();
			constraint.lookatTarget = other;
			constraint.UpdateNow();
		}

		public IEnumerator ShowLockLevel(string lockLevelString)
		{
			nodeLabelPresentable.PresentView();
			nodeLabel.SetLabel("UNLOCK_AT_LEVEL", lockLevelString);
			yield return new WaitForSeconds(4f);
			nodeLabelPresentable.HideView();

		}

		[ExecuteInEditMode]
		public override void UpdateValues()
		{
			if(completedGo != null)
			{
				completedGo.SetActive(false);
			}

			lockedGo.SetActive(false);
			baseButton.SetHighlightActive(false);
			nodeIcon.spriteName = "node_active" ;
			// By default the label shows only while the button is selected, or always outside play
			// mode so it stays visible in the editor.
			nodeLabel.gameObject.SetActive(baseButton.isSelected || !Application.isPlaying);
			nodeColorId = ColorID.Disabled;

			switch (nodeViewState)
			{
				case CampaignNodeViewState.Locked:
					inprogressGo.SetActive(false);
					disengagedGo.SetActive(false);
					lockedGo.SetActive(true);
					disengagedGo.SetActive(false);
					nodeIcon.spriteName = "node_locked";
					break;

				// Disengaged shows both the lock and disengaged markers, forces the label on with
				// empty text and uses a warning icon.
				case CampaignNodeViewState.Disengaged:
					inprogressGo.SetActive(false);
					lockedGo.SetActive(true);
					disengagedGo.SetActive(true);
					nodeLabel.gameObject.SetActive(true);
					nodeLabel.SetLabel(string.Empty);
					nodeIcon.spriteName = "hud_warning_icon";
					break;

				case CampaignNodeViewState.Completed:
				case CampaignNodeViewState.Redeemed:
					if(completedGo != null)
					{
						completedGo.SetActive(true);
					}
					lockedGo.SetActive(false);
					disengagedGo.SetActive(false);
					inprogressGo.SetActive(false);
					baseButton.SetHighlightActive(false);
					nodeLabel.gameObject.SetActive(false);
					nodeIcon.spriteName = "node_active";
					nodeColorId = ColorID.Active;
					break;

				case CampaignNodeViewState.InProgress:
					lockedGo.SetActive(false);
					disengagedGo.SetActive(false);
					inprogressGo.SetActive(true);
					baseButton.SetHighlightActive(true);
					nodeLabel.gameObject.SetActive(false);
					nodeIcon.spriteName = "node_active";
					break;

				case CampaignNodeViewState.Ready:
					lockedGo.SetActive(false);
					disengagedGo.SetActive(false);
					inprogressGo.SetActive(true);
					baseButton.SetHighlightActive(false);
					nodeLabel.gameObject.SetActive(false);
					nodeIcon.spriteName = "node_active";
					break;
			}

			// Uses the object's hierarchy path in the log when no mission id is set.
			string id = (string.IsNullOrEmpty(missionId)) ? gameObject.GetPath() : missionId;
			Logger.Log("New node state for missionId: " + id + " - " + nodeViewState.ToString(), GameLoggerLevel.CAMPAIGN_MAP);

			// Hides every connection sprite first, so sprites beyond the connecting nodes stay
			// off. If there are fewer sprites than connecting nodes, the extra nodes get no line
			// and a warning is logged.
			foreach (UISprite lattice in nodeConnectionSprites)
			{
				lattice.gameObject.SetActive(false);
			}

			for (int i = 0; i < connectingNodes.Length; i++)
			{
				if (nodeConnectionSprites.Length <= i)
				{
					Logger.Warn("Not enough connection nodes for mission node at: " + gameObject.GetPath());
					break;
				}
				ConnectTo(connectingNodes[i], nodeConnectionSprites[i]);
			}

			if (islandView != null)
			{
				islandView.SetState(nodeViewState);
			}

			base.UpdateValues();
		}
	}
}
