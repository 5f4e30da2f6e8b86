/*
 * Runs a coroutine on an object kept across scene loads, then destroys that object once the
 * coroutine finishes.
 */
using UnityEngine;
using System.Collections;
using RalveZa;
using System.Collections.Generic;


namespace RalveZa{
public class RemoteCoroutinable : MonoBehaviour{

	void Awake(){
		DontDestroyOnLoad (transform.gameObject);
	}

	public Coroutine StartRemoteCoroutine(IEnumerator routine){
		return StartCoroutine (StartCoroutineAndDestroy(routine));
	}

	IEnumerator StartCoroutineAndDestroy(IEnumerator routine){
		// Yielding the nested coroutine holds off Destroy until the routine completes.
		yield return StartCoroutine (routine);
		Destroy (gameObject);
	}
}
}
