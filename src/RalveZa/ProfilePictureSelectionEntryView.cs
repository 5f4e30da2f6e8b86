using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa {
	public class ProfilePictureSelectionEntryView : View {
		public UITexture image;
		public BasicButtonView button;
		public GameObject loadingIndicator;
		public Texture2D defaultImage;

		[Inject]
		public IFriendsService friendsService { get; set; }

		/// <summary>
		/// Shows the default image and the spinner until the download finishes.
		/// </summary>
		public void LoadImage(string url) {
			image.mainTexture = defaultImage;
			loadingIndicator.SetActive(true);
			loadingIndicator.SetActive(true);
			StartCoroutine(LoadImageCoroutine(url));
		}

		//this gets this crazy because the service isn't initialized yet when this view asks for this request. It will be soon, but all services are collected in a blob down in an adapterView, which is why
		private IEnumerator LoadImageCoroutine(string pictureName) {
			while (friendsService == null) {
				yield return null;
			}
			string url = GameProperties.profilePicturePath+pictureName;
			// Passes an empty user id and false, so this is a plain picture load that is not tied
			// to any player.
			friendsService.UpdateProfilePicture(OnProfilePictureUpdated, url, string.Empty, false);
		}

		private void OnProfilePictureUpdated(Texture2D texture) {
			image.mainTexture = texture;
			loadingIndicator.SetActive(false);
		}
	}
}
