using UnityEngine;

namespace RalveZa {
/// <summary>
/// Plain holder for one puzzle mission's progression state, filled once through the constructor.
/// </summary>
public class PuzzleMissionStateData {

	public bool isLocked;			// player does not have mission unlocked in progression
	public bool isDone;				// player has beat the mission OR at least Bronze tier in progression
	public string missionId;

	public PuzzleMissionStateData(bool isLocked, bool isDone, string missionId) {
		
		this.isLocked = isLocked;
		this.isDone = isDone;
		this.missionId = missionId;
	}



}}
