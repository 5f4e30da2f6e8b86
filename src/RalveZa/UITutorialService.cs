using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
	/// <summary>
	/// What the tutorial triggers do to the UI. A pointer sits on its target (a UI transform, or a
	/// world X/Y position) with its message, the localized text, on the side the direction names;
	/// the messages stack, so the last one shown is the first removed. Item and button states are
	/// parsed from their strings in any case.
	/// </summary>
	public class UITutorialService : IUITutorialService
	{
		private enum PointDirection
		{
			Up,
			Down,
			Left,
			Right
		}

		/// <summary>
		/// On and Off show or hide an item, or let a button take input or not; Normal, Excited
		/// and Transparent are a button's looks.
		/// </summary>
		private enum VisualState
		{
			On,
			Off,
			Normal,
			Excited,
			Transparent
		}

		/// <summary>
		/// How far the message sits from what it points at, in its parent's units.
		/// </summary>
		private const float MESSAGE_DISTANCE = 100f;

		private readonly Dictionary<Transform, GameObject> uiPointers = new Dictionary<Transform, GameObject>();
		private GameObject xyPointer;
		private readonly List<GameObject> messages = new List<GameObject>();
		// Whether each item was active before its first SetVisualState, for ResetVisualState.
		private readonly Dictionary<GameObject, bool> activeBeforeVisualState = new Dictionary<GameObject, bool>();

		public void PointAtUI(Transform other, string direction, string locKey)
		{
			GameObject pointer = CreatePointer(other.gameObject, direction, locKey);
			if (pointer == null)
			{
				return;
			}

			// A second pointer at the same transform replaces the first.
			RemovePointAtUI(other);
			uiPointers[other] = pointer;
		}

		public void PointAtXY(string direction, string locKey, float posX, float posY)
		{
			GameObject pointer = CreatePointer(null, direction, locKey);
			if (pointer == null)
			{
				return;
			}

			pointer.transform.position = new Vector3(posX, posY, 0f);
			RemovePointAtXY();
			xyPointer = pointer;
		}

		public void RemovePointAtUI(Transform other)
		{
			GameObject pointer;
			if (uiPointers.TryGetValue(other, out pointer))
			{
				uiPointers.Remove(other);
				UnityEngine.Object.Destroy(pointer);
			}
		}

		public void RemovePointAtXY()
		{
			if (xyPointer != null)
			{
				UnityEngine.Object.Destroy(xyPointer);
				xyPointer = null;
			}
		}

		public void RemoveTutorialMessage()
		{
			// Messages whose pointer is already gone are passed over.
			while (messages.Count > 0)
			{
				GameObject message = messages[messages.Count - 1];
				messages.RemoveAt(messages.Count - 1);
				if (message != null)
				{
					UnityEngine.Object.Destroy(message);
					return;
				}
			}
		}

		public void SetVisualState(GameObject go, string state)
		{
			VisualState visualState;
			if (go == null || !TryParseState(state, out visualState))
			{
				return;
			}

			if (visualState != VisualState.On && visualState != VisualState.Off)
			{
				Logger.Error("'" + state + "' is a button state; an item is On or Off.");
				return;
			}

			if (!activeBeforeVisualState.ContainsKey(go))
			{
				activeBeforeVisualState[go] = go.activeSelf;
			}

			go.SetActive(visualState == VisualState.On);
		}

		public void ResetVisualState(GameObject go)
		{
			bool wasActive;
			if (go == null || !activeBeforeVisualState.TryGetValue(go, out wasActive))
			{
				return;
			}

			activeBeforeVisualState.Remove(go);
			go.SetActive(wasActive);
		}

		public void SetButtonState(GameObject go, string state)
		{
			VisualState visualState;
			if (go == null || !TryParseState(state, out visualState))
			{
				return;
			}

			SetButtonState(go, visualState);
		}

		public void SetAllButtonsState(string state)
		{
			VisualState visualState;
			if (!TryParseState(state, out visualState))
			{
				return;
			}

			foreach (TurboButtonStates button in UnityEngine.Object.FindObjectsOfType<TurboButtonStates>())
			{
				SetButtonState(button.gameObject, visualState);
			}
		}

		public void SetScrollerToIndex(GameObject go, int index)
		{
			UICenterOnChild centerOnChild = FindCenterOnChild(go);
			if (centerOnChild != null)
			{
				centerOnChild.CenterOn(centerOnChild.transform.GetChild(index));
			}
		}

		public void SetScrollerToObject(GameObject go, GameObject targetObject)
		{
			UICenterOnChild centerOnChild = FindCenterOnChild(go);
			if (centerOnChild != null)
			{
				centerOnChild.CenterOn(targetObject.transform);
			}
		}

		/// <summary>
		/// The pointer, under the parent (at the top when null), and its message beside it.
		/// </summary>
		private GameObject CreatePointer(GameObject parent, string direction, string locKey)
		{
			PointDirection pointDirection;
			if (!Enum.TryParse(direction, true, out pointDirection))
			{
				Logger.Error("Unknown pointer direction '" + direction + "'; expected UP, DOWN, LEFT or RIGHT.");
				return null;
			}

			GameObject pointer = parent != null ? NGUITools.AddChild(parent) : new GameObject();
			pointer.name = "TutorialPointer";

			GameObject message = NGUITools.AddChild(pointer);
			message.name = "TutorialMessage";
			message.transform.localPosition = MessageOffset(pointDirection);
			message.AddComponent<UILabel>().text = Localization.Get(locKey);
			messages.Add(message);

			return pointer;
		}

		private static Vector3 MessageOffset(PointDirection direction)
		{
			switch (direction)
			{
				case PointDirection.Up:
					return new Vector3(0f, MESSAGE_DISTANCE, 0f);
				case PointDirection.Down:
					return new Vector3(0f, -MESSAGE_DISTANCE, 0f);
				case PointDirection.Left:
					return new Vector3(-MESSAGE_DISTANCE, 0f, 0f);
				default:
					return new Vector3(MESSAGE_DISTANCE, 0f, 0f);
			}
		}

		private static bool TryParseState(string state, out VisualState visualState)
		{
			if (!Enum.TryParse(state, true, out visualState))
			{
				Logger.Error("Unknown visual state '" + state + "'; expected on, off, normal, excited or transparent.");
				return false;
			}

			return true;
		}

		/// <summary>
		/// On and Off switch the button's collider, which its input comes through; the looks go
		/// to its TurboButtonStates.
		/// </summary>
		private static void SetButtonState(GameObject go, VisualState state)
		{
			if (state == VisualState.On || state == VisualState.Off)
			{
				Collider buttonCollider = go.GetComponent<Collider>();
				if (buttonCollider != null)
				{
					buttonCollider.enabled = state == VisualState.On;
				}
				return;
			}

			TurboButtonStates button = go.GetComponent<TurboButtonStates>();
			if (button == null)
			{
				Logger.Error("'" + go.name + "' has no TurboButtonStates to set to " + state + ".");
				return;
			}

			switch (state)
			{
				case VisualState.Normal:
					button.SetState(TurboButtonStates.ButtonState.Normal);
					break;
				case VisualState.Excited:
					button.SetState(TurboButtonStates.ButtonState.Excited);
					break;
				default:
					button.SetState(TurboButtonStates.ButtonState.Transparent);
					break;
			}
		}

		private static UICenterOnChild FindCenterOnChild(GameObject go)
		{
			UICenterOnChild centerOnChild = go != null ? go.GetComponentInChildren<UICenterOnChild>() : null;
			if (centerOnChild == null)
			{
				Logger.Error("No carousel (UICenterOnChild) under '" + (go != null ? go.name : "null") + "'.");
			}

			return centerOnChild;
		}
	}
}
