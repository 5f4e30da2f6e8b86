/*
 * Draws a clickable UI button from a set of boolean state fields and turns input events into
 * signals. Awake wires the InputDetectable events, only while playing; their handlers set the
 * pressed state and dispatch the pressed, released and clicked signals. Setters and lock-state
 * changes only write fields and set isDirty. Update then calls UpdateValues once, which syncs the
 * collider, the presentables, the selected scaler, the optional press scale and finally the colour
 * swatch. Because of ExecuteInEditMode, the same Update path also refreshes visuals in the editor,
 * without any input wiring.
 */
namespace RalveZa
{
	using UnityEngine;
	using System.Collections.Generic;
	using strange.extensions.signal.impl;

	[ExecuteInEditMode]
	[RequireComponent(typeof(UIWidget))]
	[RequireComponent(typeof(BasePresentableView))]
	[RequireComponent(typeof(TriggerIDComponent))]
	[RequireComponent(typeof(UISoundPlayer))]
	public class BasicButtonView : global::strange.extensions.mediation.impl.View, IValueUpdatable, IHighlightable, ILockable
	{
		/// <summary>
		/// Default tween time for colour swatch changes. Awake copies it into stateTweenDuration,
		/// whose public setter allows a per-instance override.
		/// </summary>
		private const float STATE_TWEEN_DURATION = 0.04f;

		[Inject]
		public IAudioService audioService{ get; set; }

		[SerializeField]
		protected InputDetectable inputDetectable;

		public BasePresentableView highlightPresentable;
		public BasePresentableView pressedPresentable; //Special case. Not like Selected and Cooldown with state machine.
		public List<BasePresentableView> hideOnPressPresentables;
		public BasePresentableView unlockPresentable;
		public BasePresentableView selectedPresentable;

		public LocalizedLabel label;

		[Header("Visuals and State")]
		public SkinType skinType;

		[SerializeField]
		protected bool buttonPressed = false;

		[SerializeField]
		protected bool buttonSelected = false;

		[SerializeField]
		protected bool buttonBlurred = false;

		[SerializeField]
		protected bool highlightEnabled = false;

		[SerializeField]
		protected bool buttonLocked = false;

		[SerializeField]
		protected bool buttonEnabled = true;

		public bool isSilent;

		public readonly Signal<BasicButtonView> onClickedSignal = new Signal<BasicButtonView>();
		public readonly Signal<BasicButtonView> onPressedSignal = new Signal<BasicButtonView>();
		public readonly Signal<BasicButtonView> onReleasedSignal = new Signal<BasicButtonView>();

		private BasePresentableView _presentableView;
		private UIWidget _widget;
		private ButtonSelectedScalerView _scalerView;

		/// <summary>
		/// Set by every state change and cleared by Update after UpdateValues, so several changes
		/// within one frame cause a single refresh.
		/// </summary>
		public bool isDirty = true;

		protected UISoundPlayer soundPlayer;

		[AudioKeyHashProperty]
		public int pressAudioKey = -749927491;

		public bool usePressScale = false;
		public float pressedScale = 0.95f;
		public float pressedScaleDuration = 0.05f;

		public bool isEnabled
		{
			get
			{
				return buttonEnabled;
			}
		}

		public bool isSelected
		{
			get
			{
				return buttonSelected;
			}
		}

        public bool isBlurred
        {
			get
			{
				return buttonBlurred;
			}
        }

		public bool isHighlighted
		{
			get
			{
				return highlightEnabled;
			}
		}

		public float stateTweenDuration
		{
			get;
			set;
		}

		public BasePresentableView presentableView
		{
			get
			{
				if(_presentableView == null)
					_presentableView = GetComponent<BasePresentableView>();

				return _presentableView;
			}
		}

		public UIWidget widget
		{
			get
			{
				if(_widget == null)
					_widget = GetComponent<UIWidget>();

				return _widget;
			}
		}

		public ButtonSelectedScalerView scalerView
		{
			get
			{
				if(_scalerView == null)
					_scalerView = GetComponent<ButtonSelectedScalerView>();
				
				return _scalerView;
			}
		}

		protected override void Awake()
		{
			base.Awake();

			this.stateTweenDuration = STATE_TWEEN_DURATION;

			if(Application.isPlaying)
			{
				soundPlayer = GetComponent<UISoundPlayer>();
				if(soundPlayer == null)
					soundPlayer = gameObject.AddComponent<UISoundPlayer>();

				// Each InputDetectable signal goes to a virtual handler, so subclasses change the
				// reaction by overriding OnInputDown, OnInputRelease or OnInputClick.
				inputDetectable.inputDownSignal.AddListener(OnInputDown);
				inputDetectable.inputReleaseSignal.AddListener(OnInputRelease);
				inputDetectable.inputClickSignal.AddListener(OnInputClick);
			}
		}

		protected virtual void OnEnable()
		{
			isDirty = true;
		}

		protected virtual void OnInputDown(InputDetectable input)
		{
			onPressedSignal.Dispatch(this);

			buttonPressed = true;
			isDirty = true;
		}

		protected virtual void OnInputRelease(InputDetectable input)
		{
			onReleasedSignal.Dispatch(this);

			buttonPressed = false;
			isDirty = true;
		}

		protected virtual void OnInputClick(InputDetectable input)
		{
			// A locked button still receives clicks, because UpdateValues keeps its collider on,
			// but it dispatches no click and plays no sound.
			if(!buttonLocked)
			{
				onClickedSignal.Dispatch(this);

				PlayButtonSound();
			}

			isDirty = true;
		}

		protected virtual void OnDrag()
		{
			buttonPressed = UICamera.hoveredObject == inputDetectable.gameObject;
			isDirty = true;
		}

		public void SetButtonEnabled(bool val)
		{
			buttonEnabled = val;
			isDirty = true;
		}

		public void SetButtonPressed(bool val)
		{
			buttonPressed = val;
			isDirty = true;
		}

		public void SetButtonSelected(bool val)
		{
			buttonSelected = val;
			isDirty = true;
		}

		public void SetButtonBlurred(bool val)
		{
			buttonBlurred = val;
			isDirty = true;
		}

		/// <summary>
		/// The cases give three combinations: ReadyToUnlock leaves the button locked but enabled
		/// with the unlock presentable shown. Locked leaves it locked and disabled. Any other state
		/// unlocks and enables it with the presentable hidden.
		/// </summary>
		public virtual void SetLockState(FeatureLockState state)
		{
			switch(state)
			{
				case FeatureLockState.ReadyToUnlock:
					ReadyToUnlock();
				break;

				case FeatureLockState.Locked:
					Lock();
				break;

				default:
					Acknowledge();
				break;
			}
		}

		public string GetLockId()
		{
			return gameObject.tag;
		}

		/// <summary>
		/// Lock runs first to set buttonLocked and disable the button, then the button is
		/// re-enabled. This leaves it enabled and coloured normally while clicks are still
		/// suppressed.
		/// </summary>
		protected virtual void ReadyToUnlock()
		{
			Lock();
			SetButtonEnabled(true);

			if(unlockPresentable != null)
			{
				unlockPresentable.SetVisible(true);
			}
		}

		protected virtual void Lock()
		{
			buttonLocked = true;

			SetButtonEnabled(false);
		}

		protected virtual void Acknowledge()
		{
			buttonLocked = false;

			SetButtonEnabled(true);

			if(unlockPresentable != null)
			{
				unlockPresentable.SetVisible(false);
			}
		}

		public void SetHighlightActive(bool active)
		{
			highlightEnabled = active;
			isDirty = true;
		}

		public virtual void UpdateValues()
		{
			//Disable collider when button isn't interactable - allow touch for locked items, which the game designers still want to see
			if(inputDetectable != null)
				inputDetectable.GetComponent<Collider>().enabled = buttonEnabled || buttonLocked;
			
			if(highlightPresentable != null)
			{
				// SetVisible is called only when the requested state differs from the current one.
				if(highlightEnabled != highlightPresentable.isVisible)
					highlightPresentable.SetVisible(highlightEnabled);
			}
			else if(highlightEnabled)
			{
				Logger.Warn("SetHighlightActive: Button doesn't have a highlight set", gameObject);
			}

			if(selectedPresentable != null)
			{
				if(buttonSelected != selectedPresentable.isVisible)
					selectedPresentable.SetVisible(buttonSelected);
			}

			if(pressedPresentable != null)
			{
				if(buttonPressed != pressedPresentable.isVisible)
					pressedPresentable.SetVisible(buttonPressed);
			}

			if(hideOnPressPresentables != null)
			{
				foreach(BasePresentableView hideOnPressPresentable in hideOnPressPresentables)
				{
					hideOnPressPresentable.SetVisible(!buttonPressed);
				}
			}
			
			if(scalerView != null)
				scalerView.SetSelected(isSelected);

			// The scale tween runs only in play mode. A press shrinks the button to pressedScale,
			// 0.95 by default, and release returns it to 1.
			if(usePressScale && Application.isPlaying)				
			{
				transform.scaleTo(pressedScaleDuration, buttonPressed ? pressedScale : 1.0f);
			}

			float tweenDuration;
			ColorID swatch = GetCurrentColorID(out tweenDuration);

			GUIUtils.SetActiveColorSwatch(
				widget, 
				swatch,
				true, 
				tweenDuration
			);
		}

		protected ColorID GetCurrentColorID(out float tweenDuration)
		{
			// Priority order is disabled, then pressed, then selected, then blurred, else Default.
			// Only pressed uses the longer 0.1 second tween.
			tweenDuration = stateTweenDuration;

			ColorID swatch = ColorID.Default;
			
			if(!buttonEnabled)
				swatch = ColorID.Disabled;
			
			else if(buttonPressed)
			{
				swatch = ColorID.Pressed;
				
				tweenDuration = 0.1f; //Make pressed a little longer to see
			}
			
			else if(buttonSelected)
				swatch = ColorID.Selected;
			
			else if(buttonBlurred)
				swatch = ColorID.Blurred;

			if(skinType == SkinType.Alternate)
			{
				// The Alternate skin shifts the chosen swatch by the value of ColorID.Alt, so
				// Pressed becomes Alt plus Pressed. This relies on the alternate swatches
				// following Alt in the same order as the base ones.
				swatch = (ColorID)(((int)ColorID.Alt) + ((int)swatch));
			}

			return swatch;
		}

		protected virtual void Update()
		{
			if(isDirty)
			{
				UpdateValues();
				isDirty = false;
			}
		}

		protected virtual void PlayButtonSound()
		{
			PlaySound(pressAudioKey);
		}

		protected void PlaySound(string audioKey)
		{
			// Both overloads stay quiet when isSilent is set or soundPlayer is null, as in edit
			// mode, where Awake does not fetch it.
			if(soundPlayer != null && !isSilent)
			{
				soundPlayer.PlaySound(audioKey);
			}
		}

		protected void PlaySound(int audioKey)
		{
			if(soundPlayer != null && !isSilent)
			{
				soundPlayer.PlaySound(audioKey);
			}
		}

		public enum SkinType
		{
			Default,
			Alternate
		}
	}
}
