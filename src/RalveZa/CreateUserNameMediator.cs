/*
 * Mediates the username and profile-picture setup screen. One frame after enabling, it hooks the
 * input field and presents the name entry, then the picture options, using the view's timed
 * delays. Submitting the input sends the trimmed name as an item update through the network
 * service, and only a successful response enables the name Done button. That button slides the
 * name UI out and the picture UI in. The picture Done button shows the approval indicator and,
 * after a delay, dispatches the confirmation signal, stores the name in the user model and
 * refreshes the info bar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace RalveZa
{
	public class CreateUserNameMediator : ListenerMediator
	{
		[Inject]
		public CreateUserNameView view { get; set; }

		[Inject]
		public IUserModel userModel {get; set;}
	    
		[Inject]
		public IMessageService messageService {get; set; }

	    [Inject]
	    public INetworkService networkService {get; set; }
		
		[Inject]
		public INavigationService navigationService {get; set; }

		[Inject]
		public UpdateInfoBarPlayerProfileSignal updateInfoBarPlayerProfileSignal {get; set;}

		[Inject]
		public UserNameConfirmedSignal	userNameConfirmedSignal { get; set; }

		[Inject]
		public GenericEnumTriggerEventSignal genericEnumTriggerEventSignal {get; set;}
		
		[Inject]
		public IPlayerProfileService playerProfileService { get; set; }
		
		[Inject]
		public IFriendsService friendsService { get; set; }

		protected override void OnEnable() {
			base.OnEnable ();
			StartCoroutine (Init ());
		}
		
		/// <summary>
		/// EventDelegate.Set replaces any onChange handlers, while Add appends to onSubmit.
		/// </summary>
		IEnumerator Init() {
			yield return null;
			view.nameInput.onValidate = Validate;
			EventDelegate.Add (view.nameInput.onSubmit, OnValidateName);
			EventDelegate.Set (view.nameInput.onChange, OnNameChanged);
	        view.approvalIndicatorGo.SetActive (false);
	       	
	        view.SetDoneButtonActive(false);
		    ClearScreen();
	        StartCoroutine (ShowNameEntryCoroutine());
		}
		
		/// <summary>
		/// Starts with the first picture option selected.
		/// </summary>
		void SetupProfilePictureOptions() {
			view.pictureSelection.SetPictureOptions(playerProfileService.GetProfilePictureIds());
			view.pictureSelection.SetPictureSelectedCallback(ProfilePictureSelected);
			view.pictureSelection.SetSelection(0);
		}
		
		void ClearScreen() {
			view.nameEntryTitle.HideView();
			view.nameEntryUI.HideView();
			view.pictureSelectTitle.HideView();
			view.pictureSelectUI.HideView();
		}
		
		/// <summary>
		/// With the default view timings the title appears after 0.3 s, the UI at 0.8 s and the
		/// picture options are set up at 1.3 s.
		/// </summary>
		IEnumerator ShowNameEntryCoroutine() {
			yield return new WaitForSeconds(view.initialDelay);
			view.nameEntryTitle.PresentView();
			yield return new WaitForSeconds(view.delayBetweenTitleAndUI);
			view.nameEntryUI.PresentView();
			yield return new WaitForSeconds(view.delayBetweenTitleAndUI);
			SetupProfilePictureOptions();
		}

		/// <summary>
		/// Without a name Done button nothing is registered, including the picture Done button.
		/// </summary>
		protected override void RegisterListeners() {
			if (view.nameInputDoneButton == null) {
				return;
			}
		    
			RegisterListener<BasicButtonView>(view.nameInputDoneButton.onClickedSignal, OnNameEntered);
			RegisterListener<BasicButtonView>(view.pictureSelectDoneButton.onClickedSignal, OnDone);
		}

		/// <summary>
		/// The index refers to the same id list that SetupProfilePictureOptions passed to the view.
		/// </summary>
		void ProfilePictureSelected(int index, Texture2D texture) {
			string profilePictureId = playerProfileService.GetProfilePictureIds()[index];
			playerProfileService.SetProfilePicture(profilePictureId);
		}
		
		/// <summary>
		/// Any edit hides the status and disables Done until the name is validated again.
		/// </summary>
		void OnNameChanged() {
			view.ClearStatusMessage();
			view.SetDoneButtonActive(false);
		}
		
		void OnValidateName() {
			Logger.Debug("Validating name: " + view.nameInput.value);
			view.SetStatusMessage("CREATE_USERNAME_VALIDATION", true);
		    
		    // Update the item.
		    UpdateItemRequestVO updateVO = 
		        new UpdateItemRequestVO(userModel.turboUserNameItem.item_id, view.nameInput.value.Trim());
		    updateVO.onSuccess = (response) => OnNameOK();
		    // On failure, the server's return_info is shown as an error and Done stays disabled.
		    updateVO.onFailure = (response) => { view.SetStatusMessage(response.return_info, true); view.SetDoneButtonActive(false); } ;
		    
		    networkService.ExecuteRequest(updateVO);
		}
		
		void OnNameOK() {
			view.statusLabel.gameObject.SetActive(false);
			view.SetDoneButtonActive(true);
		}
		
		void OnNameEntered(BasicButtonView button) {
			StartCoroutine(OnNameEnteredCoroutine());
		}
		
		IEnumerator OnNameEnteredCoroutine() {
			view.nameEntryTitle.HideView(true);
			view.nameEntryUI.HideView(true);
			yield return new WaitForSeconds(view.delayBetweenTitleAndUI);
			view.pictureSelectTitle.PresentView(true);
			yield return new WaitForSeconds(view.delayBetweenTitleAndUI);
			view.pictureSelectUI.PresentView(true);
		}
		
		void OnDone(BasicButtonView button) {
			StartCoroutine(FinishCoroutine());
		}
		
		public IEnumerator FinishCoroutine() {

			view.approvalIndicatorGo.SetActive (true);
			view.SetDoneButtonActive(false);

			yield return new WaitForSeconds(view.delayBeforeClosing) ;
			userNameConfirmedSignal.Dispatch();
			userModel.username = view.nameInput.value;
			updateInfoBarPlayerProfileSignal.Dispatch();
		}
		
		/// <summary>
		/// Returns every character unchanged, so no input filtering happens here.
		/// </summary>
		private char Validate(string text, int pos, char ch) { 
			return ch;
		}
	}
}
