/*
 * Picture picker. SetPictureOptions builds one entry per picture id in a grid, starts each image
 * loading and listens to each entry's button. A click maps the button back to its index, moves the
 * selection indicator onto that entry, and passes the index and the entry's current texture to the
 * registered callback. The buttons and entries lists keep the order in which the grid's children
 * were added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa {
	public class ProfilePictureSelectionView : strange.extensions.mediation.impl.View {
		public GameObject contents;
		public UIGrid optionsGrid;
		private List<BasicButtonView> buttons = new List<BasicButtonView>();
		public GameObject pictureEntryPrefab;
		public Transform selectedIndicator;
		/// <summary>
		/// A BasePresentableView on contents is used when one exists. Otherwise the contents object
		/// is activated or deactivated directly.
		/// </summary>
		public void SetVisible(bool visible) {
            var presentable = contents.GetComponent<BasePresentableView>();
            if (presentable != null) {
                presentable.SetVisible(visible, true);
            } else {
                contents.SetActive(visible);
            }
		}

		public void SetSelection(int index) {
			if (selectedIndicator != null) {
				// index is used as a grid child index, so this depends on the grid's children
				// being in the same order as entries.
				selectedIndicator.position = optionsGrid.transform.GetChildren()[index].position;
				StartCoroutine(ReiterateSelection(index));
			}
			if (pictureSelectedCallback != null) {
				// The texture passed is whatever the entry shows at that moment. It can still be
				// the default image if that entry's download has not finished.
				pictureSelectedCallback(index, (Texture2D)entries[index].image.mainTexture);
			}
		}
		private System.Collections.IEnumerator ReiterateSelection(int index) {
			yield return null; //need one frame to let the grid do its layout first
			selectedIndicator.position = optionsGrid.transform.GetChildren()[index].position;
		}

		private Action<int, Texture2D> pictureSelectedCallback;
		public void SetPictureSelectedCallback(Action<int, Texture2D> callback) {
			this.pictureSelectedCallback = callback;
		}

		private List<string> currentOptions;
		private List<ProfilePictureSelectionEntryView> entries = new List<ProfilePictureSelectionEntryView>();
		public void SetPictureOptions(List<string> options) {
			// This compares list references, not contents, so passing the same instance again
			// keeps the current entries.
			if (this.currentOptions == options) {
				return;
			}
			this.currentOptions = options;
			optionsGrid.transform.DestroyAllChildren();
			buttons.Clear();
			entries.Clear();
			foreach (var option in options) {
				GameObject newEntry = optionsGrid.gameObject.AddChild(pictureEntryPrefab);
				ProfilePictureSelectionEntryView entryView = newEntry.GetComponent<ProfilePictureSelectionEntryView>();
				entryView.LoadImage(option);
				entryView.button.onClickedSignal.AddListener(OnPictureSelected);
				entries.Add(entryView);
				buttons.Add(entryView.button);
			}
			optionsGrid.repositionNow = true;
		}

		public void OnPictureSelected(BasicButtonView button) {
			SetSelection(buttons.IndexOf(button));
		}
	}
}
