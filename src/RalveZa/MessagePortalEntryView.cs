/*
 * Renders one news item in the message portal and reacts to its action button. Init must run after
 * injection. It fills the headline and body, where each paragraph id is localized and followed by
 * a newline. It also starts an image load, requests the product for "buynow" items, sets a
 * relative time label and subscribes to button and purchase signals. The action string chooses
 * both the button label key and what a press does: open the shop, log in with Facebook, open the
 * app store, dispatch a deep link or open a URL. A completed purchase hides the buy button.
 */
using Facebook.Unity;
using strange.extensions.mediation.impl;
using UnityEngine;
using strange.extensions.promise.impl;

namespace RalveZa
{
	public class MessagePortalEntryView : View
	{
		public UITexture image;
		public GameObject loadingIndicator;
		public LocalizedLabel headlineLabel;
		public LocalizedLabel textLabel;
		public BuyButtonView buyButton;
		public LocalizedLabel buttonLabel;
		public LocalizedLabel timeLabel;

		public InputDetectable buttonInputDetectable;

		private Promise<Texture> loadTexture;
		NewsItemVO currentNewsItem;

		[Inject] 
		public IResourceLoadingService<Texture> imageLoading { get; set; }

		[Inject]
		public IProductService productService {get;set;}

		[Inject]
		public PurchaseCompleteSignal purchaseCompleteSignal {get;set;}

		[Inject]
		public INavigationService navigationService {get;set;}

		[Inject]
		public IServerTimeService serverTimeService {get;set;}

		[Inject]
		public LoginSignal loginSignal {get;set;}

		[Inject]
		public DeepLinkSignal deepLinkSignal {get;set;}

		public void Init(NewsItemVO newsItem)
		{
			currentNewsItem = newsItem;
			string bodyText = string.Empty;

			foreach (var paragraph in newsItem.content_body_ids)
			{
				bodyText += Localization.Get(paragraph) + '\n';
			}

			headlineLabel.SetLabel(newsItem.content_title_id);
			textLabel.SetLabel(bodyText);

			buyButton.gameObject.SetActive(newsItem.action == "buynow");

			// The key is "NEWS_" plus the upper-cased action; for example, "buynow" gives
			// "NEWS_BUYNOW".
			buttonLabel.SetLabel("NEWS_" + newsItem.action.ToUpper());

			// Stays on until UpdateTexture runs, or is turned off at once when no image id is set.
			loadingIndicator.SetActive(true);

			if (newsItem.content_image_url_id != null)
			{
				// The image id is resolved through Localization to get the URL that is loaded.
				SetImageURL(Localization.Get(newsItem.content_image_url_id));
			}
			else
			{
				image.mainTexture = null;
				loadingIndicator.SetActive(false);
			}

			if(newsItem.action == "buynow" && newsItem.metadata.ContainsKey("product_entry_id"))
			{
				productService.RequestProductEntry(newsItem.metadata["product_entry_id"], null, OnProductReceived);
			}

			//Setup time.
			SetTimingLabel();

			//Also hookup the button.
			buttonInputDetectable.inputClickSignal.AddListener(OnButtonPressed);

			//Hookup input listening.
			purchaseCompleteSignal.AddListener(OnPurchaseComplete);
		}

		private void SetTimingLabel()
		{
			// The difference is read as milliseconds by the TimeSpan calls below.
			double timeSinceCreation = serverTimeService.GetServerTimeSinceEpoch() - currentNewsItem.date_created;

			int days = (int)System.TimeSpan.FromMilliseconds(timeSinceCreation).TotalDays;
			int hours = (int)System.TimeSpan.FromMilliseconds(timeSinceCreation).TotalHours;
			int minutes = (int)System.TimeSpan.FromMilliseconds(timeSinceCreation).TotalMinutes;

			int timeValue = 0;
			string timeDescriptor = string.Empty;

			// The largest whole unit above zero wins. For example, 259,200,000 ms gives days 3, so
			// "3 days ago"; 7,200,000 ms gives days 0 and hours 2, so "2 hours ago". Anything
			// under a minute shows "0 minutes ago".
			if(days > 0)
			{
				timeValue = days;
				timeDescriptor = "days";
			}
			else if(hours > 0)
			{
				timeValue = hours;
				timeDescriptor = "hours";
			}
			else
			{
				timeValue = minutes;
				timeDescriptor = "minutes";
			}

			timeLabel.SetLabel("{0} {1} ago", timeValue.ToString(), timeDescriptor);
		}

		private void SetImageURL(string url)
		{
			loadTexture = imageLoading.Load(url);
			// Until the promise resolves, the loading indicator stays visible and the previous
			// texture remains.
			loadTexture.Then(UpdateTexture);
		}

		private void UpdateTexture(Texture t)
		{
			image.mainTexture = t;
			loadingIndicator.SetActive(false);
		}

		private void OnProductReceived(GetProductEntryResponseVO productResponse, bool success)
		{
			if(!success || productResponse == null || productResponse.items == null)
			{
				Logger.Error("Bad news product!");
				return;
			}

			// If several entries come back, the last one sets the purchase data and the shown
			// price.
			foreach(ProductEntryVO entry in productResponse.items)
			{
				Logger.Info("Found product entry to buy in news item");
				buyButton.purchaseEntryData = new PurchaseEntryData(entry.id, entry.product_records, entry.price, 1);
				buyButton.purchaseButton.SetCostContent(entry.price);
			}
		}

		private void OnButtonPressed(InputDetectable input)
		{
			switch (currentNewsItem.action) 
			{
			case "open_view_shop_currency_hard":
				navigationService.PushModalView<ShopMenuView> (ViewId.SHOP);
				break;
			case "buynow":
				//The button itself handles this.
				break;
			case "connect_facebook":
				loginSignal.Dispatch(EnumAuthProvider.Facebook);
				break;
			case "open_appstore":
				NativeUtil.OpenAppStoreLink ();
				break;
			case "deeplink":
				// The deep link route comes only from metadata; without it, just a warning is
				// logged.
				if (currentNewsItem.metadata.ContainsKey ("route")) {
					UINavigationInfo linkInfo = new UINavigationInfo ();
					linkInfo.route = currentNewsItem.metadata ["route"];
					deepLinkSignal.Dispatch (linkInfo);
				} else {
					Logger.Warn ("News: No route to open!");
				}
				break;
			case "open_url":
				if (currentNewsItem.metadata.ContainsKey ("url"))
				{
					Application.OpenURL (currentNewsItem.metadata ["url"]);
				} else {
					Logger.Warn ("News: No url to open!");
				}
				break;
			default:
				Logger.Warn ("Unsupported Action: " + currentNewsItem.type);
				break;
			}
		}

		private void OnPurchaseComplete(System.Collections.Generic.List<ItemVO> items, bool success)
		{
			// Hide the purchase button so it cannot be clicked again.
			if(buyButton != null) {
				buyButton.gameObject.SetActive(false);
			}
		}
	}
}
