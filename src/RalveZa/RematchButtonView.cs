/*
 * Holds the rematch button's input and button components plus the match id set by Init, which the
 * mediator sends on click.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa {
	public class RematchButtonView : View {

	    public InputDetectable buttonInput;
        public BasicButtonView button;

        public string matchId { get; private set; }

        public void Init(string matchId)
        {
            this.matchId = matchId;
        }
	}
}
