/*
 * Base for floating unit indicators. OnEnable snaps the animator to hidden with zero alpha, Show
 * and Hide drive its is_visible flag, and Update turns a visible indicator toward the match
 * camera.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class UnitIndicatorBaseView : View
	{
		[Inject]
		public IMatchCameraService matchCameraService { get; set; }
		
		[SerializeField]
		public TurboAnimatorWrapper animatorWrapper;
		
		bool isVisible;

		void OnEnable()
		{
			animatorWrapper.SetBool("is_visible", false);
			animatorWrapper.Play("hidden", 0, 1);
			
			AnimatedAlpha alphaController = animatorWrapper.GetComponent<AnimatedAlpha>();
			if (alphaController != null) {
				alphaController.alpha = 0;
			}
		}

		public void Show()
		{
			SetVisible(true);
		}

		public void Hide()
		{
			SetVisible(false);
		}

		public void SetVisible(bool visible)
		{
			// Ignored while inactive, and isVisible keeps its old value.
			if (!gameObject.activeInHierarchy) {
				return;
			}
			
			animatorWrapper.SetBool("is_visible", visible);
			isVisible = visible;
		}

		void Update()
		{
			if (isVisible) {
				Vector3 cameraPosition = matchCameraService.matchCamera.transform.position;
				cameraPosition.x = transform.position.x;
				// The target keeps this x and lies at least 4 units lower in z.
				cameraPosition.z = Mathf.Min(transform.position.z - 4, cameraPosition.z);
				transform.LookAt(cameraPosition);
			}
		}
	}
}
