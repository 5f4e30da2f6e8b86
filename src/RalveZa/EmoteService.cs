/*
 * Sends and receives in-battle emotes over the battle network and shows them locally. Each Send
 * method serializes a typed payload to JSON and wraps it in an EmoteMessageVO. That message is
 * serialized again into a BattleNetworkMessage of type Emote, and every Send method except
 * SendEmoteId then plays the same payload locally. Incoming messages arrive through the battle
 * network message signal, which is subscribed at PostConstruct. The handler unwraps the inner
 * payload by its emote type and routes it to the matching Play method. Both directions are gated
 * by IsEmotesEnabled.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RalveZa
{
	public class EmoteService : IEmoteService
	{
		[Inject]
		public IComponentDataProvider componentsData { get; set; }
		
		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }

		[Inject]
		public IBattleNetworkService battleNetworkService { get; set; }

		[Inject]
		public BattleNetworkMessageSignal battleNetworkMessageSignal { get; set; }

		[Inject]
		public IUnitModelFactory unitModelFactory { get; set; }

		[Inject]
		public IPlayerCommandService playerCommandService { get; set; }

		[Inject]
		public ShowUnitEmoteSignal showUnitEmoteSignal { get; set; }
		
		[Inject]
		public ShowOpponentChatSignal showOpponentChatSignal { get; set; }
		
		/// <summary>
		/// Built on the first GetEmotes call and kept afterwards; it holds the components whose
		/// type equals the emote type id.
		/// </summary>
		private List<EmoteComponentVO> cachedEmotes;
		/// <summary>
		/// Local toggle, flipped by EnableEmotes and DisableEmotes; it starts enabled.
		/// </summary>
		private bool isEnabled = true;

		[PostConstruct]
		public void PostConstruct()
		{
			RegisterListeners();
		}

		/// <summary>
		/// Virtual, so a subclass can change which signals are listened to.
		/// </summary>
		protected virtual void RegisterListeners()
		{
			battleNetworkMessageSignal.AddListener(OnMessageReceivedAsReceiver);
		}

		public void EnableEmotes()
		{
			isEnabled = true;
		}

		public void DisableEmotes()
		{
			isEnabled = false;
		}

		public bool IsEmotesEnabled()
		{
			// Emotes run only when the global skip flag is off and the local toggle is on.
			return !GameProperties.skipEmotes && isEnabled;
		}

		public List<EmoteComponentVO> GetEmotes()
		{
			// After the first call the same list instance is returned, so later changes to
			// componentsData are not picked up.
			if(cachedEmotes != null)
			{
				return cachedEmotes;
			}
			
			cachedEmotes = new List<EmoteComponentVO>();

			foreach(ComponentVO c in componentsData)
			{
				if(c.type == ComponentType.EMOTE.id)
				{
					// The as cast yields null for a component with the emote type id that is not
					// an EmoteComponentVO, and that null is still added.
					var ec = c as EmoteComponentVO;
					
					cachedEmotes.Add(ec);
				}
			}
			
			return cachedEmotes;
		}

		/// <summary>
		/// Only Emote messages are handled here, and for any other message type the callback is not
		/// invoked by this listener.
		/// </summary>
		private void OnMessageReceivedAsReceiver(BattleNetworkMessage battleNetworkMessage, Action action)
		{
			switch(battleNetworkMessage.messageType)
			{
				case BattleNetworkMessageType.Emote:
				{
					var dataVo = battleNetworkMessage.GetData<EmoteMessageVO>();

					HandleEmoteReceived(dataVo);

					// Runs after handling, even when HandleEmoteReceived returned early because
					// emotes are disabled.
					action();
					
					break;
				}
			}
		}

		/// <summary>
		/// Drops the emote while emotes are disabled. Otherwise it deserializes emoteData as the
		/// payload type named by emoteType. A null result skips playback, and an emote type not
		/// listed here does nothing.
		/// </summary>
		private void HandleEmoteReceived(EmoteMessageVO emoteMessage)
		{
			if(!IsEmotesEnabled())
			{
				return;
			}
			
			if(emoteMessage.emoteType == EmoteType.Unit)
			{
				var unitEmoteNetworkData = JsonConvert.DeserializeObject<UnitEmoteNetworkDataVO>(emoteMessage.emoteData);

				if(unitEmoteNetworkData != null)
				{
					PlayUnitEmote(unitEmoteNetworkData);
				}
			}
			else if(emoteMessage.emoteType == EmoteType.Player)
			{
				var playerEmoteNetworkData = JsonConvert.DeserializeObject<PlayerEmoteNetworkDataVO>(emoteMessage.emoteData);

				if(playerEmoteNetworkData != null)
				{
					PlayPlayerEmote(playerEmoteNetworkData);
				}
			}
			else if(emoteMessage.emoteType == EmoteType.Debug)
			{
				var debugEmoteNetworkData = JsonConvert.DeserializeObject<DebugEmoteNetworkDataVO>(emoteMessage.emoteData);

				if(debugEmoteNetworkData != null)
				{
					PlayDebugEmote(debugEmoteNetworkData);
				}
			}
			else if(emoteMessage.emoteType == EmoteType.EmoteId)
			{
				var emoteNetworkData = JsonConvert.DeserializeObject<EmoteIdNetworkDataVO>(emoteMessage.emoteData);

				if(emoteNetworkData != null)
				{
					PlayEmoteId(emoteNetworkData);
				}
			}
		}

		public void SendUnitEmote(UnitModel unit, EmoteComponentModel emoteComponent)
		{
			if(!IsEmotesEnabled())
			{
				return;
			}
			
			// Carries only the unit uid and emote component id, which PlayUnitEmote resolves back
			// through unitModelFactory on both ends.
			var unitEmote = new UnitEmoteNetworkDataVO(unit.uid, emoteComponent.id);

			string unitEmoteString = JsonConvert.SerializeObject(unitEmote);

			var emoteMessage = new EmoteMessageVO(EmoteType.Unit, unitEmoteString);

			// The message body is the JSON of the EmoteMessageVO, whose emoteData field is itself
			// a JSON string, so the receiver deserializes twice.
			string emoteIdNetworkDataString = JsonConvert.SerializeObject(emoteMessage);
			
			battleNetworkService.SendMessage(new BattleNetworkMessage(BattleNetworkMessageType.Emote, emoteIdNetworkDataString));
			
			// Played after sending, so the sender also sees its own emote.
			PlayUnitEmote(unitEmote);
		}
		
		public void SendLocalPlayerEmote(EmoteComponentModel emoteComponent)
		{
			if(!IsEmotesEnabled())
			{
				return;
			}
			
			var playerEmote = new PlayerEmoteNetworkDataVO(emoteComponent.id);

			string emoteNetworkDataString = JsonConvert.SerializeObject(playerEmote);

			var emoteMessage = new EmoteMessageVO(EmoteType.Player, emoteNetworkDataString);

			string emoteIdNetworkDataString = JsonConvert.SerializeObject(emoteMessage);
			
			battleNetworkService.SendMessage(new BattleNetworkMessage(BattleNetworkMessageType.Emote, emoteIdNetworkDataString));
			
			PlayPlayerEmote(playerEmote);
		}

		/// <summary>
		/// Unlike the other Send methods, nothing is played locally; the receiving side shows it
		/// through the opponent chat signal.
		/// </summary>
		public void SendEmoteId(string emoteId)
		{
			if(!IsEmotesEnabled())
			{
				return;
			}

			var emoteNetworkData = new EmoteIdNetworkDataVO(emoteId);

			string emoteIdNetworkDataString = JsonConvert.SerializeObject(emoteNetworkData);

			var emoteMessage = new EmoteMessageVO(EmoteType.EmoteId, emoteIdNetworkDataString);

			string emoteMessageData = JsonConvert.SerializeObject(emoteMessage);

			battleNetworkService.SendMessage(new BattleNetworkMessage(BattleNetworkMessageType.Emote, emoteMessageData));
		}

		public void SendDebugEmote(string message)
		{
			if(!IsEmotesEnabled())
			{
				return;
			}
			
			var debugEmote = new DebugEmoteNetworkDataVO(message);

			string emoteNetworkDataString = JsonConvert.SerializeObject(debugEmote);

			var emoteMessage = new EmoteMessageVO(EmoteType.Debug, emoteNetworkDataString);

			string emoteMessageData = JsonConvert.SerializeObject(emoteMessage);

			battleNetworkService.SendMessage(new BattleNetworkMessage(BattleNetworkMessageType.Emote, emoteMessageData));
			
			PlayDebugEmote(debugEmote);
		}

		/// <summary>
		/// Does nothing when the unit id is unknown or the unit has no emote component with that
		/// id.
		/// </summary>
		private void PlayUnitEmote(UnitEmoteNetworkDataVO emoteNetworkData)
		{
			var unit = unitModelFactory.GetModel(emoteNetworkData.unitId);
			
			if(unit != null)
			{
				var emoteComponent = unit.GetComponent<EmoteComponentModel>(emoteNetworkData.emoteId);
				
				if(emoteComponent != null)
				{
					showUnitEmoteSignal.Dispatch(unit, emoteComponent);
				}
			}
		}
		
		/// <summary>
		/// Player emotes have no local display; received and sent ones end here.
		/// </summary>
		private void PlayPlayerEmote(PlayerEmoteNetworkDataVO emoteNetworkData)
		{
		}
		
		private void PlayEmoteId(EmoteIdNetworkDataVO emoteNetworkData)
		{
			showOpponentChatSignal.Dispatch(emoteNetworkData.message);
		}
		
		private void PlayDebugEmote(DebugEmoteNetworkDataVO emoteNetworkData)
		{
			Logger.Log("PlayDebugEmote: " + emoteNetworkData.message);
		}
	}
}
