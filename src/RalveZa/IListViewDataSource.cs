using System.Collections.Generic;
using UnityEngine;

namespace RalveZa {
	/// <summary>
	/// An interface for the view wrapper class required for a ListView component.
	/// </summary>
	public interface IListViewDataSource {
		/// <summary>
		/// Prefab to instantiate for the cell at this index.
		/// </summary>
		GameObject PrefabForIndex(int index);
		/// <summary>
		/// Prepares the list under the given parent before cells are created.
		/// </summary>
		void ConfigureList(GameObject parent);
	}
	
	/// <summary>
	/// An interface for the data model required for a ListView component.
	/// </summary>
	public interface IListViewDataSource<TInputData, TView> : IListViewDataSource where TView : CellView<TInputData>
	{
		/// <summary>
		/// Input items, one per cell index.
		/// </summary>
		List<TInputData> GetData();
		/// <summary>
		/// Cell views currently created.
		/// </summary>
		List<TView> GetView();
		/// <summary>
		/// Replaces the data set; existing views may need reconfiguring.
		/// </summary>
		void SetData(List<TInputData> data);
		/// <summary>
		/// Creates or fetches the cell view for index under parent.
		/// </summary>
		TView ViewForIndex(int index, GameObject parent);
	}
	
	/// <summary>
	/// Variant whose cells display a converted output type instead of the raw input.
	/// </summary>
	public interface IListViewDataSource<TInputData, TOutputData, TView> : IListViewDataSource where TView : CellView<TOutputData>
	{
		/// <summary>
		/// Raw input items.
		/// </summary>
		List<TInputData> GetData();
		/// <summary>
		/// Converted items the cells are bound to, parallel to the input list.
		/// </summary>
		List<TOutputData> GetOutputData();
		/// <summary>
		/// Cell views currently created.
		/// </summary>
		List<TView> GetView();
		/// <summary>
		/// Replaces input data; output data is derived from it.
		/// </summary>
		void SetData(List<TInputData> data);
		/// <summary>
		/// View for index, bound to the output item at that index.
		/// </summary>
		TView ViewForIndex(int index, GameObject parent);
	}
	
}
