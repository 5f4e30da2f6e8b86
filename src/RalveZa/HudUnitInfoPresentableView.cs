/*
 * A HUD panel for unit info that slides vertically between collapsed and expanded heights and
 * fades its widgets in and out. SetExpanded picks a target y and cancels any running position
 * tween. It plays a sound and dispatches onExpandChanged only when the state flips, then moves the
 * panel by tween or directly. The present and hide overrides reuse SetExpanded with the current
 * state to reposition the panel, then fade the background frame and the main widget. Awake starts
 * the panel hidden with no animation.
 */
using System.Collections;
using UnityEngine;
using strange.extensions.signal.impl;

namespace RalveZa
{
	public class HudUnitInfoPresentableView : TweenPresentableView
	{
		[Header("Unit Info Panel")]
		public UIWidget								mainInfoContainer;
		public UIWidget								panelBgWidget;
		public UIWidget								bgFrameWidget;

		[Range(0, 1)]
		public float								expandAnimDuration		= 0.2f;
		public GoEaseType							expandEaseType			= GoEaseType.CubicIn;
		[Range(0, 1)]
		public float								collapseAnimDuration	= 0.2f;
		public GoEaseType							collapseEaseType		= GoEaseType.CubicIn;

		/// <summary>
		/// Fires with the new state only when isExpanded actually changes, not on repeat calls with
		/// the same value.
		/// </summary>
		readonly public Signal<bool>				onExpandChanged			= new Signal<bool>();

		[Inject]
		public IAudioService						audioService					{ get; set; }

		public bool									isExpanded						{ get; private set; }

		GoTween										currentPositionTween			= null;

		/// <summary>
		/// Static, so the audio info is fetched on the first expand with sound and then shared by
		/// every instance.
		/// </summary>
		static AudioInfoVO							audioInfo						= null;

		public void SetExpanded(bool expanded, bool animated)
		{
			bool wasExpanded = isExpanded;
			isExpanded = expanded;

			Vector3 endPos = transform.localPosition;
			// Expanded uses the background height and collapsed uses the main container height.
			// With heights 300 and 120, y becomes 300 or 120. A hidden panel goes to -20.
			endPos.y = isExpanded ? panelBgWidget.height : mainInfoContainer.height;
			if(!isVisible) endPos.y = -20f;

			// Removing the previous tween keeps two tweens from driving localPosition at once.
			if(currentPositionTween != null) Go.removeTween(currentPositionTween);

			if(isVisible && isExpanded && wasExpanded != isExpanded)
			{
				// Plays only when the panel is visible and goes from collapsed to expanded.
				audioService.PlayFX(audioInfo ?? (audioInfo = audioService.GetAudioInfo(894682198)));
			}

			if(wasExpanded != isExpanded) onExpandChanged.Dispatch(isExpanded);

			if(animated)
			{
				var duration = isExpanded ? expandAnimDuration : collapseAnimDuration;
				var easeType = isExpanded ? expandEaseType : collapseEaseType;

				currentPositionTween = new GoTween(transform, duration, (new GoTweenConfig().localPosition(endPos)));
				currentPositionTween.easeType = easeType;
				Go.addTween(currentPositionTween);

				// After the tween's duration, this snaps to the target and rebuilds draw calls, so
				// the final position holds even if the tween fell short.
				StartCoroutine(MakeSurePanelHasMoved(duration, endPos));
			}
			else
			{
				transform.localPosition = endPos;
			}
		}

		IEnumerator MakeSurePanelHasMoved(float duration, Vector3 targetPosition)
		{
			yield return new WaitForSeconds(duration);
			// Finds the nearest UIPanel on this object or its ancestors.
			UIPanel parentPanel = gameObject.GetComponentInParent<UIPanel>();
			parentPanel.RebuildAllDrawCalls();
			transform.localPosition = targetPosition;
		}

		protected override void Awake()
		{
			base.Awake();
			HideWithoutAnimation();
		}

		protected override GoTween GetPresentTween()
		{
			SetExpanded(isExpanded, true);

			bgFrameWidget.gameObject.SetActive(true);
			// The frame fade is a separate tween, added only when the frame is not already fully
			// opaque. The returned tween fades the main widget.
			if(bgFrameWidget.alpha != 1)
			{
				Go.addTween(new GoTween(bgFrameWidget, animationDuration, (new GoTweenConfig().floatProp("alpha", 1))) { easeType = GoEaseType.CubicIn });
			}

			return new GoTween(widget, animationDuration, (new GoTweenConfig().floatProp("alpha", 1))) { easeType = GoEaseType.CubicIn };
		}

		protected override GoTween GetHideTween()
		{
			SetExpanded(isExpanded, true);

			// Same pattern as presenting: the frame fades out only if it is not already
			// transparent.
			if(bgFrameWidget.alpha != 0)
			{
				Go.addTween(new GoTween(bgFrameWidget, animationDuration, (new GoTweenConfig().floatProp("alpha", 0))) { easeType = GoEaseType.ExpoOut });
			}

			return new GoTween(widget, animationDuration, (new GoTweenConfig().floatProp("alpha", 0))) { easeType = GoEaseType.ExpoOut };
		}

		protected override void PresentWithoutAnimation()
		{
			// Snaps to the position for the current state, then sets both widgets fully opaque.
			SetExpanded(isExpanded, false);
			bgFrameWidget.alpha = 1;
			widget.alpha = 1;
		}

		protected override void HideWithoutAnimation()
		{
			SetExpanded(isExpanded, false);
			bgFrameWidget.alpha = 0;
			widget.alpha = 0;
		}
	}
}
