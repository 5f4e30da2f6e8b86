/*
 * Runs the GDPR consent screen. After config is ready, the screen is localized and hidden.
 * EnableGDPR stores the login response and shows the disclaimer. Decline and return swap between
 * the disclaimer and decline pages. Confirming creates a GDPR_ACCEPTED inventory item over the
 * network, and only on success is the screen hidden and the stored login response dispatched.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
	public class GDPRMediator : ListenerMediator
	{
		[Inject] public GDPRView view { get; set; }
		[Inject] public GDPRConfirmedSignal gdprConfirmedSignal { get; set; }
		[Inject] public IInventoryService inventoryService { get; set; }
		[Inject] public INetworkService networkService { get; set; }

		/// <summary>
		/// Null until EnableGDPR runs; it is passed on unchanged through gdprConfirmedSignal.
		/// </summary>
		private LoginResponseVO _loginResponseVO;
		private string viewedItemId = string.Empty;

		protected override void OnConfigReady()
		{
			Logger.Log("GDPR MEDIATOR READY");
			// The true argument includes inactive children, so labels on the hidden pages are
			// localized too.
			TurboLocalize[] sheetsToLocalize = view.contents.GetComponentsInChildren<TurboLocalize>(true);
			foreach (TurboLocalize sheet in sheetsToLocalize)
			{
				sheet.OnLocalize();
			}
			view.contents.SetActive(false);
			view.disclaimerPage.SetActive(false);
			view.declinePage.SetActive(false);
		}

	    protected override void RegisterListeners()
	    {
	        base.RegisterListeners();

			RegisterListener<BasicButtonView> (view.confirmButton.onClickedSignal, OnConfirmed);
			RegisterListener<BasicButtonView> (view.declineButton.onClickedSignal, OnDeclined);
			RegisterListener<BasicButtonView> (view.tosButton.onClickedSignal, OnTOS);
			RegisterListener<BasicButtonView> (view.privacyButton.onClickedSignal, OnPrivacyPolicy);
			RegisterListener<BasicButtonView> (view.returnButton.onClickedSignal, OnReturn);
		}

		public void EnableGDPR(LoginResponseVO loginResponseVO)
		{
			// Make sure all labels are up to date
			TurboLocalize[] sheetsToLocalize = view.contents.GetComponentsInChildren<TurboLocalize>(true);
			foreach (TurboLocalize sheet in sheetsToLocalize)
			{
				sheet.OnLocalize();
			}

			_loginResponseVO = loginResponseVO;
			view.contents.SetActive(true);
			view.disclaimerPage.SetActive(true);
		}

		private void OnConfirmed(BasicButtonView input)
		{
			Logger.Log("GDPR CONFIRMED");
			CreateGDPRItem ();
		}

		private void OnDeclined(BasicButtonView input)
		{
			Logger.Log("GDPR DECLINED");
			view.disclaimerPage.SetActive(false);
			view.declinePage.SetActive(true);
		}

		private void OnTOS(BasicButtonView input)
		{
			Logger.Log("TOS LINK");
			Application.OpenURL(GameProperties.supportTermsOfServiceUrl);
		}

		private void OnPrivacyPolicy(BasicButtonView input)
		{
			Logger.Log("PRIVACY POLICY LINK");
			Application.OpenURL(GameProperties.supportPrivacyPolicyUrl);
		}

		private void OnReturn(BasicButtonView input)
		{
			Logger.Log("GDPR DECLINED -- DISCLAIMER RETURN");
			view.disclaimerPage.SetActive(true);
			view.declinePage.SetActive(false);
		}

		private void CreateGDPRItem()
		{
			// When an item with this tag is already in the inventory cache, no request is sent,
			// the screen stays visible and no signal is dispatched.
			ItemVO gdprItem = inventoryService.GetItemByTagId (InventoryCategory.GDPR_ACCEPTED.id);

			if (gdprItem == null)
			{
				Logger.Debug("Creating gdpr data item");
				// The item carries the GDPR tag, the value 1 and the JSON text "[]" from
				// serializing an empty list.
				var request = new CreateItemRequestVO(new List<string>() {InventoryCategory.GDPR_ACCEPTED.id}, 1, Newtonsoft.Json.JsonConvert.SerializeObject(new List<string>()));
				request.onSuccess = response =>
				{
					// The new items are cached before the signal fires, so listeners already see
					// the accepted item in the inventory.
					inventoryService.AddItemsToCache(response.items);
					view.contents.SetActive(false);
					gdprConfirmedSignal.Dispatch (_loginResponseVO);
				};
				request.onFailure = (response) =>
				{
					// On failure the screen stays open, so the user can press confirm again.
					Logger.Error ("Failed to create gdpr data object: " + response.error);
				};
				networkService.ExecuteRequest(request);
			}
		}

	}
}
