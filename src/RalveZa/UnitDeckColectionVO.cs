using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// The player's unit decks and which of them is in use.
    /// </summary>
    public class UnitDeckColectionVO
    {
        public List<UnitDeckVO> unitDecks;
        public int selectedDeckCollectionIndex;

        public UnitDeckColectionVO(List<UnitDeckVO> unitDecks)
        {
            this.unitDecks = unitDecks;
        }
    }
}
