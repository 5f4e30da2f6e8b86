/*
 * Holds the button and the mission tag that the random mission mediator filters on; the tag
 * defaults to "match_practice".
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class RandomMissionButtonView : View
	{
		public BasicButtonView button;
		public string missionFilterTag = "match_practice";
	}
}
