namespace RalveZa {
  using System.Collections;
  using UnityEngine;
  using System.Collections.Generic;
  using System;

  /// <summary>
  /// Presentable with a texture blur and a fade
  /// Blur texture can be positioned to match a ui widget (in a perspective scene for example)
  /// </summary>
  public class BlurPresentableView : FadePresentableView {
    [Inject]
    public IScreenBlurService screenBlurService { get; set; }
    [Inject]
    public INavigationService navigationService { get; set; }

    public UITexture blurTexture;
    public bool blurBgIsSorted = false;
    [Tooltip("Use a pre-rendered background texture from resources as the blur. Texture based on UI stack")]
    public bool useGarageBlurTextureAsBackground = true; // if set, we bypass custom blur and use a resource based on the UI stack

    [Header("Custom Screen Blur Only")]
    public List<Camera> blurSourceCameras; //if set, use these cameras as the blur source. If empty, use a camera stack based on the generic blur service

    /// <summary>
    /// Used if we have to blur a custom set of game objects (such as from the campaign map)
    /// Otherwise we just reference the generic screen blur service
    /// </summary>
    private IScreenBlurLayer customBlurLayer;
    private bool wasCameraReenabled = false;
    protected bool garageWasVisible;

    //holds a reference to the match scene camera to disable it while we are in the interface
    private Camera matchSceneCamera = null;

    public Color destColor = new Color(0.8156863f, 0.8627451f, 0.9019608f, 1f); // el color de la textura de blur que tenemos ahora


    protected override void Awake() {
      base.Awake();
      blurTexture.color = new Color(1,1,1,0);
    }

    /// <summary>
    /// Runs the base fade tween step by step inside this routine, so BeforePresent always precedes
    /// it and AfterPresent only runs once the fade has finished.
    /// </summary>
    protected override IEnumerator PresentAnimated() {
      BeforePresent();
      IEnumerator baseRoutine = base.PresentAnimated();
      while(baseRoutine.MoveNext()) {
        yield return null;
      }
      AfterPresent();
    }

    protected override void PresentWithoutAnimation() {
      BeforePresent();
      blurTexture.alpha = 1;
      AfterPresent();
    }

    public override void BeforePresent() {
      // Guards against running twice, because both the animated and the direct present paths call
      // this.
      if(beforePresentCompleted) {
        return;
      }
      base.BeforePresent();

      // Reset on every present, so GetPresentTween starts the blur texture from alpha 0 unless a
      // subclass sets this after the call.
      garageWasVisible = false;
      UIViewControllerMetaData dialogViewMetaData = UIPrefabDataBase.ViewByViewId(ViewId.MAINVIEW);
      // Without the main view there is nothing to anchor to, so the blur keeps its previous
      // texture and anchors.
      if(dialogViewMetaData==null || dialogViewMetaData.view==null) {
        return;
      }

      blurTexture.SetAnchor(dialogViewMetaData.view.gameObject,0,0,0,0); //<- por defecto blur fullscreen
      // The chosen pre-rendered background follows the stack: campaign map wins over unit
      // inventory, and anything else gets the default garage image.
      if(useGarageBlurTextureAsBackground) {
        if(navigationService != null) {
          if(navigationService.IsViewOnStack(ViewId.CAMPAIGN_WORLD_MAP)) {
            blurTexture.mainTexture = Resources.Load<Texture2D>("UI/bg_blur_campaign_map");
          } else if(navigationService.IsViewOnStack(ViewId.UNIT_INVENTORY)) {
            blurTexture.mainTexture = Resources.Load<Texture2D>("UI/bg_blur_unit_garage");
          } else {
            blurTexture.mainTexture = Resources.Load<Texture2D>("UI/bg_blur_senso_garage");
          }
        } else {
          Logger.Error("Blur Presentable has no navigation injection!");
        }
        // Detaches the anchor set above so the fixed height and 16:9 aspect below size the texture
        // instead.
        blurTexture.SetAnchor((GameObject)null,0,0,0,0);
        blurTexture.aspectRatio = 1.77777f;
        blurTexture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
        blurTexture.height = 1542;
      } else {
        // Custom blur starts fully transparent; the present tween brings it up to destColor.
        blurTexture.color = Color.clear;
        // An empty camera list means blurring whatever is currently visible; otherwise only the
        // listed cameras are blurred.
        if(blurSourceCameras.Count == 0)
          customBlurLayer = screenBlurService.BlurCurrentlyVisible();
        else
          customBlurLayer = screenBlurService.BlurFromCameras(blurSourceCameras.ToArray());
        blurTexture.mainTexture = customBlurLayer.resultTexture;
      }
      blurTexture.ParentHasChanged();

    }

    

    public override void AfterPresent() {
      base.AfterPresent();
      // Runs as a coroutine because disabling the match camera waits a short delay first.
      StartCoroutine(DisableMatchMainCameraIfPossible());
      if(blurBgIsSorted) {
        blurTexture.ParentHasChanged();
      }
    }

    protected override GoTween GetPresentTween() {
      if(useGarageBlurTextureAsBackground) {
        blurTexture.color = Color.white;
        // When the garage was not already showing, start at destColor with zero alpha so the tween
        // only fades in and does not shift color.
        if(!garageWasVisible) {
          blurTexture.color = destColor;
          blurTexture.alpha = 0;
        }
      }
      // Tweens to destColor, whose alpha is 1, so this both fades the blur in and tints it.
      return new GoTween(blurTexture, animationDuration, new GoTweenConfig().colorProp( "color", destColor), null) { easeType = GoEaseType.CubicIn };
    }

    protected override IEnumerator HideAnimated() {
      BeforeHide();
      IEnumerator baseRoutine = base.HideAnimated();
      while(baseRoutine.MoveNext()) {
        yield return null;
      }
      AfterHide();
    }

    protected override void HideWithoutAnimation() {
      BeforeHide();
      blurTexture.alpha = 0;
      AfterHide();
    }

    protected override GoTween GetHideTween() {
      return new GoTween(blurTexture, animationDuration, new GoTweenConfig().floatProp("alpha", 0), null) { easeType = GoEaseType.ExpoOut };
    }

    private void BeforeHide() {
      // Re-sorts before the hide tween and re-enables the match camera so the scene is visible
      // behind the fading blur.
      if(blurBgIsSorted) {
        blurTexture.ParentHasChanged();
      }
      EnableMatchMainCameraIfItWasDisabled();
    }

    private void AfterHide() {
      // Drops the texture reference and returns any custom blur layer to the service; the layer is
      // only created on the custom blur path.
      blurTexture.mainTexture = null;
      if(customBlurLayer!=null) {
        screenBlurService.ReleaseLayer(customBlurLayer);
        customBlurLayer = null;
      }
    }

    IEnumerator DisableMatchMainCameraIfPossible() {
      // Cleared here; EnableMatchMainCameraIfItWasDisabled sets it if a hide happens during the
      // wait below, which cancels the disable.
      wasCameraReenabled = false;
      GameObject matchSceneCameraGO = GameObject.FindGameObjectWithTag("MatchCamera");
      if(matchSceneCameraGO==null) {
        yield break;
      }
      matchSceneCamera = matchSceneCameraGO.GetComponent<Camera>();
      //HACK! THIS SETS THE BUNDLED PREFABS LOADED MATERIAL SETTINGS 
      //when entering the game, some old prefabs DLC prefabs are loaded, before new ones are queried
      //so material/shader settings set by the bundle dlc loader are not yet updated
      //the ones on the scene are from the old prefabs and therefore, shader config is wrong
      //this hack is not a true solution, but the dlc map system will be probably changed
      yield return new WaitForSeconds(0.1f);
      if(wasCameraReenabled) { //in case match opened during these 0.1 secs, dont dissappear scene camera
        yield break;
      }
      // Disabling the camera also hides the map lighting, and EnableMatchMainCameraIfItWasDisabled
      // restores both.
      try {
        matchSceneCamera.enabled = false;
        MatchSceneView matchView = (GameScene.MATCH.contextView as MatchSceneRoot).matchSceneView;
        if(matchView.mapPrefabInstance!=null) {
          matchView.mapLighting.gameObject.SetActive(false);
        }
      }catch(Exception) {
        //sometimes the camera is destroyed, due to reloading scenes probably, and this fails, so we catch error here
      }
    }

    void EnableMatchMainCameraIfItWasDisabled() {
      // matchSceneCamera is only set once a match camera was found, so with no match scene this
      // does nothing.
      if(matchSceneCamera != null) {
        matchSceneCamera.enabled = true;
        MatchSceneView matchView = (GameScene.MATCH.contextView as MatchSceneRoot).matchSceneView;
        if(matchView.mapLighting!=null) {
          matchView.mapLighting.gameObject.SetActive(true);
          // Reapplies the map visual settings after turning the lighting back on.
          matchView.mapPrefabVisualSettings.Apply();
        }
        wasCameraReenabled = true;
      }
    }
  }
}
