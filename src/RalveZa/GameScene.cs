/*
 * Declares the fixed set of scenes as shared static Scene instances, each with a name, a number
 * from 0 to 4 and a folder under Assets.
 */
using UnityEngine;

namespace RalveZa
{
    public class GameScene
    {
        public static readonly Scene MAIN = new Scene("main", 0, "Assets/scenes/");
        public static readonly Scene EMPTY = new Scene("empty", 1, "Assets/scenes/game/");
        /// <summary>
        /// Only MATCH passes a fourth argument.
        /// </summary>
        public static readonly Scene MATCH = new Scene("match", 2, "Assets/scenes/game/", "MatchSceneContextView");
        public static readonly Scene UI = new Scene("ui", 3, "Assets/scenes/game/");
        public static readonly Scene INTRO = new Scene("intro", 4, "Assets/scenes/");

        public GameScene()
        {
        }
    }
}
