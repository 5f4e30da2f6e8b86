/*
 * Shows one received item in a popup, filling its count, image and name from the product catalog.
 * The brick set is hidden while the popup is up, and the OK button hides the popup again. An
 * enabled flag, switched by a signal, decides whether an item is shown. An item that arrives while
 * receiving is disabled is kept in a single cached slot and shown once receiving is enabled again.
 * The pickup sound info is looked up once and kept in a static field that every instance shares.
 */
namespace RalveZa
{
	using Newtonsoft.Json;
	using strange.extensions.injector.api;
	using strange.extensions.mediation.impl;
	using RalveZa;

	public class RewardReceiveMediator : ListenerMediator
	{

		#region Injects

		[Inject]
		public RewardReceiveView view {get; set;}
		
		[Inject]
		public IAudioService audioService { get; set; }

		[Inject]
		public IProductCatalogDataProvider productCatalogData { get; set; }

		[Inject]
		public RewardReceiveSignal rewardReceiveSignal { get; set; }

		[Inject]
		public RewardReceivedEnabledSignal rewardReceivedEnabledSignal { get; set; }

		[Inject]
		public BrickSetVisibilitySignal brickSetVisibilitySignal { get; set; }

		[Inject]
		public IBundledTexturesLibrary bundledTextureLib { get; set; }

		[Inject]
		public ITravelTrailsService travelTrailsService { get; set; }

		[Inject]
		public IQuestService questService { get; set; }

		#endregion

		#region Private members

		private ItemVO cachedItem;

		private bool isEnabled = true;

		private bool brickWasVisible;

		private static AudioInfoVO audioInfo;

		#endregion

		#region Listener registration

		protected override void RegisterListeners ()
		{
			base.RegisterListeners ();

			RegisterListener (view.okButton.onClickedSignal, OnOkButtonClicked);
			RegisterListener (rewardReceivedEnabledSignal, OnRewardReceivedEnabled);
            RegisterListener(view.presentable.onPresenting, OnPresenting);
        }

		#endregion
		 
		#region Listener callbacks
		
		private void OnOkButtonClicked(BasicButtonView button)
		{
			// Disabled before hiding so further clicks during the hide cannot repeat it;
			// OnRewardReceived enables it again for the next reward.
			view.okButton.SetButtonEnabled(false);
			view.presentable.HideView();
			if (brickWasVisible) {
				brickSetVisibilitySignal.Dispatch (true);
			}
		}

		private void OnPresenting()
        {
            if (audioService.GetMusicActive())
            {
                // Plays only while music is active; the audio info is fetched only while the
                // static field is still null, then reused on every later presentation by any
                // instance.
                audioService.PlayFX(audioInfo = audioInfo != null ? audioInfo : audioService.GetAudioInfo(FXAudioInfo.Common_GetItem));
            }
        }
		
		private void OnRewardReceived(ItemVO item)
		{
			// Only one item is kept: a second item that arrives while disabled replaces the first.
			if(!isEnabled)
			{
				cachedItem = item;
				return;
			}

			SetupRewardVisuals(item);

			// The brick set is hidden before presenting; the OK handler dispatches true to show it
			// again only when brickWasVisible is set.
			brickSetVisibilitySignal.Dispatch (false);
			view.okButton.SetButtonEnabled(true);
			view.presentable.PresentView();
		}
		
		private void OnRewardReceivedEnabled(bool enabled)
		{
			Logger.Debug("Reward receiving set to: " + enabled);
			isEnabled = enabled;
			
			// isEnabled is already true here, so OnRewardReceived shows the cached item instead of
			// caching it again, and the slot is then cleared.
			if(enabled && cachedItem != null)
			{
				OnRewardReceived(cachedItem);
				cachedItem = null;
			}
		}
		#endregion

		#region Private functions

		private void SetupRewardVisuals(ItemVO item)
		{
			if(item == null)
			{
				Logger.Error("Invalid item received!");
				return;
			}

			// quantity is cast to int before it reaches the count label.
			view.SetCount((int)item.quantity);
			
			// Gacha items are matched by a template id that contains the category id, and are
			// shown from their own catalog entry. Quest items are matched by tag ids, and are
			// shown as the first entry of the first reward record, read from the JSON in
			// item.data. If that reward is not in the catalog, the image and name keep whatever
			// was set before.
			if(item.template_id.Contains(InventoryCategory.GACHA.id))
			{
				var product = productCatalogData[item.template_id];
				view.rewardImageView.SetImage(product.image_url, bundledTextureLib);
				view.rewardNameLabel.SetLabel(product.name);
			}
			else if(item.tag_ids.Contains(InventoryCategory.QUEST_MANAGER.id))
			{
				QuestVO quest = JsonConvert.DeserializeObject<QuestVO>(item.data);
				if(productCatalogData.ContainsKey(quest.reward_records[0][0].id))
				{
					var product = productCatalogData[quest.reward_records[0][0].id];
					view.rewardImageView.SetImage(product.image_url, bundledTextureLib);
					view.rewardNameLabel.SetLabel(product.name);
				}
			}
		}
		#endregion
	}

	public class RewardReceiveView : View
	{
		[Inject]
		public IInjectionBinder injectionBinder {get; set;}

		#region Inspector
		public BasePresentableView presentable;
		public BasicButtonView okButton;
		public LocalizedLabel rewardNameLabel;
		public BundledImageView rewardImageView;
		public LocalizedLabel countLabel;
		#endregion

		#region Public functions
		public void SetRewardName(string name)
		{
			rewardNameLabel.SetLabel(name);
		}

		public void SetCount(int count)
		{
			countLabel.SetLabel("x" + count);
			// The label is shown only for counts above one: 3 shows "x3", while 1 sets "x1" but
			// hides it.
			countLabel.gameObject.SetActive(count > 1);
		}
		#endregion
	}
}
