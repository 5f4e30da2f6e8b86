/*
 * Holds one player's profile picture and score label on the results screen.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
    public class MatchResultsPlayerProfileView : View 
    {
        public UITexture profilePicture;
        public LocalizedLabel scoreLabel;
    }
}
