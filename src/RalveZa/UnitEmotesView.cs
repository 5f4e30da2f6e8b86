/*
 * The emote menu panel, with a fixed pool of entry slots in textEntries. ShowMenu resets every
 * slot and then fills and opens the first ones, one for each emote. HideMenu plays each slot's
 * closing tween and deactivates the contents after a delay that depends on whether an entry was
 * picked. The contents start hidden from Awake.
 */
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace RalveZa
{
    public class UnitEmotesView : View
    {
        public GameObject contents;
        public LocalizedLabel emoteOptions;
        public AnimationCurve normalScale;
        public AnimationCurve normalPosition; 
        public AnimationCurve highLightedScale; 
        public AnimationCurve highLightedPosition; 
        public InputDetectable input;
        public UnitEmotesEntryView[] textEntries;

        public Vector2 worldOffset;

        public float HideMenuTime = 0.2f;
        public float HideHighLightedMenuTime = 1.2f;

        public float ShowDelayBetween = 0.05f;
        public float ShowDuration = 0.2f;

        protected override void Awake()
        {
            base.Awake();
            contents.SetActive(false);
        }

        public void ShowMenu(List<EmoteComponentModel> entries)
        {
            contents.SetActive(true);

            foreach (UnitEmotesEntryView entry in textEntries)
            {
                // Every slot is collapsed and deactivated first, so slots past the emote count
                // stay hidden.
                entry.transform.localScale = new Vector3(0, 0, 0);
                entry.gameObject.SetActive(false);

                entry.SetupTweens(ShowDelayBetween, ShowDuration, normalScale, normalPosition);
                entry.SetLineActive(true);
                entry.SetHighLightActive(false);
            }

            // Init and show
            for (int i = 0; i < entries.Count; i++)
            {
                textEntries[i].Init(entries[i]);
                textEntries[i].Show();
                textEntries[i].gameObject.SetActive(true);
            }
        }

        public void HideMenu(bool active = false)
        {
            foreach (UnitEmotesEntryView entry in textEntries)
            {
                entry.Hide();
            }

            StartCoroutine(WaitThenDisable(active));
        }

        public IEnumerator WaitThenDisable(bool active)
        {
            // Adds 0.1 s to the tween time: 0.3 s for a plain close and 1.3 s when an entry was
            // picked, with the defaults.
            float delay = 0.1f + (active ? HideHighLightedMenuTime : HideMenuTime);
            yield return new WaitForSeconds(delay);

            foreach (UnitEmotesEntryView entry in textEntries)
            {
                // Collapsing the scale leaves every slot at zero size for the next opening.
                entry.transform.localScale = new Vector3(0, 0, 0);
            }

            contents.SetActive(false);
        }
    }
}
