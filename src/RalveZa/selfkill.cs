/*
 * When it starts, waits 1.2 seconds, stops the flash and trail particle systems, and deactivates
 * its own GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;


namespace RalveZa
{
	public class selfkill : View 
	{
		public ParticleSystem mainFlash;
		public ParticleSystem mainTrail;

		public GameObject split1;
		public GameObject split2;
		public GameObject split3;
		public GameObject split4;

		protected override void Start()
		{
			StartCoroutine(explodeMidAir());
		}

		IEnumerator explodeMidAir()
		{
			yield return new WaitForSeconds (1.2f);

			// Stop halts emission on both systems before the object is hidden.
			mainFlash.Stop ();
			mainTrail.Stop ();

			// Deactivating the GameObject also ends this coroutine, so it is the last step.
			gameObject.SetActive (false);
		}

		IEnumerator SplitUp()
		{

			float cummutime = 0f;
			float totTime = 0.7f;

			float initV = 0.2f;

			Vector3 damper = new Vector3 (0.9f, 0.9f, 0.9f);
			Vector3 v1 = new Vector3(initV * UnityEngine.Random.Range(-1f, 1f), initV * UnityEngine.Random.Range(-1f, 1f), initV * UnityEngine.Random.Range(-1f, 1f));

			Vector3 v2 = new Vector3(initV * UnityEngine.Random.Range(-1f, 1f), initV * UnityEngine.Random.Range(-1f, 1f), initV * UnityEngine.Random.Range(-1f, 1f));

			Vector3 v3 = new Vector3(initV * UnityEngine.Random.Range(-1f, 1f), initV * UnityEngine.Random.Range(-1f, 1f), initV * UnityEngine.Random.Range(-1f, 1f));

			Vector3 v4 = new Vector3(initV * UnityEngine.Random.Range(-1f, 1f), initV * UnityEngine.Random.Range(-1f, 1f), initV * UnityEngine.Random.Range(-1f, 1f));


			while (cummutime < totTime) 
			{
				cummutime += Time.deltaTime;

				split1.transform.position = split1.transform.position + v1;
				split2.transform.position = split2.transform.position + v2;
				split3.transform.position = split3.transform.position + v3;
				split4.transform.position = split4.transform.position + v4;

				v1 = Vector3.Scale (v1, damper);
				v2 = Vector3.Scale (v2, damper);
				v3 = Vector3.Scale (v3, damper);
				v4 = Vector3.Scale (v4, damper);

				yield return new WaitForEndOfFrame ();
			}

			split1.SetActive (false);
			split2.SetActive (false);
			split3.SetActive (false);
			split4.SetActive (false);
			gameObject.SetActive (false);

			yield return null;
		}
	}
}
