/*
 * Loads the "tag-catalog" manifest file as a CatalogVO of TagVO entries, re-keys them by id for
 * the indexer, and enumerates all loaded tags. Every member needs Init to have finished first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
namespace RalveZa
{
	public class TagCatalogDataProvider : ITagCatalogDataProvider, IEnumerable<TagVO>, System.Collections.IEnumerable
	{
		private Dictionary<string, TagVO> tagData;

		public TagCatalogDataProvider()
		{
		}

		[Inject]
		public IManifestFileDataProvider manifestFileData
		{
			get;
			set;
		}

		public void Init(Action completeCallback)
		{
			manifestFileData.GetFileData(GetDataId()).Then(delegate(string data)
			{
				CatalogVO<TagVO> catalogVO = JsonConvert.DeserializeObject<CatalogVO<TagVO>>(data);
				// ToDictionary throws ArgumentException when two tags share an id, and then
				// completeCallback is never reached.
				tagData = catalogVO.ToDictionary((TagVO i) => i.id, (TagVO i) => i);
				completeCallback();
			});
		}

		public TagVO this[string templateId]
		{
			get
			{
				return tagData[templateId];
			}
		}

		public IEnumerator<TagVO> GetEnumerator()
		{
			// Yields tags in dictionary order, which need not match file order.
			return tagData.Values.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private string GetDataId()
		{
			return "tag-catalog";
		}
	}
}
