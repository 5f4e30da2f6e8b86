/*
 * Downloads bundles in the background with pause and resume, and reports progress as a priority
 * level. A coroutine waits until a target level is reached.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using System.Collections.Generic;
using RalveZa.BundlePipeline;

namespace RalveZa
{
	public interface IBundleUpdaterService
	{
		bool isCurrentlyDownloading {
			get;
		}
		bool isUpdateComplete {
			get;
		}
		int availablePriorityLevel {
			get;
		}

		void Init();

		void ResumeBackgroundDownloads();
		
		void PauseBackgroundDownloads();

		IEnumerator WaitForPriorityLevelCoroutine(uint downloadPriorityLevelTarget);
	}
}
