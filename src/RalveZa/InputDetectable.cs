/*
 * Turns input callbacks (press, click, double click, select, drag, drop, text and key) into typed
 * signals that carry this component, so mediators can subscribe per widget. Each callback
 * dispatches one signal; press and select pick between two signals based on their flag. A click is
 * also reported to analytics under a path built from the names of the object's grandparent, parent
 * and the object itself.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
	public class InputDetectable : View
	{
		public GameObject forwardToTarget;
		public readonly InputDownSignal inputDownSignal = new InputDownSignal();
		public readonly InputUpSignal inputUpSignal = new InputUpSignal();
		public readonly InputReleaseSignal inputReleaseSignal = new InputReleaseSignal();
		public readonly InputClickSignal inputClickSignal = new InputClickSignal();
		public readonly InputDoubleClickSignal inputDoubleClickSignal = new InputDoubleClickSignal();
		public readonly InputSelectSignal inputSelectSignal = new InputSelectSignal();
		public readonly InputDeselectSignal inputDeselectSignal = new InputDeselectSignal();
		public readonly InputDragSignal inputDragSignal = new InputDragSignal();
		public readonly InputDragStartedSignal inputDragStartSignal = new InputDragStartedSignal();
		public readonly InputDragEndedSignal inputDragEndedSignal = new InputDragEndedSignal();
		public readonly InputDropSignal inputDropSignal = new InputDropSignal();
		public readonly InputTextSignal inputTextSignal = new InputTextSignal();
		public readonly InputKeySignal inputKeySignal = new InputKeySignal();

		[Inject]
		public IAnalyticsService analyticsService { get; set; }

		public void OnPress(bool isDown)
		{
			if (isDown)
			{
				inputDownSignal.Dispatch(this);
			}
			else
			{
				inputReleaseSignal.Dispatch(this);
			}
		}

		public void OnClick()
		{
			// A click fires the up signal and then the click signal; a press ending reaches
			// OnPress(false) instead, which fires the release signal.
			inputUpSignal.Dispatch(this);
			inputClickSignal.Dispatch(this);
			TrackClicks(gameObject);
		}

		public void OnDoubleClick()
		{
			inputDoubleClickSignal.Dispatch(this);
		}

		public void OnSelect(bool selected)
		{
			if (selected)
			{
				inputSelectSignal.Dispatch(this);
			}
			else
			{
				inputDeselectSignal.Dispatch(this);
			}
		}

		public void OnDrag(Vector2 delta)
		{
			inputDragSignal.Dispatch(this, delta);
		}

		public void OnDragOut()
		{
		}

		public void OnDragEnd()
		{
			inputDragEndedSignal.Dispatch(this);
		}

		public void OnDragStart()
		{
			inputDragStartSignal.Dispatch(this);
		}

		public void OnDrop(GameObject drag)
		{
			inputDropSignal.Dispatch(this, drag);
		}

		public void OnInput(string text)
		{
			inputTextSignal.Dispatch(this, text);
		}

		public void OnKey(KeyCode key)
		{
			inputKeySignal.Dispatch(this, key);
		}

		private void TrackClicks(GameObject go)
		{
			string buttonClickIdentifier = GenerateButtonClickIdentifier(go);
			// A record is sent only when an analytics service was injected, but the identifier is
			// built either way.
			if (analyticsService != null)
				analyticsService.SendRecord(new ButtonClickAnalyticsRecord(buttonClickIdentifier), EAnalyticsRecordFilter.Turbo, false, AnalyticsMessageTypeFilter.Buttons);
		}

		/// <summary>
		/// Joins up to two ancestor names and the object's own name with backslashes; for example,
		/// Send under Window under Chat gives "Chat\Window\Send". A root object gives just its
		/// name, and a null object gives an empty string.
		/// </summary>
		private string GenerateButtonClickIdentifier(GameObject go)
		{
			string identifier = string.Empty;
			if (go != null)
			{
				string name = string.Empty;
				string grandparentName = string.Empty;
				Transform parent = go.transform.parent;
				if (parent != null)
				{
					Transform grandparent = parent.parent;
					if (grandparent != null)
					{
						grandparentName = grandparentName + grandparent.name + "\\";
					}
					grandparentName = grandparentName + parent.name + "\\";
				}
				name = go.name;
				identifier = grandparentName + name;
			}
			return identifier;
		}
	}
}
