/*
 * Kinds of emote, matching IEmoteService's unit, player, id and debug send methods.
 */
namespace RalveZa
{
		public enum EmoteType
		{
				Unit,
				Player,
				EmoteId,
				Debug,
		}
}
