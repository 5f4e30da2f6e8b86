namespace RalveZa {
  using System.Collections;
  using UnityEngine;
  using strange.extensions.mediation.impl;
  using strange.extensions.signal.impl;

  /// <summary>
  /// Base of the views that present and hide themselves, with their transition or at once.
  /// Subclasses give the transition; this class keeps the state, the signals and the callback.
  /// A completed hide deactivates the GameObject, unless neverDisable is set or the caller asks
  /// not to.
  /// </summary>
  public abstract class BasePresentableView : View {

    /// <summary>
    /// animWasCompleted is false when another present or hide cut the transition short.
    /// </summary>
    public delegate void PresentableOnCompleteCallback(bool animWasCompleted);

    /// <summary>
    /// Presents on every enable.
    /// </summary>
    public bool autoPresent = false;
    /// <summary>
    /// Keeps the GameObject active once hidden.
    /// </summary>
    public bool neverDisable = false;
    /// <summary>
    /// Share of a transition after which the next view may start. Example: 0.875 of 0.08 s.
    /// </summary>
    public float animTransitionCompletePercentage = 0.875f;

    public readonly Signal onPresenting = new Signal();
    public readonly Signal onPresented = new Signal();
    public readonly Signal onHiding = new Signal();
    public readonly Signal onHidden = new Signal();
    public readonly Signal<PresentState> onStateChanged = new Signal<PresentState>();
    public readonly Signal onTransitionOutCompleted = new Signal();
    public readonly Signal onTransitionFullyCompleted = new Signal();

    protected bool beforePresentCompleted;

    private PresentState _state = PresentState.Uninitialized;
    private TransitionState _transitionState = TransitionState.Uninitialized;
    private IEnumerator currentRoutine;
    private PresentableOnCompleteCallback currentCallback;
    private bool deactivateAfterHide;
    private UIWidget _widget;

    public PresentState state {
      get { return _state; }
      private set {
        if(_state == value) {
          return;
        }
        _state = value;
        onStateChanged.Dispatch(value);
      }
    }

    /// <summary>
    /// Set by the subclasses while a transition runs; each change dispatches its signal once.
    /// </summary>
    protected TransitionState transitionState {
      get { return _transitionState; }
      set {
        if(_transitionState == value) {
          return;
        }
        _transitionState = value;
        if(value == TransitionState.TransitionOutCompleted) {
          onTransitionOutCompleted.Dispatch();
        } else if(value == TransitionState.TransitionFullyCompleted) {
          onTransitionFullyCompleted.Dispatch();
        }
      }
    }

    /// <summary>
    /// True from the start of a present until a hide starts.
    /// </summary>
    public bool isVisible {
      get { return state == PresentState.Presenting || state == PresentState.Presented; }
    }

    public UIWidget widget {
      get {
        if(_widget == null) {
          _widget = GetComponent<UIWidget>();
        }
        return _widget;
      }
    }

    protected abstract IEnumerator PresentAnimated();
    protected abstract IEnumerator HideAnimated();
    protected abstract void PresentWithoutAnimation();
    protected abstract void HideWithoutAnimation();

    /// <summary>
    /// Called when a present or hide routine is stopped before its end.
    /// </summary>
    protected virtual void OnCurrentRoutineStopped(bool animWasForceCompleted) {
    }

    public virtual void BeforePresent() {
      beforePresentCompleted = true;
    }

    public virtual void AfterPresent() {
      beforePresentCompleted = false;
    }

    protected virtual void OnEnable() {
      if(autoPresent) {
        PresentView();
      }
    }

    /// <summary>
    /// A disabled object stops its coroutines, so a running transition ends at once instead.
    /// </summary>
    protected virtual void OnDisable() {
      if(currentRoutine == null) {
        return;
      }
      currentRoutine = null;
      OnCurrentRoutineStopped(true);
      if(state == PresentState.Presenting) {
        PresentWithoutAnimation();
        EndPresent(true);
      } else if(state == PresentState.Hiding) {
        HideWithoutAnimation();
        EndHide(true);
      }
    }

    protected virtual void Update() {
    }

    /// <summary>
    /// Activates the GameObject and presents it. A view already presented or presenting only gets
    /// the callback, unless instant, which shows it again at once without the transition.
    /// </summary>
    public void PresentView(bool useAnimation = true, PresentableOnCompleteCallback onComplete = null, bool instant = false) {
      if(!instant && state == PresentState.Presented && gameObject.activeSelf) {
        if(onComplete != null) {
          onComplete(true);
        }
        return;
      }
      if(!instant && state == PresentState.Presenting && currentRoutine != null) {
        currentCallback += onComplete;
        return;
      }
      StopCurrentRoutine();
      currentCallback = onComplete;
      if(!gameObject.activeSelf) {
        gameObject.SetActive(true);
      }
      transitionState = TransitionState.Uninitialized;
      state = PresentState.Presenting;
      onPresenting.Dispatch();
      if(useAnimation && !instant && gameObject.activeInHierarchy) {
        currentRoutine = PresentRoutine();
        StartCoroutine(currentRoutine);
      } else {
        PresentWithoutAnimation();
        EndPresent(true);
      }
    }

    /// <summary>
    /// Hides the view. redirectAfterHide deactivates the GameObject once hidden (unless
    /// neverDisable); force hides again a view that is already hidden or hiding. A view that
    /// stands active is hidden whatever its recorded state (its owner may have turned it on).
    /// </summary>
    public void HideView(bool useAnimation = true, PresentableOnCompleteCallback completedCallback = null, bool redirectAfterHide = true, bool force = false) {
      if(!force && (state == PresentState.Hidden || state == PresentState.Uninitialized) && !gameObject.activeSelf) {
        if(completedCallback != null) {
          completedCallback(true);
        }
        return;
      }
      if(!force && state == PresentState.Hiding && currentRoutine != null) {
        currentCallback += completedCallback;
        deactivateAfterHide = deactivateAfterHide && redirectAfterHide;
        return;
      }
      StopCurrentRoutine();
      currentCallback = completedCallback;
      deactivateAfterHide = redirectAfterHide;
      transitionState = TransitionState.Uninitialized;
      state = PresentState.Hiding;
      onHiding.Dispatch();
      if(useAnimation && gameObject.activeInHierarchy) {
        currentRoutine = HideRoutine();
        StartCoroutine(currentRoutine);
      } else {
        HideWithoutAnimation();
        EndHide(true);
      }
    }

    public void SetVisible(bool visible, bool useAnimation = true, PresentableOnCompleteCallback onComplete = null, bool force = false) {
      if(visible) {
        PresentView(useAnimation, onComplete, force);
      } else {
        HideView(useAnimation, onComplete, true, force);
      }
    }

    public void ToggleVisibility() {
      SetVisible(!isVisible);
    }

    private IEnumerator PresentRoutine() {
      IEnumerator routine = PresentAnimated();
      while(routine.MoveNext()) {
        yield return routine.Current;
      }
      currentRoutine = null;
      EndPresent(true);
    }

    private IEnumerator HideRoutine() {
      IEnumerator routine = HideAnimated();
      while(routine.MoveNext()) {
        yield return routine.Current;
      }
      currentRoutine = null;
      EndHide(true);
    }

    /// <summary>
    /// Stops the transition in progress; its callback hears that it did not complete.
    /// </summary>
    private void StopCurrentRoutine() {
      PresentableOnCompleteCallback callback = currentCallback;
      currentCallback = null;
      if(currentRoutine != null) {
        StopCoroutine(currentRoutine);
        currentRoutine = null;
        OnCurrentRoutineStopped(false);
        if(callback != null) {
          callback(false);
        }
      }
    }

    private void EndPresent(bool animWasCompleted) {
      state = PresentState.Presented;
      transitionState = TransitionState.TransitionInCompleted;
      transitionState = TransitionState.TransitionFullyCompleted;
      onPresented.Dispatch();
      Complete(animWasCompleted);
    }

    private void EndHide(bool animWasCompleted) {
      state = PresentState.Hidden;
      transitionState = TransitionState.TransitionOutCompleted;
      transitionState = TransitionState.TransitionFullyCompleted;
      if(deactivateAfterHide && !neverDisable && gameObject.activeSelf) {
        gameObject.SetActive(false);
      }
      onHidden.Dispatch();
      Complete(animWasCompleted);
    }

    private void Complete(bool animWasCompleted) {
      PresentableOnCompleteCallback callback = currentCallback;
      currentCallback = null;
      if(callback != null) {
        callback(animWasCompleted);
      }
    }
  }
}
