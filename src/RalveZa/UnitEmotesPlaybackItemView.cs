/*
 * Holds the label, the followed tile and the tweens for one emote bubble spawned by
 * UnitEmotesPlaybackView.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
    public class UnitEmotesPlaybackItemView : View
    {
        public LocalizedLabel textLabel;
        public TileModel tile;
        public BasePresentableView presentable;

        public UITweener[] tweeners;
    }
}
