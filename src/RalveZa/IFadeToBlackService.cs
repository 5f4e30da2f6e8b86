using UnityEngine;
using System.Collections;

namespace RalveZa
{
/// <summary>
/// IFadeToBlackService
/// </summary>
public interface IFadeToBlackService {

		/// <summary>
		/// Sets the panel. if you want to use the global panel, set to null
		/// </summary>
		/// <param name="panel">Panel.</param>
		void SetPanel(global::UIPanel panel);

		/// <summary>
		/// Gets a value indicating whether this instance is visible.
		/// </summary>
		/// <value><c>true</c> if this instance is visible; otherwise, <c>false</c>.</value>
		bool isVisible { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is currently fading.
		/// </summary>
		/// <value><c>true</c> if this instance is currently fading; otherwise, <c>false</c>.</value>
		bool isCurrentlyFading { get; }

		/// <summary>
		/// Fades in.
		/// </summary>
		void FadeIn( float customDuration = -1f, float delay = 0f, System.Action onComplete = null );

		/// <summary>
		/// Fades out.
		/// </summary>
		void FadeOut( float customDuration = -1f, float delay = 0f, System.Action onComplete = null );

		/// <summary>
		/// Fades in coroutine.
		/// </summary>
		IEnumerator FadeInCoroutine( float customDuration = -1f, float delay = 0f, System.Action onComplete = null );

		/// <summary>
		/// Fades out coroutine.
		/// </summary>
		IEnumerator FadeOutCoroutine( float customDuration = -1f, float delay = 0f, System.Action onComplete = null );


}
}
