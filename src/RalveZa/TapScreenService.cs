/*
 * Lets a coroutine wait until the player taps a full-screen collider, or until an optional timeout
 * passes. While waiting, the input service gets GiantColliderFilter, which returns false only for
 * the collider's object, and the collider is shown. Its click signal sets screenTapped, which ends
 * the poll loop. Afterwards the tap callback runs if one is set, the collider is hidden, the
 * filter is cleared and the flag is reset for the next wait.
 */
using System;
using System.Collections;
using UnityEngine;
using RalveZa;

namespace RalveZa {

public class TapScreenService : MonoBehaviour, ITapScreenService {

	#region dependencies

	[Inject]
	public IInputService inputService { get; set; }

	#endregion

	[SerializeField]
	private InputDetectable m_giantCollider;

	private bool screenTapped = false;
	private Action tapCallback = null;
	/// <summary>
	/// Absolute Time.time deadline. Infinity means no timeout, so the loop ends only on a tap.
	/// </summary>
	private float timeoutTime = float.PositiveInfinity;

	protected void Start()
	{
		if(m_giantCollider != null) {
			m_giantCollider.inputClickSignal.AddListener(OnGiantColliderClicked);
		}
	}

	protected void OnDestroy()
	{
		if(m_giantCollider != null && m_giantCollider.inputClickSignal != null) {
			m_giantCollider.inputClickSignal.RemoveListener(OnGiantColliderClicked);
		}
	}

	protected void Awake()
	{
		screenTapped = false;
	}

	private void OnGiantColliderClicked(InputDetectable inputDetectable)
	{
		screenTapped = true;
	}

	public IEnumerator WaitForScreenToBeTapped()
	{
		inputService.SetInputFilter(GiantColliderFilter);
		m_giantCollider.gameObject.SetActive(true);   

		// Polls every 0.01 seconds. The callback below runs whether the wait ended by a tap or by
		// timeout.
		while(!screenTapped && timeoutTime > Time.time) {
			yield return new WaitForSeconds(0.01f);
		}

		if(tapCallback != null) {
			tapCallback();
		}

		m_giantCollider.gameObject.SetActive(false);
		inputService.ClearCurrentFilter();
		screenTapped = false;
	}

	public IEnumerator WaitForScreenToBeTappedWithTimeout(float timeout)
	{
		// Sets the deadline before starting the inner wait, then restores infinity so a later
		// untimed wait is not cut short. Example: a timeout of 5 at Time.time 10 ends the wait by
		// 15.
		timeoutTime = Time.time + timeout;
		yield return StartCoroutine(WaitForScreenToBeTapped());
		timeoutTime = float.PositiveInfinity;
	}

	private bool GiantColliderFilter(GameObject go)
	{
		return go != m_giantCollider.gameObject;
	}

	/// <summary>
	/// Replaces the collider the wait shows and subscribes to its click signal.
	/// </summary>
	public void SetColliderInputDetectable(InputDetectable input) {
		m_giantCollider = input;
		m_giantCollider.inputClickSignal.AddListener(OnGiantColliderClicked);
	}

	public void SetTapCallback(Action callback) {
		tapCallback = callback;
	}
}

}
