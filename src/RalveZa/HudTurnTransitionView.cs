/*
 * Drives the turn-transition card. SetValues or SetChallengePresentation set the title, colours
 * and pending rewards, and PresentView and HideView animate the card in and out.
 * AnimEvent_PresentTurnRewards pops up the reward cells and starts ShowFundsIncrease. That
 * coroutine counts the funds up through hudUpdatePlayerFundsSignal and calls ShootGelTrail to fly
 * a trail from the funds cell to the player's funds icon. currentPlayerState, set by SetValues, is
 * needed on that reward path, and the challenge presentation clears it. ShowSensoRespawnTurnsLeft
 * is a separate coroutine that shows the respawn countdown panel.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using System.Collections;
using System.Linq;

namespace RalveZa
{
    /// <summary>
    /// Unity adds or requires a UIWidget on the same GameObject as this view.
    /// </summary>
    [RequireComponent(typeof(UIWidget))]
    public class HudTurnTransitionView : View
    {
        public BasePresentableView presentable;

        [Header("Title")]
        public UIWidget titleContainer;
        public LocalizedLabel turnTitleLabel;

        [Header("Mission Present")]
        public UIWidget missionNameContainer;
        public LocalizedLabel missionNameLabel;

        /// <summary>
        /// This one delay is used twice: it is the wait before the senso panel appears and also how
        /// long the panel stays up.
        /// </summary>
        [Header("Senso Respawn")]
        public float delayUntilSensoRespawnShown;
        public UITexture sensoImage;
        public BasePresentableView sensoPresentable;
        public LocalizedLabel sensoTurnsLeftLabel;


        [Header("Colors")]
        public Color localColor1;
        public Color localColor2;
        public Color enemyColor1;
        public Color enemyColor2;
        public UIWidget bgColored1;
        public UIWidget bgColored2;
        public BasePresentableView waitingPresentable;
        public LocalizedLabel waitingLabel;

        [Header("Turn Rewards")]
        public UIGrid turnRewardGrid;
        public HudTurnRewardCell fundsTurnRewardCell;
        public HudTurnRewardCell laserTurnRewardCell;

        /// <summary>
        /// Set true by both setup methods. ShowFundsIncrease sets it false for the length of its
        /// count, so callers can poll it to know when the funds animation has finished.
        /// </summary>
        public bool doneShowingRewards = false;

        private float presentedTimeLeft;

        private int currentTurn;

        private int fundsStart;
        private int fundsReward;
        private int laserReward;

        private bool isLocalPlayersTurn;

        private PlayerStateModel currentPlayerState;

        /// <summary>
        /// These are static, so they are shared by every instance and fetched only once, lazily, in
        /// ShootGelTrail.
        /// </summary>
        private static AudioInfoVO audioInfoLootStartNewTurn;
        private static AudioInfoVO audioInfoLootEndNewTurn;

        [Inject]
        public SetFactoryActionVisibilitySignal setFactoryActionVisibilitySignal { get; set; }

        [Inject]
        public HudUpdatePlayerFundsSignal hudUpdatePlayerFundsSignal { get; set; }

        [Inject]
        public IGameObjectService<PlayerStateModel> playerGameObjectService { get; set; }

        [Header("Long loads")]
        public float waitingDisplayThreshold = 1.5f;

        [Inject]
        public SetFactoryEnemyTurnSignal setFactoryEnemyTurnSignal { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }

        [Inject]
        public ITravelTrailsService trailsService { get; set; }

        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        /// <summary>
        /// Stores the turn, the player and the reward amounts that the animation-event method reads
        /// later. On an opponent's turn it dispatches setFactoryEnemyTurnSignal(true). The matching
        /// false is dispatched only in AnimEvent_PresentTurnRewards, and only on the local player's
        /// turn when the turn number is above 0.
        /// </summary>
        public void SetValues(int currentTurn, PlayerModel nextPlayer, PlayerStateModel playerState, bool isLocalPlayersTurn,
                            int fundsStart, int fundsReward, int laserReward)
        {
            doneShowingRewards = true;

            this.currentTurn = currentTurn;
            this.isLocalPlayersTurn = isLocalPlayersTurn;
            currentPlayerState = playerState;
            this.fundsStart = fundsStart;

            if (isLocalPlayersTurn)
            {
                GUIUtils.SetActiveColorSwatch(titleContainer, ColorID.Default);
                turnTitleLabel.SetLabel("TURN_TRANSITION_YOUR_TURN_TITLE", nextPlayer.name);

                //Set the turn card colors
                bgColored1.color = localColor1;
                bgColored2.color = localColor2;
            }
            else
            {
                GUIUtils.SetActiveColorSwatch(titleContainer, ColorID.Alt);
                turnTitleLabel.SetLabel("TURN_TRANSITION_OPPONENT_TURN_TITLE", nextPlayer.name);

                //Set the turn card colors
                bgColored1.color = enemyColor1;
                bgColored2.color = enemyColor2;

                setFactoryEnemyTurnSignal.Dispatch(true);
            }

            this.fundsReward = fundsReward;
            this.laserReward = laserReward;

            // Both reward cells are sent back to hidden, so rewards from a previous turn do not
            // show on this card.
            fundsTurnRewardCell.presentable.HideView(false);
            laserTurnRewardCell.presentable.HideView(false);

            if (missionNameContainer != null)
            {
                missionNameContainer.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The match result reuses the challenge layout, and the subtitle goes into the
        /// mission-name label.
        /// </summary>
        public void SetMatchResultPresentation(string title, string subTitle)
        {
            SetChallengePresentation(title, subTitle);
        }

        public void SetChallengePresentation(string title, string missionName)
        {
            doneShowingRewards = true;

            // With no player state, AnimEvent_PresentTurnRewards returns at once, so this card
            // shows no reward cells and no funds count.
            currentPlayerState = null;

            GUIUtils.SetActiveColorSwatch(titleContainer, ColorID.Default);
            turnTitleLabel.SetLabel(title);

            //Set the turn card colors
            bgColored1.color = localColor1;
            bgColored2.color = localColor2;

            this.fundsReward = 0;
            this.laserReward = 0;

            // When missionName is empty, the container keeps whatever active state an earlier call
            // left it in.
            if (missionNameContainer != null && !string.IsNullOrEmpty(missionName))
            {
                missionNameContainer.gameObject.SetActive(true);
                missionNameLabel.SetLabel(missionName);
            }
        }

        public void PresentView()
        {
            presentable.PresentView(true);
        }

        public void HideView()
        {
            presentable.HideView(true);

            fundsTurnRewardCell.presentable.HideView(false);
            laserTurnRewardCell.presentable.HideView(false);
        }

        void AnimEvent_PresentTurnRewards()
        {
            // Null after SetChallengePresentation or SetMatchResultPresentation, which skips every
            // reward step.
            if (currentPlayerState == null)
            {
                return;
            }

            GameObject playerHolderGameObject = playerGameObjectService.GetGameObject(currentPlayerState);
            PlayerView playerView = playerHolderGameObject.GetComponent<PlayerView>();

            GameObject fundsIconGameObject = playerView.hudPlayerView.fundsContainer.fundsIcon.gameObject;

            // Both cells start inactive. Each is presented only when its own condition below
            // holds.
            fundsTurnRewardCell.gameObject.SetActive(false);
            laserTurnRewardCell.gameObject.SetActive(false);

            // The funds cell appears only while the player's funds icon is active in the
            // hierarchy, because that icon is where the trail flies to.
            if (fundsReward > 0 && fundsIconGameObject.activeInHierarchy)
            {
                fundsTurnRewardCell.label.SetLabel(string.Format("+{0}", fundsReward));
                fundsTurnRewardCell.presentable.PresentView(true);
            }

            if (laserReward > 0)
            {
                laserTurnRewardCell.label.SetLabel(string.Format("+{0}", laserReward));
                laserTurnRewardCell.presentable.PresentView(true);
            }

            turnRewardGrid.repositionNow = true;

            // On turn 0, and on opponent turns, the enemy-turn state is not cleared here.
            if (isLocalPlayersTurn && currentTurn > 0)
            {
                setFactoryEnemyTurnSignal.Dispatch(false);
            }

            // The count runs for either player whenever the funds reward is positive, even if the
            // funds cell was skipped because the icon is hidden.
            if (fundsReward > 0)
            {
                StartCoroutine(ShowFundsIncrease(isLocalPlayersTurn));
            }
        }

        /// <summary>
        /// Repeats the player-view lookup. It plays the trail from the funds cell to the funds icon
        /// only while the icon is active, and it deactivates the funds cell in either case.
        /// </summary>
        void ShootGelTrail()
        {
            GameObject playerHolderGameObject = playerGameObjectService.GetGameObject(currentPlayerState);
            PlayerView playerView = playerHolderGameObject.GetComponent<PlayerView>();

            GameObject fundsIconGameObject = playerView.hudPlayerView.fundsContainer.fundsIcon.gameObject;

            if (fundsIconGameObject.activeInHierarchy)
            {
                // The two audio infos are looked up on first use and then reused from the static
                // fields.
                if (audioInfoLootStartNewTurn == null)
                {
                    audioInfoLootStartNewTurn = audioService.GetAudioInfo(-1672116776);
                }

                if (audioInfoLootEndNewTurn == null)
                {
                    audioInfoLootEndNewTurn = audioService.GetAudioInfo(589292863);
                }

                trailsService.PlayTrail(fundsTurnRewardCell.gameObject,
                          fundsIconGameObject, TrailType.Funds, null, null, true, null, null,
                          audioInfoLootStartNewTurn, audioInfoLootEndNewTurn);
            }

            fundsTurnRewardCell.gameObject.SetActive(false);
        }

        /// <summary>
        /// Counts the displayed funds from startValue to endValue. Normally it runs from fundsStart
        /// up to fundsStart plus the reward, for example 10 plus 3 counts 10 to 13. When the turn
        /// is below 1, fundsStart is taken to already include the reward, so 10 with a reward of 3
        /// counts 7 to 10.
        /// </summary>
        public IEnumerator ShowFundsIncrease(bool isLocalPlayer)
        {
            doneShowingRewards = false;

            int startValue = fundsStart;
            int endValue = fundsStart + fundsReward;

            if (currentTurn < 1)
            {
                startValue = fundsStart - fundsReward;
                endValue = fundsStart;
            }

            // The cap is the first entry of funds_max. If that list is empty, FirstOrDefault gives
            // 0, endValue is capped to 0 and the loop below never runs.
            int maxFunds = currentMatchService.currentMatch.settings.vo.funds_max.FirstOrDefault();
            if (endValue > maxFunds)
            {
                endValue = maxFunds;
            }

            if (isLocalPlayer)
            {
                setFactoryActionVisibilitySignal.Dispatch(true, true, false);
            }

            // Shows the starting amount straight away so the count begins from the pre-reward
            // value.
            hudUpdatePlayerFundsSignal.Dispatch(currentPlayerState, startValue, startValue);

            // Timing: 0.5 s, then the trail, then 0.5 s, then 0.1 s for each step, then 0.3 s. For
            // 10 to 13 that is 1.6 s in all before doneShowingRewards turns true again.
            yield return new WaitForSeconds(0.5f);
            ShootGelTrail();

            yield return new WaitForSeconds(0.5f);

            // Each unit is dispatched separately, from startValue + 1 through endValue. If the cap
            // left endValue at or below startValue, there are no steps.
            for (int i = startValue + 1; i < endValue + 1; ++i)
            {
                hudUpdatePlayerFundsSignal.Dispatch(currentPlayerState, i, i);

                yield return new WaitForSeconds(0.1f);
            }

            yield return new WaitForSeconds(0.3f);
            doneShowingRewards = true;
        }

        public IEnumerator ShowSensoRespawnTurnsLeft(int turnsLeft)
        {
            // The singular form is used only when exactly one turn is left, and the plural for
            // every other value, including 0.
            if (turnsLeft == 1)
            {
                sensoTurnsLeftLabel.SetLabel("in {0} TURN", turnsLeft);
            }
            else
            {
                sensoTurnsLeftLabel.SetLabel("in {0} TURNS", turnsLeft);
            }

            yield return new WaitForSeconds(delayUntilSensoRespawnShown);
            // The reward cells are hidden just before the senso panel appears, so the two never
            // show together.
            fundsTurnRewardCell.gameObject.SetActive(false);
            laserTurnRewardCell.gameObject.SetActive(false);

            sensoPresentable.PresentView(true);

            yield return new WaitForSeconds(delayUntilSensoRespawnShown);
            sensoPresentable.HideView(true);
        }


    }
}
