/*
 * Single-type list data source: the data list is set once, one prefab child is created per item
 * under a parent, injected, initialised with its item, and wired so a click reports that item
 * through OnListViewClicked. SetData must run before ConfigureList, because views are built by
 * reading GetData by index.
 */
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.injector.api;
using System;

namespace RalveZa
{
	public class DefaultListViewDataSource<TInputData, TView> : MonoBehaviour, IListViewDataSource<TInputData, TView> where TView: CellView<TInputData>
	{
		public Action<TInputData> OnListViewClicked;
		
		[SerializeField]
		protected GameObject defaultPrefab;
		
		protected List<TInputData> _data;

		protected List<TView> _viewList = new List<TView>();
		
		[Inject]
		public IInjectionBinder injectionBinder { get; set; }

		virtual public GameObject PrefabForIndex(int row)
		{
			return defaultPrefab;
		}

		virtual public TView ViewForIndex(int index, GameObject parent)
		{
			GameObject   prefab = PrefabForIndex(index);

			TView item = NGUITools.AddChild(parent, prefab).GetComponent<TView>();
			injectionBinder.injector.Inject(item);
			// The view is initialised with the item at the same index it was created for.
			var itemData = GetData()[index];
			item.Init(itemData);
			OnCellSelected(item, index);
			_viewList.Add(item);

			return item;
		}
		
		virtual public void OnCellSelected(TView view, int index)
		{
			// The handler captures the index and reads GetData at click time, so it reports
			// whatever item sits at that index when clicked.
			view.OnSelectedAction = delegate
			{
				if(OnListViewClicked != null)
					OnListViewClicked(GetData()[index]);
			};
		}

		virtual public List<TInputData> GetData()
		{
			return _data;
		}

		virtual public void SetData(List<TInputData> data)
		{
			_data = TransformInputData(data);
		}

		virtual public List<TInputData> TransformInputData(List<TInputData> input)
		{
			return input;
		}

		virtual public List<TView> GetView()
		{
			return _viewList;
		}

		virtual public void ConfigureList(GameObject parent)
		{
			// Only the tracked view list is emptied; cell objects made by earlier calls stay under
			// their parent.
			_viewList.Clear();
			for (int i = 0; i < GetData().Count; i++)
			{
				ViewForIndex(i, parent);
			}
		}
	}
}
