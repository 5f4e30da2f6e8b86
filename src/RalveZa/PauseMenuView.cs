/*
 * Fades the pause menu contents in and out with one TweenAlpha reused on the contents object, and
 * tracks isOpen. isOpen changes as soon as a fade starts, not when it ends. The contents are
 * deactivated only after a fade-out finishes.
 */
using UnityEngine;

namespace RalveZa
{
	public class PauseMenuView : strange.extensions.mediation.impl.View
	{
		public InputDetectable surrenderInputDetectable;
		public InputDetectable hqInputDetectable;
		public InputDetectable graphicsSettingsInputDetectable;
		public UIWidget contents;
		public InputDetectable darkPlaneInputDetectable;

		public GameObject matchGraphicsSettingsGo;

		public bool isOpen { get; private set; }

		private Vector3 offPosition;
		private Vector3 onPosition;

		private GoTween onOffanim;

        protected override void Start()
        {
            base.Start();
            isOpen = false;
        }

		public void ActivatePauseMenu()
        {
			matchGraphicsSettingsGo.SetActive(false);
			contents.gameObject.SetActive(true);
			TweenAlpha fadeIn = AnimateAlpha(contents, 0.3f, 0f, 1f);
			// Clearing the shared tween's finish list removes a pending OnDoneFading left by an
			// earlier dismiss, so reopening during a fade-out doesn't deactivate the contents when
			// the fade-in ends.
			fadeIn.onFinished.Clear();
			isOpen = true;
        }

		public void DismissPauseMenu()
		{
			TweenAlpha fadeOut = AnimateAlpha(contents, 0.3f, 1f, 0f);
			fadeOut.AddOnFinished(OnDoneFading);
			isOpen = false;
        }

		void OnDoneFading()
		{
			contents.gameObject.SetActive(false);
		}

		private TweenAlpha AnimateAlpha(UIWidget item, float duration, float fromAlpha, float toAlpha)
		{
			var tweenAlpha = GameObjectUtil.GetAndAddIfMissingComponent<TweenAlpha>(item.gameObject);

			tweenAlpha.duration = duration;
			tweenAlpha.from = fromAlpha;
			tweenAlpha.to = toAlpha;
			tweenAlpha.method = UITweener.Method.EaseInOut;

			// ResetToBeginning restarts from the given alpha even mid-fade, so an interrupted fade
			// jumps to fromAlpha.
			tweenAlpha.ResetToBeginning();
			tweenAlpha.PlayForward();

			return tweenAlpha;
		}
    }
}
