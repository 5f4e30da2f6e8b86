/*
 * Tab widget whose background color switches between a selected and an unselected color;
 * SetActiveState with no argument marks the tab selected.
 */
using UnityEngine;

namespace RalveZa
{
    public class LeaderboardTabView : MonoBehaviour
    {
        public LocalizedLabel leaderboardName;
        public InputDetectable input;
        public UISprite backgroundSprite;
        public Color selectedTabColor = new Color(0.38039216f, 0.6627451f, 0.7254902f, 1f);
        public Color unSelectedTabColor = new Color(0.654902f, 0.8666667f, 0.8666667f, 0.5f);

        public void SetActiveState(bool active = true)
        {
            backgroundSprite.color = active ? selectedTabColor : unSelectedTabColor;
        }

    }
}
