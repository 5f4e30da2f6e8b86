/*
 * Holds the player a super power list belongs to, its button views and a cancel control.
 * SetCancelVisible shows either the buttons' parent or the cancel control, never both at once.
 */
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    public class SuperPowerListView : View
    {
        public PlayerStateModel associatedPlayer;
        public GameObject supersParent;
        public List<HudSuperPowerActionButtonView> supers;
        public InputDetectable cancelInputDetectable;

        public void Init(PlayerStateModel player)
        {
            // The mediator's populate coroutine waits until this is set.
            this.associatedPlayer = player;
        }

        public void SetCancelVisible(bool isCancelVisible)
        {
            supersParent.SetActive(!isCancelVisible);
            cancelInputDetectable.gameObject.SetActive(isCancelVisible);
        }
    }

}
