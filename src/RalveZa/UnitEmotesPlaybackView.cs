/*
 * Spawns an emote bubble from the prefab under playbackParent and adds it to activeEmotes so the
 * mediator can position it. It tweens the bubble in, and after the emote's duration tweens it out,
 * removes it from the list and destroys it.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using System.Collections;
using System.Collections.Generic;

namespace RalveZa
{
    public class UnitEmotesPlaybackView : View
    {
        public GameObject unitEmotePlaybackPrefab;
        public GameObject playbackParent;
        public Vector2 worldOffset;

        public float emoteDuration = 3f;

        public float localDelay = 1.2f;

        public List<UnitEmotesPlaybackItemView> activeEmotes = new List<UnitEmotesPlaybackItemView>();

        /// <summary>
        /// These hold the bubble last shown or hidden. Show and Hide use them, and the wait in
        /// WaitThenRemoveEmote reads emoteDuration and local when it starts.
        /// </summary>
        UITweener[] tweeners;
        bool local;

        public void ShowEmote(UnitModel unit, EmoteComponentModel emoteComponent, bool local)
        {
            GameObject newEmoteGameObject = NGUITools.AddChild(this.playbackParent, this.unitEmotePlaybackPrefab.gameObject) as GameObject;

            UnitEmotesPlaybackItemView itemView = newEmoteGameObject.GetComponent<UnitEmotesPlaybackItemView>();
            this.tweeners = itemView.tweeners;
            this.local = local;
            itemView.textLabel.SetLabel(emoteComponent.text);
            // Overwritten by each emote's popupDuration. For example, a local emote with
            // popupDuration 3 and localDelay 1.2 tweens in after 1.2 s, starts hiding 4.2 s after
            // this call and is destroyed 0.3 s after that.
            this.emoteDuration = emoteComponent.popupDuration;
            itemView.tile = unit.currentTile;

            activeEmotes.Add(itemView);
            Show();

            StartCoroutine(WaitThenRemoveEmote(itemView));
        }

        IEnumerator WaitThenRemoveEmote(UnitEmotesPlaybackItemView emote)
        {
            yield return new WaitForSeconds(emoteDuration + Delay());
            // Points the shared field back at this bubble's tweens, since a newer emote may have
            // replaced it while waiting.
            this.tweeners = emote.tweeners;
            Hide();
            // The 0.3 s wait covers the 0.2 s reverse tween before the bubble is removed and
            // destroyed.
            yield return new WaitForSeconds(0.3f);
            activeEmotes.Remove(emote);
            Destroy(emote.gameObject);
        }

        float Delay()
        {
            return local ? localDelay : 0;
        }

        void Show()
        {
            foreach (var tween in this.tweeners)
            {
                tween.delay = Delay();
                tween.duration = 0.2f;
                tween.enabled = true;
                // Resetting before playing makes the bubble always grow from its start pose.
                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }

        void Hide()
        {
            foreach (var tween in this.tweeners)
            {
                tween.delay = 0;
                tween.duration = 0.2f;
                tween.enabled = true;
                tween.tweenFactor = 1;
                tween.PlayReverse();
            }
        }
    }
}
