/*
 * Runs a Unity WWW download as a coroutine with retries. Each attempt polls once per frame and
 * gives up after timeOut seconds without any progress change. Attempts repeat until success or
 * until retryCount extra attempts are spent, and INFINITY_RETRY (-1) never stops. callback gets
 * the WWW once, either on success or after the final failed attempt.
 */
using System;
using System.Collections;
using UnityEngine;
namespace RalveZa
{
	public class WWWWrapper
	{
		public const int INFINITY_RETRY = -1;

		public WWW www;

		public bool disposed;

		public bool wwwIsDone;

		private static int counter;

		public void Stop()
		{
			if (!(www == null) && !wwwIsDone && !disposed)
			{
				disposed = true;
				www.Dispose();
			}
		}

		public IEnumerator Run(string url, Action<WWW> callback, int retryCount = -1, float timeOut = 60f)
		{
			// A per-call sequence number shared by all instances, used only in log lines.
			int nr = counter++;
			while (true)
			{
				bool error = false;
				try
				{
					disposed = false;
					wwwIsDone = false;
					www = new WWW(url);
				}
				catch (Exception)
				{
					Logger.Log((object)("Error dl (setup) (" + nr + "): " + url + " (" + retryCount + ")"), GameLoggerLevel.WWW_WRAPPER);
					error = true;
				}
				if (!error)
				{
					float time = timeOut;
					float progress = 0f;
					while (true)
					{
						try
						{
							if (time <= 0f)
							{
								Logger.Log((object)("Error dl (timeout) (" + nr + "): " + url + " (" + retryCount + ")"), GameLoggerLevel.WWW_WRAPPER);
								Stop();
								break;
							}
							if (disposed)
							{
								break;
							}
							if (www == null)
							{
								Logger.Log((object)("Error dl (www == null) (" + nr + "): " + url + " (" + retryCount + ")"), GameLoggerLevel.WWW_WRAPPER);
								break;
							}
							if (!string.IsNullOrEmpty(www.error))
							{
								Logger.Log((object)("Error dl (www.error != null) (" + nr + "): " + url + " (" + retryCount + ")"));
								Logger.Log((object)("Error: " + www.error));
								break;
							}
							if (www.isDone)
							{
								wwwIsDone = true;
								break;
							}
							if (progress == www.progress)
							{
								// The stall timer counts down only while progress is unchanged,
								// and any change resets it to timeOut, so the limit measures idle
								// time rather than total time.
								time -= Time.unscaledDeltaTime;
							}
							else
							{
								progress = www.progress;
								time = timeOut;
							}
						}
						catch (Exception ex2)
						{
							Exception ex = ex2;
							// An exception here is logged, and polling continues on the next
							// frame.
							Logger.Log((object)("Error dl (unknown) (" + nr + "): " + url + " (" + retryCount + ")"), GameLoggerLevel.WWW_WRAPPER);
							Logger.Log((object)("Error: " + ex));
						}
						yield return (object)null;
					}
					if (wwwIsDone)
					{
						callback.Invoke(www);
						yield break;
					}
				}
				yield return (object)null;
				// A retryCount of 2 gives three attempts (2, then 1, then 0, then stop). The final
				// callback receives whatever WWW the attempts left, which may have failed or been
				// disposed.
				if (retryCount == 0)
				{
					break;
				}
				retryCount = ((retryCount != -1) ? (retryCount - 1) : (-1));
			}
			callback.Invoke(www);
		}
	}
}
