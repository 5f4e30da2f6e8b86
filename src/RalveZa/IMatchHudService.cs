/*
 * Exposes the match HUD root, view and camera, and converts tile positions to HUD-local positions.
 */
using UnityEngine;

namespace RalveZa{
	public interface IMatchHudService
	{
        global::UIRoot hudUIRoot { get; }
        MatchHudView hudView { get; }
        global::UICamera hudUICamera { get; }
        
        Vector3 CalcHudLocalPositionFromTilePosition (Point2 tilePosition);
    }
}
