/*
 * Declares the StrangeIoC signals for the Brick and the parameter objects some of them carry. Most
 * signals pass a single bool, enum, Color, string, float or int, or nothing at all. The speech,
 * movement and match-timer signals instead pass small parameter classes that are built once
 * through their constructors. Those classes expose properties with private setters, so a payload
 * is fixed after construction. The one exception is BrickSpeechParams.messageEmotion, which can
 * still be reassigned.
 */
using strange.extensions.signal.impl;
using System;
using UnityEngine;

namespace RalveZa {

	public class BrickSetVisibilitySignal : Signal<bool> {
		public BrickSetVisibilitySignal() {

		}
	}

	public class BrickSetEnabledSignal : Signal<bool> {
		public BrickSetEnabledSignal () {

		}
	}

	public class BrickSetClickableSignal : Signal<bool> {
		public BrickSetClickableSignal () {

		}
	}

	public class BrickSetSceneSignal : Signal<BrickScene> {
		public BrickSetSceneSignal () {

		}
	}

	public class BrickPlayAnimSignal : Signal<BrickAnimID> {
		public BrickPlayAnimSignal () {

		}
	}

	public class BrickFinishCurrentAnimSignal : Signal {
		public BrickFinishCurrentAnimSignal () {

		}
	}

	/// <summary>
	/// The trigger is passed as a plain string, so a mistyped trigger name is not caught at compile
	/// time.
	/// </summary>
	public class BrickMechPlayAnimTriggerSignal : Signal<string> {
		public BrickMechPlayAnimTriggerSignal () {

		}
	}

	public class BrickTappedSignal : Signal {
		public BrickTappedSignal () {

		}
	}

	public class BrickDeployedForHUDSignal : Signal {
		public BrickDeployedForHUDSignal () {

		}
	}

	public class BrickDeployedForResultsSignal : Signal {
		public BrickDeployedForResultsSignal () {

		}
	}

	public class BrickSetEmotionSignal : Signal<BrickEmotion> {
		public BrickSetEmotionSignal () {

		}
	}

	public class BrickSetEyeColorSignal : Signal<Color> {
		public BrickSetEyeColorSignal () {

		}
	}

	public class BrickSetPlayerEyeColorSignal : Signal<bool> {
		public BrickSetPlayerEyeColorSignal() {

		}
	}

	public class BrickSetEnginesOnSignal : Signal<bool> {
		public BrickSetEnginesOnSignal() { }
	}

	/// <summary>
	/// Payload for BrickSetSpeechSignal. Every shorter constructor chains to the last one with
	/// BrickSpeechMessageType.Custom, so only that full constructor can set a different message
	/// type.
	/// </summary>
	public class BrickSpeechParams {

		public BrickSpeechMessageType messageType { get; private set; }
		/// <summary>
		/// Unlike the other properties, this one has a public setter, so the emotion can change
		/// after the payload is built.
		/// </summary>
		public BrickEmotion messageEmotion { get; set; }
		public string titleMessage { get; private set; }
		public string speechMessage { get; private set; }
		public float duration { get; private set; }
		public bool showContinue { get; private set; }

		/// <summary>
		/// Gives a title only. The title-only call leaves speechMessage null, showContinue false,
		/// duration 0 and emotion Same, which are the full constructor's defaults.
		/// </summary>
		public BrickSpeechParams(string titleMessage) : this(BrickSpeechMessageType.Custom, titleMessage) {

		}

		public BrickSpeechParams(string titleMessage, float duration) : this(BrickSpeechMessageType.Custom, titleMessage, null, false, duration) {

		}

		public BrickSpeechParams(string titleMessage, float duration, BrickEmotion emotion) : this(BrickSpeechMessageType.Custom, titleMessage, null, false, duration, emotion) {

		}

		/// <summary>
		/// A bool second argument selects this overload and a string selects the next one. For
		/// example, ("Hi", true) sets showContinue to true and leaves speechMessage null.
		/// </summary>
		public BrickSpeechParams (string titleMessage, bool showContinue, float duration = 0f) : this (BrickSpeechMessageType.Custom, titleMessage, null, showContinue, duration) {

		}

		public BrickSpeechParams(string titleMessage, string speechMessage, float duration = 0f) : this(BrickSpeechMessageType.Custom, titleMessage, speechMessage, false, duration) {

		}

		public BrickSpeechParams(string titleMessage, string speechMessage, BrickEmotion emotion) : this(BrickSpeechMessageType.Custom, titleMessage, speechMessage, false, 0f, emotion) {

		}

		public BrickSpeechParams(string titleMessage, string speechMessage, bool showContinue, float duration = 0f) : this(BrickSpeechMessageType.Custom, titleMessage, speechMessage, showContinue, duration) {

		}

		/// <summary>
		/// Every other constructor ends here. No argument is checked, so a null title or a negative
		/// duration is stored as given.
		/// </summary>
		public BrickSpeechParams(BrickSpeechMessageType msgType, string titleMessage, string speechMessage = null, bool showContinue = false, float duration = 0f, BrickEmotion emotion = BrickEmotion.Same) {
			messageType = msgType;
			this.titleMessage = titleMessage;
			this.speechMessage = speechMessage;
			this.showContinue = showContinue;
			this.duration = duration;
			this.messageEmotion = emotion;

		}
	}

	public class BrickSetSpeechSignal : Signal<BrickSpeechParams> {
		public BrickSetSpeechSignal() {

		}
	}

	public class BrickClearSpeechSignal : Signal<BrickClearSpeechType> {
		public BrickClearSpeechSignal() {

		}
	}

	/// <summary>
	/// Payload for BrickMoveToPositionSignal. animated defaults to true and onComplete to null, so
	/// a receiver can get no callback.
	/// </summary>
	public class BrickMoveParams {

		public Vector3 position { get; private set; }
		public bool animated { get; private set; }
		public Action onComplete { get; private set; }

		public BrickMoveParams(Vector3 position, bool animate = true, Action onComplete = null) {
			this.position = position;
			this.animated = animate;
			this.onComplete = onComplete;
		}
	}

	public class BrickMoveToPositionSignal : Signal<BrickMoveParams> {
		public BrickMoveToPositionSignal() {

		}
	}

	public class BrickMoveToMarkerParams {

		public string markerId { get; private set; }
		public string lookAtMarkerId { get; private set; }
		public bool animated { get; private set; }
		public Action onComplete { get; private set; }

		/// <summary>
		/// With the default empty lookAtMarkerId, the look-at target falls back to markerId. For
		/// example, ("A") yields markerId "A" and lookAtMarkerId "A".
		/// </summary>
		public BrickMoveToMarkerParams(string markerId, bool animate = true, Action onComplete = null, string lookAtMarkerId = "") {
			this.markerId = markerId;
			// Only string.Empty triggers the fallback. A null lookAtMarkerId fails the equality
			// test and is stored as null.
			this.lookAtMarkerId = lookAtMarkerId == string.Empty ? markerId : lookAtMarkerId;
			this.animated = animate;
			this.onComplete = onComplete;
		}
	}

	public class BrickMoveToMarkerSignal : Signal<BrickMoveToMarkerParams> {
		public BrickMoveToMarkerSignal() {

		}
	}

	/// <summary>
	/// Timer payload. duration is a float while both present times are ints, and the code sets no
	/// relation between the three values.
	/// </summary>
	public class BrickTimerParams {
		public float duration { get; private set; }
		public int progressPresentTime { get; private set; }
		public int countdownPresentTime { get; private set; }

		public BrickTimerParams(float duration, int progressPresentTime, int countdownPresentTime) {
			this.duration = duration;
			this.progressPresentTime = progressPresentTime;
			this.countdownPresentTime = countdownPresentTime;
		}
	}

	public class BrickMatchTimerStartedSignal : Signal<BrickTimerParams> {
		public BrickMatchTimerStartedSignal() {

		}
	}

	public class BrickMatchTimerUpdatedSignal : Signal<float> {
		public BrickMatchTimerUpdatedSignal() {

		}
	}

	public class BrickMatchTimerCountdownStarted : Signal {
		public BrickMatchTimerCountdownStarted() {

		}
	}

	public class BrickMatchTimerEndedSignal : Signal {
		public BrickMatchTimerEndedSignal() {

		}
	}

	public class BrickShowEndTurnSignal : Signal {
		public BrickShowEndTurnSignal() {

		}
	}

	public class BrickShowLaserDamageSignal : Signal<int> {
		public BrickShowLaserDamageSignal() {

		}
	}
}
