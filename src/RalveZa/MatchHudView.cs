/*
 * Holds references to the match HUD panels and acts on them when its mediator asks. Init sets up
 * the player and power bar containers for both players and activates the sub-panels. Visibility
 * goes through the presentable component fetched in Awake. Replay mode toggles two object lists in
 * opposite directions. Tap labels are spawned from a prefab and tracked, so one call can destroy
 * them all.
 */
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    public class MatchHudView : View
    {
        [Inject]
        public BrickClearSpeechSignal brickClearSpeechSignal { get; set; }

        [Header("Hud Panels and Components")]
        public HudPlayersContainerView playersContainerView;
        public HudUnitInfoView unitInfoView;
        public HudActionsPanelView actionsPanelView;
        public HudDamageExchangeView damageExchangeView;
        public HudEndTurnButtonView endTurnButtonView;
        public HudTurnTransitionView turnTransitionView;
        public HudPowerBarsContainerView powerBarsContainerView;
        public GameObject opponentsTurnPanel;

        [Header("HTO Visuals")]
        public HudScreenInnerGlowView screenInnerGlowView;

        [Header("Containers")]
        [SerializeField] private GameObject tapUnitPrefab;
        public UIWidget messageDialogContainer;
        public UIWidget unitIndicatorContainer;

        [Header("OLD STUFF NEEDS CLEANUP")]
        [SerializeField] private GameObject[] m_visibleDuringReplay;
        [SerializeField] private GameObject[] m_hiddenDuringReplay;

        public UIWidget widget { get; private set; }
        public BasePresentableView presentableView { get; private set; }
        
        /// <summary>
        /// widget and presentableView are fetched here, so SetHudVisibilityState depends on Awake
        /// having run.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            widget = GetComponent<UIWidget>();
            presentableView = GetComponent<BasePresentableView>();
        }

        public void Init(MatchModel matchModel, PlayerStateModel player1, PlayerStateModel player2, bool hqHealthBarsEnabled)
        {
            playersContainerView.Init(player1, player2, hqHealthBarsEnabled);
            powerBarsContainerView.Init(player1, player2, matchModel.settings.pointsScoring);

            // HTO: enable all of the views dynamically for easy compositional edits
            screenInnerGlowView.gameObject.SetActive(true);
            unitInfoView.gameObject.SetActive(true);
            actionsPanelView.gameObject.SetActive(true);
            damageExchangeView.gameObject.SetActive(true);
            turnTransitionView.gameObject.SetActive(true);
            powerBarsContainerView.gameObject.SetActive(true);
        }

        public HudPlayerContainerView GetPlayerContainerView(PlayerStateModel player)
        {
            // Any player other than player1's associated player gets player2's container,
            // including a player in neither slot.
            return playersContainerView.player1.associatedPlayer == player ? playersContainerView.player1 : playersContainerView.player2;
        }

        public void SetHudVisibilityState(bool visible)
        {
            if (visible)
            {
                presentableView.PresentView();
            }
            else
            {
                presentableView.HideView();
            }
        }

        /// <summary>
        /// Objects in the first list follow visible and those in the second take the opposite:
        /// visible true shows the first list and hides the second.
        /// </summary>
        public void SetHudToReplayState(bool visible)
        {
            for (int i = 0; i < m_visibleDuringReplay.Length; i++)
            {
                var go = m_visibleDuringReplay[i];
                go.SetActive(visible);
            }

            for (int i = 0; i < m_hiddenDuringReplay.Length; i++)
            {
                var go = m_hiddenDuringReplay[i];
                go.SetActive(!visible);
            }
        }

        // HudUnitTapHighlight begins

        private List<GameObject> tapUnitGameObjects = new List<GameObject>();

        /// <summary>
        /// A null position destroys every label created so far and empties the list. A position
        /// adds one more label, so labels pile up until a null call.
        /// </summary>
        public void ShowTextOnTile(Vector3? worldPos, string labelText)
        {
            if (!worldPos.HasValue)
            {
                foreach (var go in tapUnitGameObjects)
                {
                    NGUITools.Destroy(go);
                }

                tapUnitGameObjects.Clear();
                return;
            }

            // Each label is created as a child of this HUD object.
            GameObject newTapUnit = NGUITools.AddChild(gameObject, tapUnitPrefab);
            tapUnitGameObjects.Add(newTapUnit);

            newTapUnit.SetActive(true);

            UIFollowWorldView followWorld = newTapUnit.GetComponent<UIFollowWorldView>();

            // The label is placed and given its text only if the prefab carries a follow-world
            // component.
            if (followWorld != null)
            {
                followWorld.Setup(worldPos.Value, labelText);
            }
        }
        // HudUnitTapHighlight ends

        public void ShowOpponentsTurnPanel(bool enabled)
        {
            if (opponentsTurnPanel != null)
            {
                opponentsTurnPanel.SetActive(enabled);
            }
        }

        public void AnimEvent_PresentScoreBar()
        {
            playersContainerView.presentableView.PresentView();

            // The power bars follow the score bar only when powers mode is active.
            if(powerBarsContainerView.isPowersModeActive)
                powerBarsContainerView.presentable.PresentView();
        }
        
        public void AnimEvent_HideScoreBar()
        {
            playersContainerView.presentableView.HideView();

            if(powerBarsContainerView.isPowersModeActive)
                powerBarsContainerView.presentable.HideView();
        }
    }
}
