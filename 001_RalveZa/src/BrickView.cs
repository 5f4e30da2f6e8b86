using UnityEngine;

namespace RalveZa
{
/// <summary>
/// Identifies the animation sequences a brick view can play.
/// </summary>
public enum BrickAnimID
{
		MatchHudPresent,
		MatchHudHide,
		MatchHudToResultsVictory,
		MatchHudToResultsLoss,
		MatchResultsHide,
		GarageIntro,
}

public enum BrickScene
{
		UI,
		Garage,
		Match,
}

/// <summary>
/// Same and Previous are relative to the emotion currently shown. The remaining members name
/// absolute emotions.
/// </summary>
public enum BrickEmotion
{
		None,
		Same,
		Previous,
		Neutral,
		Happy,
		Angry,
		Scared,
		Warn,
		Sad,
		//add the ones you want, this is mostly a sample with your own logic to set it in the brick view - or pass them though
}

/// <summary>
/// Distinguishes custom text from built-in speech messages.
/// </summary>
public enum BrickSpeechMessageType
{
		Custom,
		HtoActivated,
		CustomWarning,
		PlayButton
}

/// <summary>
/// RevertToPrevious restores the earlier speech, whereas Hard drops it.
/// </summary>
public enum BrickClearSpeechType
{
		RevertToPrevious,
		Hard, //clears everything
}
}
