/*
 * Shows one player's power bar: the score becomes charges and lit pip rows, with a combo
 * celebration and a charge-ready indicator. Init stores the owner and charge capacity, then
 * applies the owner's current points without animation. UpdateValues takes the charge count from
 * the previously stored currentScore before overwriting it. It then applies the new score at once,
 * or step by step in a coroutine. Each application dispatches chargesAvailableSignal and refreshes
 * the multiplier, indicator and pips. SetDiffPreviewVisible overlays preview pips on currentScore,
 * and calling it with false redraws the real pip state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace RalveZa
{
	[RequireComponent(typeof(UIWidget))]
	[RequireComponent(typeof(BasePresentableView))]
	public class HudPowerBarView : View
	{
		[Header("Multiplier")]
		public HudLaserMultiplierView multiplierView;

		[Header("Combo celebration")]
		public Animator comboAnimator;
		public LocalizedLabel comboDescriptionLabel;
		public List<Color> comboColors;
		public UIWidget comboWidgetToColor;

		[Header("Laser moment particles")]
		public List<ParticleSystem> chargeParticles;
		public List<UITweener> laserMomentTweeners;

		private BasePresentableView presentable;
		/// <summary>
		/// Last score passed to UpdateValues; it is the base for the previous charge count and for
		/// diff previews.
		/// </summary>
		private int currentScore;

		[Header("Combo Pips")]
		public List<HudPowerBarPipView> pips;
		public List<GameObject> pipRows;
		public List<GameObject> pipRowFullObjects;
		public List<ParticleSystem> pipRowFullFx;

		private bool isLocalPlayer;

		[Header("Pips")]
		public float pipBlinkCycleDuration = 1f;
		public float pipBlinkStagger = 0.05f;
		public float cycleShortenPerLevel = 0.15f;

		public Signal<string, int> chargesAvailableSignal = new Signal<string, int>();

		/// <summary>
		/// Divides pip indices into rows: with 3, pips 0-2 are row 0 and pips 3-5 are row 1.
		/// </summary>
		public int pipsPerRow = 3;

		public PlayerStateModel associatedPlayer { get; private set; }

		public int maxChargeAmount { get; private set; }

		public bool isVisible { get { return presentable != null && presentable.isVisible; } }

		[Header("Charge Indicator")]
		public GameObject chargeReadyIndicator;

		protected override void Awake()
		{
			base.Awake();

			presentable = GetComponent<BasePresentableView>();
		}

		/// <summary>
		/// A maxChargeAmount of zero or less keeps the bar hidden in SetVisible, and zero reports
		/// no charges, so callers pass a positive value to show the bar.
		/// </summary>
		public void Init(PlayerStateModel owner, int maxChargeAmount = 0, bool isLocalPlayer = false)
		{
			this.associatedPlayer = owner;
			this.maxChargeAmount = maxChargeAmount;
			this.isLocalPlayer = isLocalPlayer;

			SetDiffPreviewVisible(false);
			UpdateValues(associatedPlayer.objectivesBonusPoints, associatedPlayer.objectivesBonusPoints, false);
		}

		public void SetVisible(bool visible)
		{
			// A capacity of zero or less keeps the bar hidden; the container passes -1 for a
			// player without an HQ.
			if (maxChargeAmount <= 0) return;

			// The presentable is left untouched while the parent hierarchy is inactive.
			if (!this.transform.parent.gameObject.activeInHierarchy) return;

			this.presentable.SetVisible(visible, true);
		}

		public void SetDiffPreviewVisible(bool visible, int newDiff = 0)
		{
			if (visible)
			{
				// Example: currentScore 2 and newDiff 3 give GetNumActiveRows(4) = 4/3+1 = 2, so
				// pips 0..4 get level 2 and pips 2..4 are marked as preview.
				int activeRows = GetNumActiveRows(currentScore + newDiff - 1);

				for (int i = 0; i < currentScore + newDiff; i++)
				{
					int level = GetPipLevel(activeRows, i);

					// The score plus the diff can exceed the pip count, so higher indices are
					// skipped.
					if (i < pips.Count)
					{
						pips[i].SetPipLevel(level);
						pips[i].SetPreviewState(i >= currentScore);
					}
				}
			}
			else
			{
				UpdatePipState(currentScore);
			}
		}

		public void UpdateValues(int initialAmount, int newAmount, bool animate = true)
		{
			int numCharges;
			float progress;
			// Charges come from the old stored score, not from initialAmount, so ApplyValuesToUI
			// can tell whether the final value added charges.
			CalcTotalChargesAndProgress(this.currentScore, out numCharges, out progress);

			this.currentScore = newAmount;
			// Closes any open preview before the new values are drawn.
			SetDiffPreviewVisible(false);

			if (animate)
			{
				StartCoroutine(ApplyAnimated(numCharges, initialAmount, newAmount));
			}
			else
			{
				ApplyValuesToUI(numCharges, newAmount);
			}
		}

		public float animIncrementDuration = 1f;
		public int animIncrementCount = 8;
		IEnumerator ApplyAnimated(int numCharges, int initialAmount, int newAmount)
		{
			// Example: initial 2 and new 5 show 3 and 4 with a wait after each, then 5 as the
			// final step; a difference of 0 or 1 goes straight to the final step.
			int newCount = newAmount - initialAmount;
			int multiplier = newCount > 0 ? 1 : -1;
			int absCount = Math.Abs(newCount);
			if (absCount > 1)
			{
				for(int i = 1; i < absCount; i++)
				{
					int tempAmount = initialAmount + (i * multiplier);

					// Intermediate steps skip the combo celebration, so only the final value can
					// trigger it.
					ApplyValuesToUI(numCharges, tempAmount, true);
					yield return new WaitForSeconds(animIncrementDuration);
				}
			}

			ApplyValuesToUI(numCharges, newAmount);
		}

		void ApplyValuesToUI(int numCharges, int newAmount, bool skipComboCelebration = false)
		{
			int newCharges;
			float newProgress;
			CalcTotalChargesAndProgress(newAmount, out newCharges, out newProgress);

			chargesAvailableSignal.Dispatch(associatedPlayer.id, newCharges);

			// Celebrates only a rise in charges within 1..3; e.g. capacity 3, score 6 gives 2
			// charges, and a previous count of 1 plays COMBO_CELEBRATION_2X with color index 1.
			if (newCharges <= MAX_COMBO_NUMBER && newCharges > numCharges && newCharges > 0 && !skipComboCelebration)
			{
				CelebrateComboGained("COMBO_CELEBRATION_" + newCharges + "X", newCharges - 1);
			}

			if (multiplierView != null)
			{
				multiplierView.SetMultiplierState(associatedPlayer, newAmount, newCharges);
			}

			if (chargeReadyIndicator != null)
			{
				chargeReadyIndicator.SetActive(newCharges > 0);
			}

			UpdatePipState(newAmount);
			GUIUtils.UpdateAnchorsInAllChildren(gameObject);
		}

		private void UpdatePipState(int score)
		{
			int numRows = GetNumActiveRows(score);
			int numFullRows = GetNumFullRows(score);

			// Caps at three full rows, which matches the cap on active rows and combo levels.
			if (numFullRows > 3) numFullRows = 3;

			if (pipRowFullObjects.Count > 0 && pipRowFullObjects.Count > 0)
			{
				for (int i = 0; i < pipRows.Count; i++)
				{
					// Stops the fx of every row except the last full row; with 2 full rows, rows 0
					// and 2 upward are stopped and row 1 keeps playing.
					if (i < numFullRows - 1 || i >= numFullRows)
					{
						pipRowFullFx[i].Stop();
					}

					// If fx isn't turned on, but the row is full and the frame is shown
					if (!pipRowFullObjects[i].activeSelf && i < numFullRows)
					{
						pipRowFullFx[i].Play();
					}

					// This must run after the activeSelf check above, because that check is what
					// starts the fx only when a frame is turning on.
					pipRowFullObjects[i].SetActive(i < numFullRows);
					UITweener tweenable = pipRowFullObjects[i].GetComponent<UITweener>();

					if (tweenable != null)
					{
						// Restarts the frame's tween from its beginning on every refresh.
						tweenable.tweenFactor = 0f;
					}
				}
			}

			for (int i = 0; i < pips.Count; i++)
			{
				// Pips in full rows get level numFullRows, other pips get 0, and pips at or beyond
				// the score get -1.
				int level = GetPipLevel(numFullRows, i);
				pips[i].SetPipLevel(i < score ? level : -1);
				pips[i].SetPreviewState(false);

				// Only pips in full rows blink.
				bool powerReady = (i / pipsPerRow) < numFullRows;
				pips[i].activeBlinker.gameObject.SetActive(powerReady);

				// Stagger the blink-in-time based on the pip's index
				pips[i].activeBlinker.tweenFactor = 1f - (pipBlinkStagger * (float)i);

				// Make the blink speed progressively faster as it gets closer to being Full
				pips[i].activeBlinker.duration = pipBlinkCycleDuration - (float)numFullRows * cycleShortenPerLevel;
			}
		}

		private int GetNumActiveRows(int score)
		{
			// Clamps to the pip count and to 1..3 rows; score 0 gives 1 row and score 7 gives
			// 7/3+1 = 3.
			score = Mathf.Clamp(score, 0, pips.Count);

			int numRows = Mathf.Clamp((score / pipsPerRow) + 1, 1, 3);

			return numRows;
		}

		private int GetNumFullRows(int score)
		{
			// Integer division: score 5 with 3 per row gives 1 full row.
			return (int)(score / pipsPerRow);
		}

		private int GetPipLevel(int activeRows, int index)
		{
			int activeIndex = index / pipsPerRow;
			// Every pip in a row below activeRows takes the level activeRows; the rest take 0.
			int level = activeIndex < activeRows ? activeRows : 0;

			return level;
		}

		void CalcTotalChargesAndProgress(int amount, out int numCharges, out float progress)
		{
			// A bar with no charge capacity has no charges and no progress.
			if (maxChargeAmount == 0)
			{
				numCharges = 0;
				progress = 0f;
				return;
			}

			// Example: amount 7 with capacity 3 gives 2 charges and progress 1/3.
			numCharges = (int)Math.Floor((float)amount / (float)maxChargeAmount);
			progress = Mathf.Clamp01((float)( amount % maxChargeAmount) / (float)maxChargeAmount);
		}

		void CelebrateComboGained(string text, int comboLevel)
		{
			comboDescriptionLabel.SetLabel(text);

			// When no color exists for a level, the widget keeps its current color.
			if (comboLevel < comboColors.Count)
				comboWidgetToColor.color = comboColors[comboLevel];

			// The local player and the opponent use different celebration animations, each
			// restarted from time 0 on layer 0.
			if (isLocalPlayer)
			{
				comboAnimator.Play("combo_celebration", 0, 0f);
			}
			else
			{
				comboAnimator.Play("combo_celebration_enemy", 0, 0f);
			}
		}

		/// <summary>
		/// Upper bound on the charge count that triggers a celebration.
		/// </summary>
		private const int MAX_COMBO_NUMBER = 3; 
	}
}
