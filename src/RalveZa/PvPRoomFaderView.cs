/*
 * Exposes a background fade presentable for a PvP room view.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa {
	/// PvP Room Fader View.
	public class PvPRoomFaderView : View {

		public FadePresentableView bgFader;


		private void OnEnable() {
		}
	}
}
