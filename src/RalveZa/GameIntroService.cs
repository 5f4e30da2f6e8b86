/*
 * Drives the game intro screen. Init locates the object tagged GameIntro and its
 * IntroSequenceComponent, and every display call returns early while that component is missing.
 * Loading progress is the base value the component holds for a GameIntroState plus an extra
 * fraction, and it is played as a normalized time on the loading bar animation. The latest
 * progress and message are kept in the public properties and logged.
 */
using System;
using UnityEngine;

namespace RalveZa
{
  public class GameIntroService : IGameIntroService
  {
    private IntroSequenceComponent introComponent;
    private GameObject introScreenGameObject;

    public float currentProgress { get; private set; }
    public float currentAditionalProgress { get; private set; }
    public string currentMessage { get; private set; }

    public void Init()
    {
      SetupIntro();
    }

    public void Cleanup()
    {
      // After Cleanup every display call returns early until Init finds the intro again.
      introComponent = null;
      introScreenGameObject = null;
    }

    public void ShowMainLogo()
    {
      if (introComponent == null)
        return;

      introComponent.turboLogoPresentable.PresentView();
    }

    public void HideMainLogo()
    {
      if (introComponent == null)
        return;

      introComponent.turboLogoPresentable.HideView();
    }

    public void ShowSupplementaryLogo()
    {
      if (introComponent == null)
        return;
    }

    public void HideSupplementaryLogo()
    {
      if (introComponent == null)
        return;
    }

    public void SetIntroLoadingProgress(GameIntroState state, float additionalProgress = 0f, bool allowBackwardProgress = true)
    {
      if (introComponent == null)
        return;

      introComponent.loadingIndicatorContainer.gameObject.SetActive(true);
      currentAditionalProgress = additionalProgress;
      // Example: a state base of 0.4 with additionalProgress 0.1 gives 0.5, which is used both as
      // the stored progress and as the animation's normalized start time.
      float progress = ProgressForState(state) + additionalProgress;

      // With allowBackwardProgress false, the bar only moves when its current normalized time is
      // below the new value; currentProgress is updated either way.
      if (introComponent.loadingBarAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < progress || allowBackwardProgress)
      {
        introComponent.loadingBarAnimator.StopPlayback();
        introComponent.loadingBarAnimator.Play("loading_bar_fill", 0, progress);
      }

      currentProgress = progress;
      Logger.Log("Progress: " + progress + "   (" +
        (!String.IsNullOrEmpty(currentMessage)
        ? currentMessage
        : "<empty>") + ")", GameLoggerLevel.LOADING);
    }

    public void SetLoadingMessage(string msg)
    {
      if (introComponent == null)
        return;

      currentMessage = msg;
      introComponent.loadingLabel.SetLabel(msg);
    }

    public float ProgressForState(GameIntroState state)
    {
      // Returns 0 when there is no intro component, and for any state not listed below.
      if (introComponent == null)
        return 0f;

      switch (state)
      {
        case GameIntroState.Initiating:
          return introComponent.initiatingStateProgress;

        case GameIntroState.LoadingGameData:
          return introComponent.initiatingStateProgress;

        case GameIntroState.DownloadingBundles:
          return introComponent.downloadingBundlesStateProgress;

        case GameIntroState.Authenticating:
          return introComponent.authenticatingStateProgress;

        case GameIntroState.LoadingUserData:
          return introComponent.loadingUserDataStateProgress;

        case GameIntroState.LoadingInitialScreen:
          return introComponent.loadingInitialScreenStateProgress;

        default:
          return 0f;
      }
    }

    private void SetupIntro()
    {
      // Repeated Init calls do nothing once both references are found; if either is missing, the
      // lookup runs again.
      if (introScreenGameObject != null && introComponent != null)
        return;

      introScreenGameObject = GameObject.FindGameObjectWithTag("GameIntro");

      if (introScreenGameObject == null)
      {
        Logger.Warn("GameIntro game object doesn't exist or doesn have a tag setup");
        return;
      }

      introComponent = introScreenGameObject.GetComponent<IntroSequenceComponent>();

      if (introComponent == null)
      {
        Logger.Warn("IntroSequenceComponent doesn't exist on a GameIntro object");
        return;
      }
    }
  }
}
