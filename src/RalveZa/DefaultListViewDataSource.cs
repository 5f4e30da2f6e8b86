/*
 * Two-stage list data source: an input list is filtered by TransformInputData, converted by
 * TransformInputToOutputData into per-cell data, and one prefab child is built per output entry.
 * Input and output lists are kept index-aligned, so a click on cell i reports both the input item
 * and the output item at i. Subclasses override the conversion when the two types differ.
 */
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.injector.api;
using System;

namespace RalveZa
{
    public class DefaultListViewDataSource<TInputData, TOutputData, TView> : MonoBehaviour, IListViewDataSource<TInputData, TOutputData, TView> where TView: CellView<TOutputData>
    {
        [SerializeField]
        public GameObject defaultPrefab;

        public Action<TInputData> OnCellClickedInputData;

        public Action<TView, TOutputData> OnCellClickedOutputData;

        protected List<TInputData> _data;

        protected List<TOutputData> _outputData;

        protected List<TView> _viewList = new List<TView>();
        [Inject]
        public IInjectionBinder injectionBinder { get; set; }

        virtual public GameObject PrefabForIndex(int row)
        {
            return defaultPrefab;
        }

        virtual public TView ViewForIndex(int index, GameObject parent)
        {
            GameObject prefab = PrefabForIndex(index);

            TView item = NGUITools.AddChild(parent, prefab).GetComponent<TView>();
            injectionBinder.injector.Inject(item);
            // Relies on _outputData holding an entry at each index up to the output count.
            item.Init(_outputData[index]);
            OnCellSelected(item, index);
            _viewList.Add(item);

            return item;
        }

        virtual public void OnCellSelected(TView view, int index)
        {
            // The closure captures this view and index and reads both lists when the click
            // happens.
            view.OnSelectedAction = delegate
            {
                if(OnCellClickedInputData != null)
                    OnCellClickedInputData(GetData()[index]);
                    
                if(OnCellClickedOutputData != null)
                    OnCellClickedOutputData(view, GetOutputData()[index]);
            };
        }

        virtual public List<TInputData> GetData()
        {
            return _data;
        }

        virtual public List<TOutputData> GetOutputData()
        {
            return _outputData;
        }

        virtual public List<TInputData> TransformInputData(List<TInputData> input)
        {
			return input;
        }

		virtual public List<TOutputData> TransformInputToOutputData(List<TInputData> input)
        {
            // When both type arguments are the same, this returns the same list object, so
            // _outputData and _data point to one list; for unrelated types the cast yields null
            // and the subclass must override this.
            return input as List<TOutputData>;
        }

        virtual public void SetData(List<TInputData> data)
        {
            _data = TransformInputData(data);
            _outputData = TransformInputToOutputData(_data);
        }

        virtual public void AppendData(List<TInputData> data, int index = -1)
        {
            List<TInputData> newFilteredData = TransformInputData(data);
            // An index of -1 means append at the end; for example with 5 items the new ones are
            // inserted at 5.
            index = (index == -1)?_data.Count:index;
            _data.InsertRange(index, newFilteredData);

            List<TOutputData> newData = TransformInputToOutputData(newFilteredData);
            index = (index == -1)?_data.Count:index;
            // When the output list is the input list, the earlier InsertRange already added these
            // items, so inserting again would duplicate them.
            if (!ReferenceEquals(_outputData, _data))
                _outputData.InsertRange(index, newData);
        }

        virtual public List<TView> GetView()
        {
            return _viewList;
        }

        virtual public void ConfigureList(GameObject parent)
        {
            _viewList.Clear();
            // The number of views follows the output list, not the input list.
            for (int i = 0; i < GetOutputData().Count; i++)
            {
                ViewForIndex(i, parent);
            }
        }
    }
}
