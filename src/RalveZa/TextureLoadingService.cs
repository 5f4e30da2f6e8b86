using System.Collections.Generic;
using strange.extensions.promise.impl;
using UnityEngine;

namespace RalveZa
{
	/// <summary>
	/// Loads textures from their URLs. Load keeps each texture it loaded, so asking again for the
	/// same URL reuses it (a load under way is shared); LoadFromURL downloads every time. A
	/// download that fails resolves with null, so callers fall back to their default texture,
	/// and Load tries that URL again next time.
	/// </summary>
	public class TextureLoadingService : IResourceLoadingService<Texture>
	{
		private readonly Dictionary<string, Promise<Texture>> loads = new Dictionary<string, Promise<Texture>>();

		public Promise<Texture> Load(string id)
		{
			// Nothing to keep for no URL: the download fails at once.
			if (string.IsNullOrEmpty(id))
			{
				return LoadFromURL(id);
			}

			Promise<Texture> promise;
			if (!loads.TryGetValue(id, out promise))
			{
				promise = LoadFromURL(id);
				loads[id] = promise;
				promise.Then(texture =>
				{
					if (texture == null)
					{
						loads.Remove(id);
					}
				});
			}
			return promise;
		}

		public Promise<Texture> LoadFromURL(string id)
		{
			var promise = new Promise<Texture>();
			// One attempt, no retries.
			CoroutineUtil.StartCoroutine(new WWWWrapper().Run(id, www => OnDownloaded(id, www, promise), 0));
			return promise;
		}

		private void OnDownloaded(string url, WWW www, Promise<Texture> promise)
		{
			if (www == null || !www.isDone || !string.IsNullOrEmpty(www.error))
			{
				Logger.Warn("Could not load the texture at " + url);
				promise.Dispatch(null);
				return;
			}

			promise.Dispatch(www.texture);
		}
	}
}
