/*
 * Loads the "sorting" manifest file and merges its list of partial UnitSortingVO entries into the
 * single sortingData object, which is replaced on each load.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
namespace RalveZa
{
	public class UnitSortingDataProvider : IUnitSortingDataProvider
	{
		[Inject]
		public IManifestFileDataProvider manifestFileData
		{
			get;
			set;
		}

		public UnitSortingVO sortingData
		{
			get;
			private set;
		}

		public void Init(Action completeCallback)
		{
			manifestFileData.GetFileData(GetDataId()).Then(delegate(string data)
			{
				OnDataLoaded(data);
				completeCallback();
			});
		}

		private string GetDataId()
		{
			return "sorting";
		}

		private void OnDataLoaded(string data)
		{
			sortingData = new UnitSortingVO();
			List<UnitSortingVO> list = JsonConvert.DeserializeObject<List<UnitSortingVO>>(data);
			// Each entry supplies only its first non-null field, in the order unit_class,
			// unit_skin, sort_filter, store_shop_entry_ids, store_tag_id_groups. For example,
			// [{unit_class}, {sort_filter}] fills both fields, while one entry carrying both
			// unit_class and unit_skin contributes only unit_class. A later entry with the same
			// field overwrites an earlier one.
			foreach (UnitSortingVO item in list)
			{
				if (item.unit_class != null)
				{
					sortingData.unit_class = item.unit_class;
				}
				else if (item.unit_skin != null)
				{
					sortingData.unit_skin = item.unit_skin;
				}
				else if (item.sort_filter != null)
				{
					sortingData.sort_filter = item.sort_filter;
				}
				else if (item.store_shop_entry_ids != null)
				{
					sortingData.store_shop_entry_ids = item.store_shop_entry_ids;
				}
				else if (item.store_tag_id_groups != null)
				{
					sortingData.store_tag_id_groups = item.store_tag_id_groups;
				}
			}
		}
	}
}
