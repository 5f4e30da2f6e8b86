/*
 * Emote contract: switches emotes on and off, sends unit, local player, id and debug emotes, and
 * lists the available emotes.
 */
using System.Collections.Generic;

namespace RalveZa
{
		public interface IEmoteService
		{
				void EnableEmotes();
				
				void DisableEmotes();
				
				bool IsEmotesEnabled();
				
				void SendUnitEmote(UnitModel unit, EmoteComponentModel emoteComponent);
				
				void SendLocalPlayerEmote(EmoteComponentModel emoteComponent);
				
				void SendEmoteId(string message);
				
				void SendDebugEmote(string message);

				List<EmoteComponentVO> GetEmotes();
		}
}
