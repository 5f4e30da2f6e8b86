/*
 * Base classes for list cells, each forwarding a click on its cellInput to OnSelectedAction by
 * subscribing in Start and unsubscribing in OnDestroy. The non-generic form has a parameterless
 * Init, while CellView<TData> passes the cell's data to Init.
 */
using System;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public abstract class CellView : View
	{
		public InputDetectable cellInput;
		public Action OnSelectedAction;
		
		protected override void Start()
		{
			base.Start();
			cellInput.inputClickSignal.AddListener(OnCellClicked);
		}
		
		protected override void OnDestroy()
		{
			cellInput.inputClickSignal.RemoveListener(OnCellClicked);
			base.OnDestroy();
		}

		public void OnCellClicked(InputDetectable inputDetectable)
		{
			Select();
		}
		
		public void Select()
		{
			if (OnSelectedAction != null)
			{
				OnSelectedAction();
			}
		}

		public abstract void Init();
	}

	public abstract class CellView<TData> : View
	{
		public InputDetectable cellInput;
		public Action OnSelectedAction;

		protected override void Start()
		{
			base.Start();
			// The subscription uses cellInput as it stands at Start, so a later change to the
			// field is not wired up; a null field means a click never selects the cell.
			if (cellInput != null)
			{
				cellInput.inputClickSignal.AddListener(OnCellClicked);
			}
		}

		protected override void OnDestroy()
		{
			if (cellInput != null)
			{
				cellInput.inputClickSignal.RemoveListener(OnCellClicked);
			}
			base.OnDestroy();
		}

		public void OnCellClicked(InputDetectable inputDetectable)
		{
			Select();
		}

		public void Select()
		{
			if (OnSelectedAction != null)
			{
				OnSelectedAction();
			}
		}

		public abstract void Init(TData data);
	}
}
