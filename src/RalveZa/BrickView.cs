using UnityEngine;
using strange.extensions.mediation.impl;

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
		SPIN,
		BANG_UP,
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

/// <summary>
/// Brick, the mascot that guides the player: his model, his speech on the HUD, his emotion, the
/// animations of each scene, and his moves between markers.
/// </summary>
public class BrickView : View
{
		public BrickModelView brickModel;
		public BrickHUDView brickHUD;
		public Animator animator;
		public float moveDuration = 0.5f;

		public BrickEmotion currentEmotion { get; private set; }

		private BrickEmotion previousEmotion = BrickEmotion.Neutral;
		private BrickAnimVO currentAnim;
		private System.Collections.Generic.Dictionary<BrickAnimID, BrickAnimVO> anims;
		private System.Collections.IEnumerator moveRoutine;

		public bool tapAnimsEnabled
		{
				get { return brickModel.tapAnimsEnabled; }
				set { brickModel.tapAnimsEnabled = value; }
		}

		/// <summary>
		/// Each animation plays the animator state of its name.
		/// </summary>
		public void Init()
		{
				brickHUD.Init(this);
				anims = new System.Collections.Generic.Dictionary<BrickAnimID, BrickAnimVO>();
				foreach (BrickAnimID id in System.Enum.GetValues(typeof(BrickAnimID)))
				{
						string stateName = id.ToString();
						anims[id] = new BrickAnimVO(id, stateName, () => animator.Play(stateName));
				}
				currentEmotion = BrickEmotion.Neutral;
		}

		public void SetVisibility(bool visible)
		{
				brickModel.gameObject.SetActive(visible);
				brickHUD.presentableView.SetVisible(visible);
		}

		public void SetCurrentScene(BrickScene scene)
		{
				animator.Play(scene.ToString());
		}

		public void PlayAnim(BrickAnimID id)
		{
				currentAnim = anims[id];
				currentAnim.playFunction();
		}

		/// <summary>
		/// Jumps the animation playing to its end.
		/// </summary>
		public void FinishCurrentAnimation()
		{
				if (currentAnim != null)
				{
						animator.Play(currentAnim.stateName, 0, 1f);
						currentAnim = null;
				}
		}

		public void SetSpeech(BrickSpeechParams speechParams)
		{
				SetEmotion(speechParams.messageEmotion);
				brickHUD.SetSpeech(speechParams.messageType, speechParams.titleMessage, speechParams.speechMessage, speechParams.showContinue, speechParams.duration);
		}

		public void ClearSpeech(BrickClearSpeechType clearType)
		{
				brickHUD.ClearSpeech(clearType);
		}

		/// <summary>
		/// Same keeps the emotion shown, Previous goes back to the one before it.
		/// </summary>
		public void SetEmotion(BrickEmotion emotion)
		{
				if (emotion == BrickEmotion.Same || emotion == BrickEmotion.None)
				{
						return;
				}
				BrickEmotion newEmotion = emotion == BrickEmotion.Previous ? previousEmotion : emotion;
				previousEmotion = currentEmotion;
				currentEmotion = newEmotion;
				animator.SetInteger("emotion", (int)currentEmotion);
		}

		public void SetPosition(Vector3 position, Vector3 lookAtPosition, System.Action onComplete)
		{
				StopMove();
				transform.position = position;
				LookAt(lookAtPosition);
				if (onComplete != null)
				{
						onComplete();
				}
		}

		public void MoveToPosition(Vector3 position, Vector3 lookAtPosition, System.Action onComplete)
		{
				StopMove();
				moveRoutine = MoveRoutine(position, lookAtPosition, onComplete);
				StartCoroutine(moveRoutine);
		}

		public void MoveToMarker(Transform marker, bool animated, Transform lookAtMarker, System.Action onComplete)
		{
				Vector3 lookAtPosition = lookAtMarker != null ? lookAtMarker.position : marker.position;
				if (animated)
				{
						MoveToPosition(marker.position, lookAtPosition, onComplete);
				}
				else
				{
						SetPosition(marker.position, lookAtPosition, onComplete);
				}
		}

		private System.Collections.IEnumerator MoveRoutine(Vector3 position, Vector3 lookAtPosition, System.Action onComplete)
		{
				Vector3 start = transform.position;
				float elapsed = 0f;
				while (elapsed < moveDuration)
				{
						elapsed += Time.deltaTime;
						transform.position = Vector3.Lerp(start, position, elapsed / moveDuration);
						yield return null;
				}
				moveRoutine = null;
				SetPosition(position, lookAtPosition, onComplete);
		}

		/// <summary>
		/// Brick turns about the vertical only; a point right above him changes nothing.
		/// </summary>
		private void LookAt(Vector3 lookAtPosition)
		{
				Vector3 direction = lookAtPosition - transform.position;
				direction.y = 0f;
				if (direction.sqrMagnitude > 0f)
				{
						transform.rotation = Quaternion.LookRotation(direction);
				}
		}

		private void StopMove()
		{
				if (moveRoutine != null)
				{
						StopCoroutine(moveRoutine);
						moveRoutine = null;
				}
		}
}
}
