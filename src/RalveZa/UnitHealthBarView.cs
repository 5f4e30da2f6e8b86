/*
 * Draws a unit's health bar with a damage or heal preview, a background bar, a shield bar and a
 * row of armor indicators. Init sizes the parent widget by a power curve of max HP.
 * InitUsingExistingWidth then sets up three PipBar instances that split that width into one pip
 * per fifty HP. Health and shield updates go through PipBar.SetValue, which shows, hides or
 * shortens pips and moves the solid sprite's right anchor. currentHP, currentArmor and maxArmor
 * keep the last applied values for the parameterless updates and SetVisible. showingDmgPreview
 * links preview calls to the pulsing in LateUpdate and to whether the next update animates.
 */
using RalveZa;
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RalveZa
{
	public class UnitHealthBarView : MonoBehaviour
	{
		[SerializeField]
		public UIWidget parentWidget;
		[SerializeField]
		public LocalizedLabel levelLabel;
		[SerializeField]
		public UISprite[] darkColorSprites;
		[SerializeField]
		public UISprite[] brightColorSprites;
		[SerializeField]
		public PipBar healthBar;
		[SerializeField]
		public PipBar damageBar;
		[SerializeField]
		public PipBar bgBar;
		[SerializeField]
		public GameObject hqExtras;
		[SerializeField]
		public Color dmgColor;
		[SerializeField]
		public Color healColor;
		[SerializeField]
		public Color bgColor;
		[SerializeField]
		public GameObject shieldGo;
		[SerializeField]
		public PipBar shieldBar;
		[SerializeField]
		public PipBar shieldDamageBar;
		[SerializeField]
		public UIGrid armorIndicatorGrid;

		/// <summary>
		/// Width in pixels given to a unit with EST_HIGHEST_UNIT_HP; lower max HP gets a shorter
		/// bar.
		/// </summary>
		[HideInInspector]
		public int totalBarMaxWidth = 240;
		[HideInInspector]
		public float darkColorMultiplier = 0.25f;
		[HideInInspector]
		public float brightColorMultiplier = 1.3f;
		[HideInInspector]
		public float levelOutlineMultiplier = 0.7f;
		/// <summary>
		/// Added to the HP shown on bgBar, so the background stops two HP short of the health
		/// value.
		/// </summary>
		[HideInInspector]
		public int bgBarOffset = -2;

		/// <summary>
		/// The shield bar also treats one armor charge as this much HP, so each charge is one pip.
		/// </summary>
		public static readonly int HP_PER_PIP = 50;
		public static readonly float HP_SCALE_POWER = 0.4f;       // Just use 1 for linear, .5 for square root
		public static readonly int EST_HIGHEST_UNIT_HP = 1000;

		[Header("Unit Armor Indicators")]
		[SerializeField]
		List<UnitArmorIndicatorView> armorIndicatorList;

		/// <summary>
		/// Shows one HP value as a row of pips cloned from pipSprite and/or a solid sprite
		/// stretched by its right anchor; a null sprite is skipped. Init must run before SetValue,
		/// which reads the widths and maxHp that Init stores.
		/// </summary>
		[Serializable]
		public class PipBar
		{
			public static readonly float BAR_CHANGE_DURATION = .15f;

			public UISprite solidBarSprite;
			public UISprite pipSprite;

			private int widthPerPip;
			private int totalWidth;
			private int maxHp;
			private List<UISprite> pipSprites = new List<UISprite>();

			public void Init(int maxHp, int current, int totalWidth, Color color)
			{
				this.totalWidth = totalWidth;
				this.maxHp = maxHp;

				if (pipSprite != null) {
					// update width & color
					int numPips = maxHp / HP_PER_PIP;
					float numPipsFloat = ((float)maxHp / (float)HP_PER_PIP);
					widthPerPip = (int)(totalWidth / numPipsFloat);

					pipSprite.width = widthPerPip;
					// Integer division puts the template pip at the left edge, -47 for a width of
					// 95; the clones are parented under it at multiples of widthPerPip.
					pipSprite.transform.localPosition = new Vector3((float)(-totalWidth / 2), 0, 0);
					pipSprite.color = color;

					// make list of pips
					GameObjectUtil.DestroyAllChildren(pipSprite.transform);
					// The list is rebuilt as the template at index 0 plus numPips clones, one more
					// entry than full pips.
					pipSprites.Clear();
					pipSprites.Add(pipSprite);
					for (int i = 0; i < numPips; i++) {
						UISprite newSprite = (UISprite)Instantiate(pipSprite);
						pipSprites.Add(newSprite);
					}

					// initialize list of pips
					for (int i = 1; i < numPips + 1; i++) {
						UISprite newSprite = pipSprites[i];
						newSprite.depth = pipSprite.depth;
						newSprite.SetAnchor(null);
						newSprite.transform.parent = pipSprite.transform;
						newSprite.transform.localPosition = new Vector3((float)i * widthPerPip, 0, 0);
						newSprite.transform.localScale = Vector3.one;
						newSprite.transform.localRotation = Quaternion.identity;
					}

					// With 80 HP the remainder is 0.6, so the last pip is trimmed to 95 - 59 = 36.
					// With 100 HP on the same width there is no remainder, and the extra third pip
					// is dropped, leaving two pips of 47.
					float numPipsRemaining = ((float)numPipsFloat) - numPips;
					if (numPipsRemaining == 0) {
						// remove, destroy last pip since it is outside the bounds
						UISprite pipToDestroy = pipSprites[pipSprites.Count - 1];
						pipSprites.Remove(pipToDestroy);
						Destroy(pipToDestroy.gameObject);
					} else {
						// make the last pip smaller if it needs to be partially visible
						pipSprites[pipSprites.Count - 1].width = totalWidth - (numPips * widthPerPip);
					}
				}

				if (solidBarSprite != null) {
					solidBarSprite.color = color;
				}

				SetValue(current, 0, true);
			}

			/// <summary>
			/// Pip i covers HP from i * HP_PER_PIP to (i + 1) * HP_PER_PIP. Above that range it is
			/// full width plus padding. At or below its start it is hidden. Inside the range it is
			/// scaled by the HP it holds, and the tail pip scales against its own trimmed width and
			/// HP.
			/// </summary>
			public void SetValue(int newHp, int padding = 0, bool animate = true)
			{
				if (pipSprite != null) {
					for (int i = 0; i < pipSprites.Count; i++) {
						// With 80 max HP on 95 px, newHp 40 gives pip 0 a width of 59 * 40 / 50 =
						// 47 and hides pip 1. newHp 70 fills pip 0 and gives the tail 36 * 20 / 30
						// = 24.
						if (newHp > HP_PER_PIP * (i + 1)) {
							pipSprites[i].gameObject.SetActive(true);
							pipSprites[i].width = (widthPerPip + padding);
						} else if (newHp <= HP_PER_PIP * (i)) {
							pipSprites[i].gameObject.SetActive(false);
						} else {
							pipSprites[i].gameObject.SetActive(true);
							int remainingHp = newHp - (HP_PER_PIP * (i));

							if (i == pipSprites.Count - 1) {
								int edgePipWidth = totalWidth - ((pipSprites.Count - 1) * widthPerPip);
								int edgeMaxHp = maxHp - ((pipSprites.Count - 1) * HP_PER_PIP);
								pipSprites[i].width = (int)(edgePipWidth * (float)remainingHp / edgeMaxHp);
							} else {
								pipSprites[i].width = (int)(widthPerPip * (float)remainingHp / HP_PER_PIP);
							}
						}
					}
				}

				if (solidBarSprite != null) {
					// PipBar is not a component, so its coroutine is started through
					// CoroutineUtil. Without animation, the solid sprite snaps to newHp / maxHp
					// and is hidden at zero.
					if (animate) {
						CoroutineUtil.StartCoroutine(AnimateHealthBar(newHp));
					} else {
						solidBarSprite.gameObject.SetActive(newHp > 0);
						solidBarSprite.rightAnchor.relative = (float)newHp / (float)maxHp;
						solidBarSprite.UpdateAnchors();
					}
				}
			}

			/// <summary>
			/// Moves the right anchor linearly from its current fraction to newHp / maxHp over
			/// BAR_CHANGE_DURATION, one step per frame. It then writes the exact end value, because
			/// the last frame's step rarely lands on it.
			/// </summary>
			private IEnumerator AnimateHealthBar(int newHp)
			{
				float startValue = solidBarSprite.rightAnchor.relative;
				float endValue = (float)newHp / (float)maxHp;

				if (startValue == endValue) {
					// already at target hp
					yield break;
				}

				float startTime = Time.time;
				float currentTime = startTime;

				while (currentTime < startTime + BAR_CHANGE_DURATION) {
					float currentValue = startValue + ((currentTime - startTime) / BAR_CHANGE_DURATION) * (endValue - startValue);
				
					solidBarSprite.gameObject.SetActive(currentValue > 0);
					solidBarSprite.rightAnchor.relative = currentValue;
					solidBarSprite.UpdateAnchors();
			
					yield return null;
					currentTime = Time.time;
				}
				
				solidBarSprite.rightAnchor.relative = endValue;
				solidBarSprite.UpdateAnchors();
			}

			public void SetColor(Color color)
			{
				if (pipSprite != null) {
					for (int i = 0; i < pipSprites.Count; i++) {
						pipSprites[i].color = color;
					}
				}
				if (solidBarSprite != null) {
					solidBarSprite.color = color;
				}
			}

			public void SetAlpha(float alpha) {
				if (pipSprite != null) {
					for (int i = 0; i < pipSprites.Count; i++) {
						pipSprites[i].alpha = alpha;
					}
				}
				if (solidBarSprite != null) {
					solidBarSprite.alpha = alpha;
				}
			}

			/// <summary>
			/// Turns each pip off and back on in its earlier state; UpdateHealthBar runs this one
			/// frame after an update through WaitThenRefresh.
			/// </summary>
			public void ForceRefresh()
			{
				if (pipSprite != null) {
					foreach (UISprite pip in pipSprites) {
						bool active = pip.gameObject.activeInHierarchy;
						pip.gameObject.SetActive(false);
						pip.gameObject.SetActive(active);
					}
				}
			}
		}

		UnitModel associatedUnit;

		int currentHP;
		int currentArmor;
		int maxArmor;
		bool showingDmgPreview;

		public void Init(UnitModel unit, Color barColor, int maxArmorCharges, int currentArmorCharges, bool hasRecharge)
		{
			associatedUnit = unit;

			levelLabel.SetLabel(unit.upgrade_level.ToString());
			if (levelLabel.label != null) {
				// Color * float also scales alpha, so the outline alpha is reset to 1 and the
				// tinted sprites below restore their earlier alpha.
				Color outlineColor = barColor * levelOutlineMultiplier;
				levelLabel.label.effectColor = new Color(outlineColor.r, outlineColor.g, outlineColor.b, 1);
				levelLabel.label.alpha = 1;
			}

			foreach (UISprite darkSprite in darkColorSprites) {
				float prevAlpha = darkSprite.alpha;
				darkSprite.color = barColor * darkColorMultiplier;
				darkSprite.alpha = prevAlpha;
			}
			foreach (UISprite brightSprite in brightColorSprites) {
				float prevAlpha = brightSprite.alpha;
				brightSprite.color = barColor * brightColorMultiplier;
				brightSprite.alpha = prevAlpha;
			}

			if (hqExtras != null) {
				hqExtras.SetActive(unit.unitClass == "HQ");
			}

			// Passing hp again through UpdateHealthBar clears the damage bar and gives the
			// background bar its one-unit padding.
			Init(unit.hpMax, unit.hp, barColor);
			UpdateHealthBar(associatedUnit.hp);

			InitializeArmorIndicators(maxArmorCharges, currentArmorCharges, hasRecharge);
		}

		/// <summary>
		/// Width grows with hpMax ^ 0.4. For hpMax 100, 6.31 / 15.85 * 240 gives 95 px, while hpMax
		/// 1000 gets the full 240.
		/// </summary>
		public void Init(int hpMax, int hpCurrent, Color barColor)
		{
			float widthToHpRatio = Mathf.Pow(hpMax, HP_SCALE_POWER);
			float highestHpRatio = Mathf.Pow(EST_HIGHEST_UNIT_HP, HP_SCALE_POWER);

			int newWidth = (int)(totalBarMaxWidth * widthToHpRatio / highestHpRatio);
			parentWidget.width = newWidth;

			InitUsingExistingWidth(hpMax, hpCurrent, barColor);
		}

		/// <summary>
		/// All three bars share the parent width; the damage bar starts empty.
		/// </summary>
		public void InitUsingExistingWidth(int hpMax, int hpCurrent, Color barColor)
		{
			currentHP = hpCurrent;
			int totalBarWidth = parentWidget.width;
			healthBar.Init(hpMax, hpCurrent, totalBarWidth, barColor);
			damageBar.Init(hpMax, 0, totalBarWidth, dmgColor);
			bgBar.Init(hpMax, hpCurrent + bgBarOffset, totalBarWidth, bgColor);
		}

		public void UpdateHealthBar()
		{
			UpdateHealthBar(currentHP);

			StartCoroutine(WaitThenRefresh());
		}
		
		private IEnumerator WaitThenRefresh()
		{
			yield return null;
			healthBar.ForceRefresh();
		}

		public void UpdateHealthBar(int newHP)
		{
			currentHP = newHP;
			// The bar animates only when no damage preview is up; leaving a preview snaps to the
			// value. Clearing the flag stops the pulsing in LateUpdate.
			healthBar.SetValue(newHP, 0, !showingDmgPreview);
			damageBar.SetValue(0, 0, false);
			bgBar.SetValue(newHP + bgBarOffset, 1, false);
			showingDmgPreview = false;
		}

		/// <summary>
		/// Shows a preview without storing currentHP. With newHP 40 and damageDealt 20, the health
		/// bar fills to 40, the damage bar to 60 in dmgColor and the background to 58. With
		/// damageDealt -10, the health bar is 30 under a healColor bar of 40, and the background is
		/// 28.
		/// </summary>
		public void UpdateHealthBarWithDamage(int newHP, int damageDealt)
		{
			showingDmgPreview = true;
			
			if (damageDealt >= 0) {
				// damaging unit
				healthBar.SetValue(newHP, 0);
				damageBar.SetColor(dmgColor);
				damageBar.SetValue(newHP + damageDealt, 0);
			} else {
				// healing unit
				healthBar.SetValue(newHP + damageDealt, 0);
				damageBar.SetColor(healColor);
				damageBar.SetValue(newHP, 0);
			}
			
			bgBar.SetValue(newHP + damageDealt + bgBarOffset, 1, false);
		}

		/// <summary>
		/// Each armor charge becomes one 50-HP pip on the shield bar and one grid indicator. The
		/// shield bar takes the shield widget's width when there is one, otherwise the parent
		/// width.
		/// </summary>
		public void InitializeArmorIndicators(int maxArmorCharges, int currentArmorCharges, bool hasRecharge)
		{
			maxArmor = maxArmorCharges;

			if (shieldBar.pipSprite != null) {
				if (maxArmorCharges <= 0) {
					shieldGo.SetActive(false);
				}

				shieldGo.SetActive(true);
				int totalBarWidth = parentWidget.width;
				
				UIWidget shieldWidget = shieldGo.GetComponent<UIWidget>();
				if (shieldWidget != null) {
					totalBarWidth = shieldWidget.width;
				}

				if (maxArmorCharges > 0) {
					shieldBar.Init(maxArmorCharges * HP_PER_PIP, maxArmorCharges * HP_PER_PIP, 
						totalBarWidth, Color.cyan);
					shieldDamageBar.Init(maxArmorCharges * HP_PER_PIP, maxArmorCharges * HP_PER_PIP, 
						totalBarWidth, dmgColor);
				}
			}

			if (armorIndicatorGrid != null) {
				if (maxArmorCharges <= 0) {
					armorIndicatorGrid.gameObject.SetActive(false);
				}

				List<Transform> childList = armorIndicatorGrid.GetChildList();
				
				armorIndicatorList = new List<UnitArmorIndicatorView>();

				// Indicators start inactive; UpdateArmorIndicators turns on the first
				// currentArmorCharges of them when that exceeds the stored currentArmor.
				for (int i = 0; i < maxArmorCharges; i++) {

					UnitArmorIndicatorView newIndicator = CreateNewArmorIndicator(hasRecharge);
					
					newIndicator.gameObject.SetActive(false);

					childList.Add(newIndicator.transform);

					armorIndicatorList.Add(newIndicator);
				}

				UpdateArmorIndicators(currentArmorCharges);

				armorIndicatorGrid.Reposition();
			}
		}

		/// <summary>
		/// Uses the evade prefab when hasRecharge is true and the shield prefab otherwise, and
		/// parents the copy under the grid with a reset transform.
		/// </summary>
		public UnitArmorIndicatorView CreateNewArmorIndicator(bool hasRecharge)
		{
			GameObject indicatorPrefab = hasRecharge ? UnitPrefabService.Instance.GetUnitEvadeIndicatorPrefab() : UnitPrefabService.Instance.GetUnitShieldIndicatorPrefab();
			
			GameObject indicator = (GameObject)Instantiate(indicatorPrefab);
			indicator.transform.parent = armorIndicatorGrid.transform;
			indicator.transform.localPosition = Vector3.zero;
			indicator.transform.localRotation = Quaternion.identity;
			indicator.transform.localScale = Vector3.one;

			return indicator.GetComponent<UnitArmorIndicatorView>();
		}

		/// <summary>
		/// Reapplies the stored HP and armor. Indicator i is reset to on when currentArmor is
		/// greater than i, so with 2 charges, indices 0 and 1 are on.
		/// </summary>
		public void UpdateArmorIndicators()
		{
			UpdateHealthBar(currentHP);

			if (shieldBar.pipSprite != null) {
				shieldBar.SetValue(currentArmor * HP_PER_PIP, 0);
			}

			if (armorIndicatorGrid != null && armorIndicatorList != null) {
				for (int i = 0; i < armorIndicatorList.Count; i++) {
					armorIndicatorList[i].ResetArmor(currentArmor > i);
				}
			}
		}

		/// <summary>
		/// Compares the new value with the stored currentArmor. A drop from 3 to 1 on three
		/// indicators deactivates indices 2 and 1. A rise activates the indices below the new
		/// count, and an equal value touches no indicator.
		/// </summary>
		public void UpdateArmorIndicators(int newArmorCharge)
		{
			if (shieldBar.pipSprite != null) {
				shieldBar.SetValue(newArmorCharge * HP_PER_PIP, 0);
				shieldDamageBar.SetValue(newArmorCharge * HP_PER_PIP, 0);
			}

			if (armorIndicatorGrid != null && armorIndicatorList != null) {
				if (currentArmor > newArmorCharge) {
					for (int i = armorIndicatorList.Count - 1; i >= newArmorCharge && i >= 0; i--) {
						if (armorIndicatorList[i] != null) {
							armorIndicatorList[i].DeactivateArmor();
						}
					}
				} else if (currentArmor < newArmorCharge) {
					for (int i = 0; i < newArmorCharge && i < armorIndicatorList.Count; i++) {
						if (armorIndicatorList[i] != null) {
							armorIndicatorList[i].gameObject.SetActive(true);
							armorIndicatorList[i].ActivateArmor();
						}
					}
				}
			}
			currentArmor = newArmorCharge;
		}

		/// <summary>
		/// Preview only; currentArmor is not changed. With 3 charges and armorDamage 1, the shield
		/// bar drops to 100 HP (two pips), the shield damage bar stays at 150, and indicator 2
		/// shows its preview.
		/// </summary>
		public void UpdateArmorIndicatorWithDamage(int armorDamage)
		{
			if (shieldBar.pipSprite != null) {
				shieldBar.SetValue((currentArmor - armorDamage) * HP_PER_PIP, 0);
				shieldDamageBar.SetValue(currentArmor * HP_PER_PIP, 0);
			}

			if (armorIndicatorGrid != null && armorIndicatorList != null) {
				int newArmorCharge = currentArmor - armorDamage;
				if (currentArmor > newArmorCharge) {
					for (int i = currentArmor - 1; i >= newArmorCharge && i >= 0; i--) {
						if (armorIndicatorList[i] != null) {
							armorIndicatorList[i].ShowDamagePreview();
						}
					}
				} else if (currentArmor < newArmorCharge) {
					for (int i = 0; i < newArmorCharge && i < armorIndicatorList.Count; i++) {
						if (armorIndicatorList[i] != null) {
							armorIndicatorList[i].ActivateArmor();
						}
					}
				}
			}
		}

		/// <summary>
		/// Disabling the tween stops the scale where it is, so the scale is set back to one.
		/// </summary>
		public void SetHighlightArmorIndicators(bool active)
		{
			TweenScale scaleTweener = armorIndicatorGrid.GetComponent<TweenScale>();
			if (scaleTweener != null) {
				scaleTweener.enabled = active;
			}

			if (!active) {
				armorIndicatorGrid.transform.localScale = Vector3.one;
			}
		}

		public void SetVisible(bool visible)
		{
			parentWidget.gameObject.SetActive(visible);

			if (shieldGo != null) {
				// The shield stays hidden for a unit with no armor charges, even when the bar is
				// shown.
				shieldGo.SetActive(visible ? maxArmor > 0 : false);
			}
		}

		private void LateUpdate()
		{
			if (showingDmgPreview) {
				// Alpha pulses between 0 and 1 with a period of about 0.63 s (2π / 10).
				float sinAlpha = .5f + (Mathf.Sin(Time.time * 10) * .5f);
				damageBar.SetAlpha(sinAlpha);
				shieldDamageBar.SetAlpha(sinAlpha);
			}
		}

		#region Test Parameters
		[HideInInspector]
		public int testMaxHp = 80;
		[HideInInspector]
		public int testCurrentHP = 40;
		[HideInInspector]
		public int testCurrentDmg = 20;
		[HideInInspector]
		public int testTotalWidth = 95;

		/// <summary>
		/// Runs from the editor context menu with the test fields above.
		/// </summary>
		[ContextMenu("Run Test Configuration")]
		void RunTest() 
		{
			parentWidget.width = testTotalWidth;
			InitUsingExistingWidth(testMaxHp, testCurrentHP, Color.green);
			UpdateHealthBarWithDamage(testCurrentHP, testCurrentDmg);
		}
		#endregion
	}
}
