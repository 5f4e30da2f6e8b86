/*
 * Scales an item up when its button is selected and raises the depth of its child widgets and
 * panels by depthOffset. Awake records each child's original depth, so SetSelected can raise the
 * depths and later restore the exact values. Selecting raises the depths at once. Deselecting
 * restores them only after the shrink tween finishes, so the item stays on top while it shrinks.
 * Shadow tweeners play forward on select and in reverse on deselect.
 */
namespace RalveZa
{
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using strange.extensions.mediation.impl;

	public class ButtonSelectedScalerView : View
	{
		public Transform itemToScale;

		public float selectedScale = 1.2f;
		public int depthOffset = 10;
		public float moveDuration = .1f;
		public bool updateWidgetDepth = true;
		public bool updatePanelDepth = true;

		public Transform shadowGroup;
		private GoTween scaleTween;
		private bool isSelected;

		List<UIWidget> widgets = new List<UIWidget>();
		Dictionary<UIWidget, int> widgetDepths = new Dictionary<UIWidget, int>();
		List<UIPanel> panels = new List<UIPanel>();
		Dictionary<UIPanel, int> panelDepths = new Dictionary<UIPanel, int>();

		private List<UITweener> shadowTweeners = new List<UITweener>();

		protected override void Awake()
		{
			base.Awake();

			widgets = updateWidgetDepth ? gameObject.GetComponentsInChildren<UIWidget>(true).ToList() : widgets;
			panels = updatePanelDepth ? gameObject.GetComponentsInChildren<UIPanel>(true).ToList() : panels;

			if(shadowGroup != null)
				shadowTweeners = shadowGroup.GetComponentsInChildren<UITweener>(true).ToList();

			foreach(UIWidget w in widgets)
				widgetDepths[w] = w.depth;

			foreach(UIPanel p in panels)
				panelDepths[p] = p.depth;

			foreach(UITweener t in shadowTweeners)
			{
				t.ResetToBeginning();
				t.duration = moveDuration;
				t.enabled = false;
			}
		}

		public void SetSelected(bool selected)
		{
			// Repeated calls with the same state do nothing, so UpdateValues can call this on
			// every refresh.
			if(isSelected == selected)
				return;

			isSelected = selected;

			// The previous tween is paused so two scale tweens never run on the item at once.
			if(scaleTween != null) scaleTween.pause();

			scaleTween = itemToScale.scaleTo(moveDuration, selected ? selectedScale : 1.0f);

			if(selected)
			{
				foreach(UITweener t in shadowTweeners)
				{
					t.ResetToBeginning();
					t.PlayForward();
				}

				UpdateDepth(selected);
			}
			else
			{
				foreach(UITweener t in shadowTweeners)
				{
					t.tweenFactor = 1.0f;
					t.PlayReverse();
				}

				scaleTween.setOnCompleteHandler(c => 
				{
					UpdateDepth(selected);
				});
			}
		}

		void UpdateDepth(bool selected)
		{
			foreach(UIWidget w in widgets)
				w.depth = selected ? widgetDepths[w] + depthOffset : widgetDepths[w];

			foreach(UIPanel p in panels)
			{
				p.depth = selected ? panelDepths[p] + depthOffset : panelDepths[p];
				p.SetDirty();
			}
		}
	}
}
