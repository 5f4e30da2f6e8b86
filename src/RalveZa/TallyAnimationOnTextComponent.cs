/*
 * Animates a localized label counting from one number to another over totalTimeToUpdate seconds,
 * formatting every step with formatOption.
 */
using System.Collections;
using UnityEngine;


namespace RalveZa
{
  public class TallyAnimationOnTextComponent : MonoBehaviour
  {
    #region Public Serializable Fields

      public float totalTimeToUpdate = 0.75f;

      public string formatOption = "N0";

    #endregion

    #region Public Methods

      public void AnimateFromNumberToNumber(LocalizedLabel labelToAnimate, long startingNumber, long endingNumber)
      {
        // When the label is inactive, nothing is set or started, so its text stays unchanged.
        if (labelToAnimate.gameObject.activeInHierarchy)
        {
          labelToAnimate.localizedText = startingNumber.ToString(formatOption);
          StartCoroutine(AnimateNumberCoroutine(labelToAnimate, startingNumber, endingNumber));
        }
      }

      public IEnumerator AnimateNumberCoroutine(LocalizedLabel labelToAnimate, long startingNumber, long endingNumber)
      {
        var tempCurrentTime = 0f;
        while (tempCurrentTime < totalTimeToUpdate)
        {
          // The value is interpolated by elapsed fraction and truncated: going from 0 to 100, at
          // 0.375 of 0.75 seconds it shows 50.
          labelToAnimate.localizedText = ((int)Mathf.Lerp(startingNumber, endingNumber, tempCurrentTime / totalTimeToUpdate)).ToString(formatOption);
          tempCurrentTime += Time.deltaTime;
          yield return null;
        }

        // Sets the exact end value, since the loop stops before the fraction reaches 1; with a
        // zero or negative duration only this line runs.
        labelToAnimate.localizedText = endingNumber.ToString(formatOption);
      }

      public string GetFormattedText(long amount)
      {
        return amount.ToString(formatOption);
      }

    #endregion
  }
}
