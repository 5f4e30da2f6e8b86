/*
 * Deck collection contract: equip and unequip units in the current deck, move between decks, and
 * save the decks remotely.
 */
namespace RalveZa
{
	public interface IDeckCollectionService
	{
		void Init();

		UnitDeckColectionVO deckCollection { get; }

		UnitDeckVO currentDeck { get; }

		void EquipUnit(EntityUpgrade unit);

		void UnequipUnit(EntityUpgrade unit);

		void SerializeAndUpdateDecksRemotely();

		bool ContainsClass(string classId);

		void SelectPreviousDeck();

		void SelectNextDeck();

		void SetActiveCollectionIndex(int idx);
	}
}
