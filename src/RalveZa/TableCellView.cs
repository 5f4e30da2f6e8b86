using System;
using UnityEngine;

using strange.extensions.mediation.impl;

namespace RalveZa
{
	/// <summary>
	/// One pooled cell of a TableSectionView. The section lays it out once (needsLayout) and marks it
	/// visible while it lies inside the table's panel.
	/// </summary>
	public class TableCellView : View
	{
		public UIWidget contentWidget;
		public GameObject contentObject;

		public bool visible;
		public bool needsLayout = true;

		public Action<TableCellView> cellSelected;
		public Action<TableCellView> indexUpdated;
		public Action<TableCellView> cellDeleted;

		private int _index = -1;
		public int index
		{
			get { return _index; }
			set
			{
				_index = value;
				if (indexUpdated != null)
				{
					indexUpdated(this);
				}
			}
		}

		/// <summary>
		/// A pooled instance keeps its last row's state and callbacks, so they are cleared here.
		/// </summary>
		public virtual void PrepareForReuse()
		{
			visible = false;
			needsLayout = true;
			cellSelected = null;
			indexUpdated = null;
			cellDeleted = null;
			_index = -1;
		}

		/// <summary>
		/// NGUI's click on the cell's collider.
		/// </summary>
		public void OnClick()
		{
			if (cellSelected != null)
			{
				cellSelected(this);
			}
		}
	}
}
