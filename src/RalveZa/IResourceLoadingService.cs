/*
 * Defines generic loading of a resource by id or from a URL, each returning a promise.
 */
using strange.extensions.promise.impl;

namespace RalveZa
{
	public interface IResourceLoadingService<TResourse>
	{
		Promise<TResourse> Load(string id);
		Promise<TResourse> LoadFromURL(string id);
	}
}
