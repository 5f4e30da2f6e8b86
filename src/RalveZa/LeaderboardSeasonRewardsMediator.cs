/*
 * Shows the season reward tier for the player's current cred. On configuration it reads the season
 * leaderboard from the login calendar service and picks a reward tier from its starpower
 * thresholds. It then shows the tier's starpower and reward, greyed out when the player has not
 * qualified, and fetches the product entry so the info button can open a dialog about the prize.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa {
    public class LeaderboardSeasonRewardsMediator : ListenerMediator {
        [Inject]
        public LeaderboardSeasonRewardsView view { get; set; }
        [Inject]
        public IProductCatalogDataProvider productCatalog { get; set; }
        [Inject]
        public ShowConfirmDialogSignal showConfirmDialogSignal { get; set; }
        [Inject]
        public ILoginCalendarService loginCalendarService { get; set; }
        [Inject]
        public IProductService productService { get; set; }
        [Inject]
        public IUserModel userModel { get; set; }

        /// <summary>
        /// Set to true once the player's cred beats any threshold; it decides the tier label, the
        /// greyed rewards and the dialog text.
        /// </summary>
        public bool playerGetsPrize;
        /// <summary>
        /// Filled from the product response; the info button does nothing while it is empty.
        /// </summary>
        public string currentPrizeProductId = string.Empty;

        protected override void RegisterListeners() {
            base.RegisterListeners();
            RegisterListener(view.seasonRewardInfoButton.onClickedSignal, OnSeasonRewardInfoClicked);
        }

        protected override void OnConfigReady() {
            base.OnConfigReady();
            Init();
        }

        private void Init() {
            LeaderboardVO vo = loginCalendarService.GetLeaderboardVO();
            SetScoreData(vo, userModel.cred);
        }

        /// <summary>
        /// A null leaderboard hides the contents. Otherwise thresholds are read in list order: each
        /// one strictly below cred replaces the pick and grants the prize, and the first threshold
        /// becomes the fallback when none has been picked yet. With thresholds 100, 500 and 1000
        /// and cred 600 the pick is 500 with a prize; with cred 50 it is 100 with no prize. A cred
        /// equal to a threshold does not reach it.
        /// </summary>
        public void SetScoreData(LeaderboardVO lbVo, long cred) {
            if (lbVo == null) {
                view.contents.SetActive(false);
            } else {
                long starPower = 0;
                string product_id = string.Empty;

                foreach (var rid in lbVo.reward_ids) {
                    // Each reward entry must hold a numeric starpower value and a reward id; a
                    // missing key or a non-number throws.
                    long sp = long.Parse(rid["starpower"]);
                    if (cred > sp) {
                        starPower = sp;
                        product_id = rid["reward"];
                        playerGetsPrize = true;
                    } else if (starPower == 0) {
                        starPower = sp;
                        product_id = rid["reward"];
                    }
                }
                view.starPower.SetLabel(starPower.ToString());
                view.rewardTierLabel.SetLabel(playerGetsPrize ? "LEADERBOARD_CALENDAR_REWARD_TIER" : "LEADERBOARD_TIER_NO_REWARD");

                view.seasonReward.ClearCurrentRewards();
                view.contents.SetActive(true);

                if (lbVo.reward_ids.Count > 0) {
                    // The reward is added a frame later, after ClearCurrentRewards has run and the
                    // contents were activated.
                    StartCoroutine(AddProductAfterAFrame(product_id, playerGetsPrize));
                } else {
                    Logger.Warn("No rewards found for leaderboard!");
                    view.contents.SetActive(false);
                }

                productService.RequestProductEntry(product_id, null, OnProductReceived);
            }
        }

        private IEnumerator AddProductAfterAFrame(string id, bool playerGetsPrize) {
            yield return null;
            view.seasonReward.AddProductEntry(id);
            view.seasonReward.SetRewardsToGreyScale(!playerGetsPrize);
        }

        /// <summary>
        /// Failed or empty responses are ignored; otherwise the id of the first record of the last
        /// returned entry is kept.
        /// </summary>
        private void OnProductReceived(GetProductEntryResponseVO productResponse, bool success) {
            if (!success || productResponse == null || productResponse.items == null) {
                return;
            }
            foreach (var productEntry in productResponse.items) {
                currentPrizeProductId = productEntry.product_records[0].id;
            }
        }

        /// <summary>
        /// Opens a confirm dialog for the prize, looked up in the product catalog by the stored
        /// record id. Players below the threshold see the not-enough-starpower text instead of the
        /// prize description.
        /// </summary>
        private void OnSeasonRewardInfoClicked(BasicButtonView button) {
            if (!string.IsNullOrEmpty(currentPrizeProductId)) {
                ProductVO prizeProduct = productCatalog[currentPrizeProductId];

                ConfirmDialogData cdd = new ConfirmDialogData();
                cdd.title = prizeProduct.name;
                cdd.subTitle = " ";
                if (!playerGetsPrize) {
                    cdd.description = "LEADERBOARD_NOT_ENOUGH_STARPOWER";
                } else {
                    cdd.description = prizeProduct.description;
                }
                cdd.imageId = prizeProduct.image_url;
                cdd.gachaId = prizeProduct.id;
                showConfirmDialogSignal.Dispatch(cdd);
            }
        }
    }
}
