/*
 * Presents the end-turn brick: it holds the confirm and damage flags that BrickAsEndTurnMediator
 * reads and drives, plays the brick's sounds, and switches its visibility and lock animation.
 * SetToConfirm sets isConfirming and schedules StopConfirming after confirmPopupLifetime seconds.
 * StopConfirming, whether called by that timeout, by a tile selection or by EndTurn, cancels the
 * schedule and returns the brick to its damage or end-turn display.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa 
{
    public class BrickAsEndTurnView : View
    {
        public BasePresentableView buttonPresentable;

        /// <summary>
        /// Seconds a confirm prompt stays armed before it times out; the default is 5.
        /// </summary>
        public float confirmPopupLifetime = 5f;
        public string endTurnString = "HUD_END_TURN";
        public string confirmPopupTitleLocalizedString = "HUD_END_TURN_CONFIRM";
        public string confirmPopupMessageLocalizedString = "HUD_END_TURN_ACTIONS_AVAILABLE";
        public string damageMessageLocalizedString = "DAMAGE";

        public LocalizedLabel titleLabel;
        public LocalizedLabel messageLabel;
        public GameObject highlightGo;
        public BasicButtonView endTurnButton;
        public BrickMatchTimerView matchTimerView;

        public Animator stateAnimator;

        [AudioKeyHashProperty] public int brickConfirmEndTurn;
        [AudioKeyHashProperty] public int brickEndTurn;
        public UISoundPlayer soundPlayer;

        private bool isShowingDamage = false;
        /// <summary>
        /// Read by the mediator: it is true between SetToConfirm and the next StopConfirming, and a
        /// tap during that window ends the turn.
        /// </summary>
        public bool isConfirming = false;

        private int damageShown = 0;

        /// <summary>
        /// Handle of the pending confirm timeout, kept so StopConfirming can cancel it; it is null
        /// when no timeout is pending.
        /// </summary>
        private Coroutine scheduleConfirmationStopCoroutine;

        protected override void Awake()
        {
            base.Awake();
            
            // When no sound player is assigned, it takes the UISoundPlayer on this GameObject,
            // adding one if it is missing.
            if (soundPlayer == null)
            {
                soundPlayer = GameObjectUtil.GetAndAddIfMissingComponent<UISoundPlayer>(gameObject);
            }
        }

        public void PlayConfirmEndSound()
        {
            soundPlayer.PlaySound(brickConfirmEndTurn);
        }

        public void PlayEndSound()
        {
            soundPlayer.PlaySound(brickEndTurn);
        }

        public void SetLockedState(bool locked)
        {
            // The animator needs "lock" and "unlock" trigger parameters.
            stateAnimator.SetTrigger(locked ? "lock" : "unlock");
        }

        public void SetToEndTurn()
        {
        }



        public void SetToConfirm()
        {
            SetText(confirmPopupTitleLocalizedString, confirmPopupMessageLocalizedString);
            isConfirming = true;

            PlayConfirmEndSound();

            scheduleConfirmationStopCoroutine = StartCoroutine(ScheduleConfirmationStop());
        }

        private IEnumerator ScheduleConfirmationStop()
        {
            yield return new WaitForSeconds(confirmPopupLifetime);
            StopConfirming();
        }

        public void StopConfirming()
        {
            if (scheduleConfirmationStopCoroutine != null)
            {
                StopCoroutine(scheduleConfirmationStopCoroutine);
                scheduleConfirmationStopCoroutine = null;
            }

            // The confirm state is left only once, so later calls do nothing beyond clearing the
            // schedule.
            if (isConfirming)
            {
                isConfirming = false;
                if (isShowingDamage)
                {
                    ShowDamage();
                }
                else
                {
                    SetToEndTurn();
                }
            }
        }

        public void SetToDamage(int damage)
        {
            damageShown = damage;
            ShowDamage();
        }

        public void ShowDamage()
        {
            isShowingDamage = true;
        }

        /// <summary>
        /// The damage flag is cleared before StopConfirming, so the brick returns to the end-turn
        /// display rather than the damage one.
        /// </summary>
        public void EndTurn()
        {
            isShowingDamage = false;
            StopConfirming();
        }

        public void SetEndTurnHighlightActive(bool active)
        {
            highlightGo.SetActive(active);
        }

        public void SetText(string title, string message)
        {
            titleLabel.SetLabel(title);
            messageLabel.SetLabel(message);
        }

        /// <summary>
        /// With a button presentable assigned, both it and the end-turn button's presentable are
        /// toggled. Otherwise every child returned by transform.GetChildren is activated or
        /// deactivated.
        /// </summary>
        public void SetVisible(bool visible)
        {
            if (buttonPresentable != null)
            {
                buttonPresentable.SetVisible(visible);
                endTurnButton.presentableView.SetVisible(visible);
            }
            else
            {
                foreach (Transform child in transform.GetChildren())
                {
                    child.gameObject.SetActive(visible);
                }
            }
        }
    }
}
