/*
 * Enumerates the serializable match camera shot ids.
 */
using System;

namespace RalveZa
{
    [Serializable]
    public enum MatchCameraShotId
    {
		Gameplay,
		Intro,
		EndTurn,
		HqLaser,
		Victory,
        LaserMoment
    }
}
