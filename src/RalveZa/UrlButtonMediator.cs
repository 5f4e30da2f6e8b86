/*
 * Opens the view's configured url with Application.OpenURL whenever the button on the same object
 * is clicked.
 */
using UnityEngine;

namespace RalveZa
{
	public class UrlButtonMediator : ListenerMediator
	{
		[Inject]
		public UrlButtonView view { get; set; }

		protected override void RegisterListeners()
		{
			base.RegisterListeners();
			RegisterListener<BasicButtonView>(view.buttonView.onClickedSignal, OnUrlClicked);
		}


		private void OnUrlClicked(BasicButtonView button)
		{
			Application.OpenURL(view.url);
		}
	}
}
