/*
 * Sends the player home when the dismiss input is clicked. The listener is bound only once
 * goToHQMenuSignal has been injected, checking each frame, and is removed on disable.
 */
using System.Collections;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class NewsDismissInputView : View
	{
		public InputDetectable dismissInput;

		[Inject]
		public ShowHomeSignal goToHQMenuSignal { get; set; }

		private void OnEnable()
		{
			StartCoroutine(BindSignal());
		}

		private IEnumerator BindSignal()
		{
			while (goToHQMenuSignal == null)
			{
				yield return null;
			}
			dismissInput.inputClickSignal.AddListener(OnDismiss);
		}

		private void OnDisable()
		{
			dismissInput.inputClickSignal.RemoveListener(OnDismiss);
		}

		private void OnDismiss(InputDetectable input)
		{
			goToHQMenuSignal.Dispatch();
		}
	}
}
