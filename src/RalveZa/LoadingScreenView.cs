/*
 * Drives the matchmaking loading screen: status text, loading and tap indicators, cancel button,
 * map name, an optional mission loading prefab and a cycling tips panel. SetData stores the match
 * type and shows the mission. It then starts a coroutine that shows tips and status, waits for the
 * screen to finish presenting and re-applies the mission. Init, called by the mediator, resets the
 * widgets and plays the queue sound. Hide clears mission state and hides the screen only after the
 * tips container's hide callback runs. The mission field is shared by Show, ShowTips and
 * SetupLoadingScreen.
 */
using System;
using System.Collections;
using strange.extensions.mediation.impl;
using RalveZa;
using UnityEngine;

namespace RalveZa
{
    public class LoadingScreenView : View, IBackButtonEnabledView
    {
        public GameObject loadingIndicator;
        public LocalizedLabel loadingStatusLabel;
        public UITexture backgroundMapTexture;
        public GameObject tapIndicatorGo;
        public BasePresentableView presentableView;
        public TriggerIDComponent brickOffScreenMarker;
        public TriggerIDComponent brickCenterScreenMarker;
        public BasicButtonView cancelButton;
        public GameObject cancelProgressIndicatorGo;
        public GameObject loadMessagePrefabMarker;
        public GameObject loadMessagePrefab;
        public GameObject tipsContainer;
        public LocalizedLabel tipsLabel;
        public float tipsCycleDuration = 10f;

        public GameObject mapNameGo;
        public LocalizedLabel mapNameLabel;

        [Inject]
        public IMapTextureLibraryService mapTextureLibrary { get; set; }

        [Inject]
        public ITipsService tipsService { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }

        [Inject]
        public IUIPrefabService prefabService { get; set; }

        [Inject]
        public IMapDataProvider mapData { get; set; }

        [Inject]
        public ViewBackButtonActivationSignal viewBackButtonActivationSignal { get; set; }

        public MissionVO mission;
        public string matchType;
        [AudioKeyProperty]
        public string matchQueueAudioKey;
        /// <summary>
        /// Filled on the first Init, so the audio lookup runs once and later Inits replay the same
        /// info.
        /// </summary>
        private AudioInfoVO audioInfo;
        /// <summary>
        /// Holds the running tips enumerator; null means no cycle is running, which
        /// SetupLoadingScreen checks so it does not start a second one.
        /// </summary>
        private IEnumerator tipsCoroutine;
        /// <summary>
        /// Set by StopTips and cleared by Init; while set, SetupLoadingScreen keeps the tips
        /// container hidden.
        /// </summary>
        private bool tipsBlocked;

        public void Init()
        {
            tipsBlocked = false;
            audioService.PlayFX(audioInfo ?? (audioInfo = audioService.GetAudioInfo(matchQueueAudioKey)));
            SetCancelButton(false, false);
            ShowLoadingIndicator();
            HideStatusText();
            SetMapName(string.Empty);
            // Passes the current field, so a non-null mission hits the same-reference early return
            // in Show; only a null mission does any work here, clearing the prefab marker.
            Show(mission);
        }

        public void DispatchBackButtonSignal()
        {
            if (viewBackButtonActivationSignal != null)
            {
                viewBackButtonActivationSignal.Dispatch();
            }
        }

        public void Show(MissionVO mission)
        {
            if (mission == null)
            {
                // With no mission, any loading prefab left from an earlier mission is destroyed
                // and its marker hidden.
                GameObjectUtil.DestroyAllChildren(loadMessagePrefabMarker);
                loadMessagePrefabMarker.gameObject.SetActive(false);
                this.mission = null;
                return;
            }

            // Reference equality: calling Show again with the same mission object skips reloading
            // the map name and prefab.
            if (this.mission == mission)
            {
                return;
            }

            this.mission = mission;

            if (!string.IsNullOrEmpty(mission.map_id) && mapTextureLibrary != null)
            {
                loadMessagePrefabMarker.gameObject.SetActive(true);
                MapTextureItemVO item = mapTextureLibrary.GetMapTextureItem(mission.map_id);
                MapVO map = mapData[mission.map_id];
                // A non-empty map name also hides the loading indicator and status text; see
                // SetMapName.
                SetMapName(map.name);
            }
            // Children are cleared after the map branch, so a mission without a loading_prefab
            // leaves the marker empty.
            GameObjectUtil.DestroyAllChildren(loadMessagePrefabMarker);
            if (mission.loading_prefab != null)
            {
                prefabService.LoadUIPrefabIntoMarkerWithGameObject(mission.loading_prefab, loadMessagePrefabMarker, false);
            }
        }

        private void SetMapName(string mapName)
        {
            if (string.IsNullOrEmpty(mapName))
            {
                SetMapNameVisible(false);
            }
            else
            {
                mapNameLabel.SetLabel(mapName);
                SetMapNameVisible(true);
                HideLoadingIndicator();
                HideStatusText();
            }
        }

        private void SetMapNameVisible(bool visible)
        {
            var mapBasePresenableView = mapNameGo.GetComponent<BasePresentableView>();
            if (mapBasePresenableView != null)
            {
                // A request made while the presentable view is mid-animation is dropped, not
                // queued.
                if (mapBasePresenableView.state == PresentState.Hiding ||
                    mapBasePresenableView.state == PresentState.Presenting)
                {
                    return;
                }

                mapBasePresenableView.SetVisible(visible, true);
            }
            else
            {
                mapNameGo.SetActive(visible);
            }
        }

        private IEnumerator ShowTips()
        {
            if (!isActiveAndEnabled)
            {
                yield break;
            }

            if (mission != null)
            {
                tipsService.SetMissionId(mission.id);
            }
            else
            {
                tipsService.SetMissionId(string.Empty);
            }

            TipVO tip = tipsService.generalTip;
            if (tipsLabel != null)
            {
                tipsLabel.SetLabel(tip.body);
            }
            // Each cycle shows one tip for tipsCycleDuration seconds (10 by default), then starts
            // a fresh copy of this coroutine.
            yield return new WaitForSeconds(tipsCycleDuration);
            
            if (!isActiveAndEnabled)
            {
                yield break;
            }

            // The new enumerator replaces tipsCoroutine, so StopTips stops the cycle that is
            // currently running rather than the one that just finished.
            tipsCoroutine = ShowTips();
            StartCoroutine(tipsCoroutine);
        }

        /// <summary>
        /// Sets whether the tips container and tips is being displayed.
        /// </summary>
        /// <param name="visible"></param>
        /// <param name="onComplete"></param>
        private void SetTipsContainerVisible(bool visible, BasePresentableView.PresentableOnCompleteCallback onComplete = null)
        {
            BasePresentableView basePresentableView = tipsContainer.GetComponent<BasePresentableView>();
            if (basePresentableView != null)
            {
                if (basePresentableView.state == PresentState.Hiding ||
                    basePresentableView.state == PresentState.Presenting)
                {
                    // Mid-animation, the request is skipped and onComplete reports false; with no
                    // presentable view, the object is toggled at once and onComplete reports true.
                    if (onComplete != null)
                    {
                        onComplete(false);
                    }
                    return;
                }

                basePresentableView.SetVisible(visible, true, onComplete);
            }
            else
            {
                tipsContainer.gameObject.SetActive(visible);
                if (onComplete != null)
                {
                    onComplete(true);
                }
            }
        }

        /// <summary>
        /// Stops the cycling of tips and removes them from the screen.
        /// Afterwards sets tipsBlocked to true which will prevent tips from being rendered.
        /// </summary>
        private void StopTips()
        {
            if (tipsCoroutine != null)
            {
                StopCoroutine(tipsCoroutine);
            }

            SetTipsContainerVisible(false, null);
            tipsBlocked = true;
        }

        private IEnumerator SetupLoadingScreen(bool skipMessage = false)
        {
            // This is always true, so the container's visibility depends only on tipsBlocked.
            bool showTips = true;
            SetTipsContainerVisible(showTips && !tipsBlocked);
            if (showTips && tipsCoroutine == null)
            {
                tipsCoroutine = ShowTips();
                StartCoroutine(tipsCoroutine);
            }
            // With skipMessage, the current status text is left alone; otherwise the key depends
            // on whether a mission is set.
            if (!skipMessage)
            {
                if (mission == null)
                {
                    ShowStatusText("QUICK_MATCH_INITIALIZING");
                }
                else
                {
                    ShowStatusText("MISSION_MATCH_INITIALIZING");
                }
            }

            // Waits at least one frame, then keeps waiting until the screen's presentable view
            // reports Presented before re-applying the mission.
            yield return null;
            while (presentableView.state != PresentState.Presented)
            {
                yield return null;
            }

            // After SetData, mission already holds the same reference, so this call returns early
            // unless mission is null; in that case it clears the prefab marker again.
            Show(mission);
        }

        public void ShowLoadingIndicator()
        {
            if (loadingIndicator != null)
            {
                loadingIndicator.SetActive(true);
            }
        }

        public void HideLoadingIndicator()
        {
            if (loadingIndicator != null)
            {
                loadingIndicator.SetActive(false);
            }
        }

        public void ShowStatusText(string text)
        {
            loadingStatusLabel.gameObject.SetActive(true);
            loadingStatusLabel.SetLabel(text);
        }

        public void HideStatusText()
        {
            loadingStatusLabel.gameObject.SetActive(false);
        }

        public void SetTapIndicatorVisible(bool visible)
        {
            tapIndicatorGo.SetActive(visible);
        }

        public void SetCancelButton(bool visible, bool showCancelIndicator)
        {
            // Showing the button animates but hiding is instant; the progress indicator is set
            // independently of the button.
            bool shouldAnimate = visible;
            cancelButton.presentableView.SetVisible(visible, shouldAnimate);
            cancelProgressIndicatorGo.SetActive(showCancelIndicator);
        }

        public void Hide()
        {
            mission = null;
            matchType = String.Empty;
            // Clearing the reference lets the next SetupLoadingScreen start a new tips cycle.
            tipsCoroutine = null;
            SetMapNameVisible(false);
            HideStatusText();
            // The callback ignores its flag, so the screen hides even when the tips container was
            // mid-animation and reported false.
            SetTipsContainerVisible(false, (animWasCompleted) =>
            {
                presentableView.HideView();
            });
        }

        public void SetData(MissionVO mission, string matchType, bool skipMessage = false)
        {
            this.matchType = matchType;
            // Show runs before the coroutine, so the mission field is already set when
            // SetupLoadingScreen picks the status key.
            Show(mission);
            StartCoroutine(SetupLoadingScreen(skipMessage));
        }

    }
}
