/*
 * Scene side of the leaderboard window: holds the panels, grids, timers, tabs and buttons the
 * mediator drives, and switches which panel is visible. Display fills the ranked or casual grid
 * through the data source over several frames, then places a separator above the player's row when
 * it lies outside the top entries. The refresh indicator and scrolling are tied together, so
 * scrolling is blocked while the indicator shows.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    public class LeaderboardView : View {
        public GameObject leaderBoardRoot;
        public GameObject loginCalendarRoot;
        public GameObject leaderboardHeader;
        public GameObject strikesHeader;
        public LeaderboardScoreCellView strikesLocalPlayerScore;
        public GameObject strikesNoLocalPlayerScoreGo;
        public GameObject tabsGo;


        public LocalizedLabel errorLabel;
        public UIGrid gridView;
        public UIScrollView scrollView;
        public GameObject refreshIndicator;
        public UIGrid gridViewStrikes;
        public UIScrollView scrollViewStrikes;

        public InputDetectable firstLeaderboardInputDetectable;
        public InputDetectable secondLeaderboardInputDetectable;
        public InputDetectable loginCalendarInputDetectable;

        public GameObject leftTabHighlight;
        public GameObject rightTabHighlight;
        public GameObject loginCalendarTabHighlight;
        
        /// <summary>
        /// Maps tab index to leaderboard type: 0 casual, 1 ranked, 2 season by default; the
        /// mediator reads it by index.
        /// </summary>
        public List<string> leaderboardTypesTabSorting = new List<string> {LeaderboardService.LEADERBOARD_TYPE_CASUAL, LeaderboardService.LEADERBOARD_TYPE_RANKED, LeaderboardService.LEADERBOARD_TYPE_SEASON};

        public LeaderboardListViewDataSource dataSource;
        
        public GameObject leaderboardPanel;
        public GameObject calculatingPrizePanel;
        public GameObject claimPrizePanel;
        public GameObject infoPanel;

        public TimerView leaderboardTimer;
        public TimerView strikesTimer;

        public InputDetectable infoInputDetectable;
        public InputDetectable dismissInfoInputDetectable;
        public DeepLinkButtonView deepLinkButtonView;

        public LocalizedLabel prizeInfoLabel;
        public LocalizedLabel prizeRankLabel;

        public GameObject currencyPrefab;
        public GameObject gachaPrefab;
        public InputDetectable claimPrizeInputDetectable;

        public UITexture infoPanelImage;
        public UITexture[] leaderboardImages;

        public Transform separatorItem;

        public LoginCalendarView loginCalendar;

        public bool isTournamentWindow = false;

        /// <summary>
        /// Destroys the rows of both grids and clears the data source's view, so both tabs start
        /// empty.
        /// </summary>
        public void RemoveAllScores() {
            GameObjectUtil.DestroyAllChildren(gridView.transform);
            GameObjectUtil.DestroyAllChildren(gridViewStrikes.transform);
            dataSource.GetView().Clear();
        }

        private void SetLabelIfAvailable(LocalizedLabel label, string value) {
            if (!string.IsNullOrEmpty(value) && label != null) {
                label.SetLabel(value);
            }
        }

        public void ActivateGlobalLeaderboard() {
            scrollView.ResetPosition();
            scrollViewStrikes.ResetPosition();
        }

        /// <summary>
        /// Runs as a coroutine on this view, so it stops if the view's game object is deactivated
        /// before it finishes.
        /// </summary>
        public void Display(LeaderboardModel model) {
            StartCoroutine(DisplayCoroutine(model));
        }

        /// <summary>
        /// Waits a frame after hiding the refresh indicator, builds the grid that matches the type
        /// (ranked before casual, both by substring), then waits again so the grid has its final
        /// layout before the separator is placed.
        /// </summary>
        private IEnumerator DisplayCoroutine(LeaderboardModel model) {
            SetRefreshState(false);
            yield return null;

            if (model.leaderboardVO.type.Contains(LeaderboardService.LEADERBOARD_TYPE_RANKED)) {
                gridView.gameObject.SetActive(true);
                gridViewStrikes.gameObject.SetActive(false);
                dataSource.ConfigureList(gridView.gameObject);
                gridView.Reposition();
            } else if (model.leaderboardVO.type.Contains(LeaderboardService.LEADERBOARD_TYPE_CASUAL)) {
                gridView.gameObject.SetActive(false);
                gridViewStrikes.gameObject.SetActive(true);
                dataSource.ConfigureListWithStrikePrizes(gridViewStrikes.gameObject, model);
                gridViewStrikes.Reposition();
            }
            yield return null;

            //put separator line
            if (model.containsUserInTopEntries || model.userIndex == -1) {
                separatorItem.gameObject.SetActive(false);
            } else {
                separatorItem.gameObject.SetActive(true);
                // The separator sits at the top edge of the row at separatorIndex. For example,
                // with the grid at y 0, cells 100 high and index 5: 0 - 500 + 50 = -450.
                float separatorY = gridView.transform.localPosition.y - (gridView.cellHeight * model.separatorIndex) + (gridView.cellHeight / 2f);
                separatorItem.localPosition = new Vector3(10f, separatorY, 1300);
            }
            int indexToFocusOn = model.userIndex;
            if (model.userIndex == -1) {
                indexToFocusOn = 1;
            }

            List<Transform> children = gridView.GetChildList();
            // Turns on each row's image loading one row per frame, so the downloads do not all
            // start in the same frame; it stops if the view is disabled or the ranked grid is
            // hidden.
            foreach (Transform child in children) {
                if (!enabled || !gridView.gameObject.activeSelf || child == null) {
                    break;
                }

                LeaderboardScoreCellView cell = child.GetComponent<LeaderboardScoreCellView>();
                if (cell.imageLoading != null && !cell.imageLoading.enabled) {
                    cell.imageLoading.enabled = true;
                    yield return null;
                }
            }
        }

        /// <summary>
        /// While refreshing, the indicator shows and both scroll views stop scrolling.
        /// </summary>
        public void SetRefreshState(bool refreshState) {
            refreshIndicator.SetActive(refreshState);
            scrollView.enabled = !refreshState;
            scrollViewStrikes.enabled = !refreshState;
        }

        public void ShowLeaderboard() {
            leaderboardPanel.SetActive(true);
            loginCalendarRoot.SetActive(false);
            infoPanel.SetActive(false);
            calculatingPrizePanel.SetActive(false);
            claimPrizePanel.SetActive(false);
        }

        public void ShowInfoPanel() {
            leaderboardPanel.SetActive(false);
            infoPanel.SetActive(true);
            calculatingPrizePanel.SetActive(false);
            claimPrizePanel.SetActive(false);
        }

        public void ShowCalculatingPanel() {
            leaderboardPanel.SetActive(false);
            loginCalendarRoot.SetActive(false);
            infoPanel.SetActive(false);
            calculatingPrizePanel.SetActive(true);
            claimPrizePanel.SetActive(false);
        }

        public void ShowCalendarPanel() {
            leaderboardPanel.SetActive(false);
            loginCalendarRoot.SetActive(true);
            infoPanel.SetActive(false);
            calculatingPrizePanel.SetActive(false);
            claimPrizePanel.SetActive(false);
        }

        /// <summary>
        /// The rank goes into the localized claim text; the info string is shown as given.
        /// </summary>
        public void ShowClaimPanel(int rank, string info) {
            leaderboardPanel.SetActive(false);
            infoPanel.SetActive(false);
            calculatingPrizePanel.SetActive(false);
            claimPrizePanel.SetActive(true);
            //enable it just in case it was disabled before
            claimPrizeInputDetectable.GetComponent<BasicButtonView>().SetButtonEnabled(true);

            prizeRankLabel.SetLabel("LEADERBOARD_CLAIM_INFO", rank);
            prizeInfoLabel.SetLabel(info);
        }

        /// <summary>
        /// Either way the calculating panel is hidden; showing the error also turns off the refresh
        /// indicator, so the window does not stay in a loading state.
        /// </summary>
        public void ShowErrorState(bool active) {
            errorLabel.gameObject.SetActive(active);
            calculatingPrizePanel.SetActive(false);
            if (active) {
                SetRefreshState(false);
            }
        }

        /// <summary>
        /// Resets the tournament flag on disable, so the next opening shows the tabbed board unless
        /// the flag is set again.
        /// </summary>
        void OnDisable() {
            isTournamentWindow = false;
        }
    }
}
