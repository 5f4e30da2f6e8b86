using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	/// <summary>
	/// Brick's 3D model: its animator plays the taps and the triggers it is sent, its eyes take a
	/// color (the current player's, when asked), and its engines turn on and off.
	/// </summary>
	public class BrickModelView : View
	{
		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }

		[Inject]
		public IPlayerColorService playerColorService { get; set; }

		public Animator animator;
		public Renderer eyeRenderer;
		public GameObject engines;
		public Color defaultEyeColor = Color.white;
		public bool tapAnimsEnabled = true;

		public void PlayPressedDownAnim()
		{
			if (tapAnimsEnabled)
			{
				animator.SetBool("is_pressed", true);
			}
		}

		public void PlayPressReleasedAnim()
		{
			if (tapAnimsEnabled)
			{
				animator.SetBool("is_pressed", false);
			}
		}

		public void PlayBrickAnimTrigger(string trigger)
		{
			animator.SetTrigger(trigger);
		}

		public void SetEyeColor(Color color)
		{
			eyeRenderer.material.color = color;
		}

		/// <summary>
		/// The eyes take the color of the player whose turn it is, or their default color.
		/// </summary>
		public void SetEyeColorBasedOnActivePlayer(bool basedOnActivePlayer)
		{
			MatchModel match = currentMatchService.currentMatch;
			if (basedOnActivePlayer && match != null)
			{
				SetEyeColor(playerColorService.GetMatchPlayerColor(match, match.state.currentPlayerState));
			}
			else
			{
				SetEyeColor(defaultEyeColor);
			}
		}

		public void SetEnginesActive(bool active)
		{
			engines.SetActive(active);
		}

		/// <summary>
		/// A player fired the HQ laser: Brick reacts with the player's eye color.
		/// </summary>
		public void OnLaserActivated(PlayerStateModel player, int laserIndex)
		{
			MatchModel match = currentMatchService.currentMatch;
			if (match != null)
			{
				SetEyeColor(playerColorService.GetMatchPlayerColor(match, player));
			}
			animator.SetTrigger("laser");
		}
	}
}
