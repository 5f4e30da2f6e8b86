/*
 * Displays one day of the login calendar: its title, reward icons, redeemed and redeemable
 * indicators, timers and redeem button. The calendar mediator creates each entry and fills its
 * rewards through SetReward. It sets the redeemed state on every entry, and the redeemable state
 * only on the day that is ready to claim.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    public class LoginCalendarEntryView : View
    {
        public LocalizedLabel dayTitleLabel;
        public RewardWindowView dayReward;
        public GameObject redeemedIndicatorGo;
        public GameObject readyToRedeemIndicatorGo;
        public GameObject timeUntilRedeemGo;
        public TimerView dayTimer;
        public TimerView expireTimer;
        public BasicButtonView redeemButton;

        public string associatedAchievementId;
        public ProductRecordVO associatedPrize;

        public void SetReward(List<ProductRecordVO> prizes)
        {
            foreach(ProductRecordVO product in prizes)
            {
                // After the loop, associatedPrize holds the last product; an empty list leaves it
                // unchanged.
                associatedPrize = product;
                dayReward.AddRewardProcuct(product.id, product.quantity);
            }
        }

        public void SetRedeemedState(bool redeemed)
        {
            redeemedIndicatorGo.SetActive(redeemed);
            dayTimer.gameObject.SetActive(false);
            expireTimer.gameObject.SetActive(false);
            // Sets the non-redeemable baseline for every entry; SetRedeemableState afterwards
            // re-enables the button for the claimable day.
            redeemButton.SetButtonEnabled(false);
            readyToRedeemIndicatorGo.SetActive(false);
            dayTitleLabel.gameObject.SetActive(!redeemed);
        }

        public void SetRedeemableState(bool redeemable)
        {
            redeemButton.SetButtonEnabled(redeemable);
            readyToRedeemIndicatorGo.SetActive(redeemable);
            timeUntilRedeemGo.SetActive(!redeemable);
        }

        private IEnumerator SetTimerAfterAFrame(TimerView timerEntry, long timer, OnTimerExpiration onTimerExpiration)
        {
            yield return null;
            timerEntry.gameObject.SetActive(true);
            // Waits one frame before starting the timer, with one second (1000 ms) added to the
            // given time.
            timerEntry.SetTimer(timer + 1000, onTimerExpiration, TimerFrequency.Seconds);
        }
    }
}
