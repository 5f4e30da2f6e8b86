/*
 * Keeps the player's unit deck collection in memory and mirrors it as JSON in a single server
 * inventory item. Init starts with an empty collection and requests the inventory category. If no
 * item exists, the handler builds default decks and creates the item; otherwise it deserializes
 * the first item, tops it up to the slot count, stores the item id and writes it back. Edits to
 * the current deck change only the in-memory lists, while the deck-selection methods also send the
 * whole collection to the stored item id.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;

namespace RalveZa
{
	public class DeckCollectionService : IDeckCollectionService
	{
		[Inject] public INetworkService networkService { get; set; }
		[Inject] public IInventoryService inventoryService { get; set; }
		public UnitDeckColectionVO deckCollection { get; private set; }
		/// <summary>
		/// Wraps the selected index into the slot range before indexing, so with 5 slots an index
		/// of -1 reads deck 4 and an index of 5 reads deck 0. The range comes from
		/// unitsMaxDeckSlots, not from the list length.
		/// </summary>
		public UnitDeckVO currentDeck { get { ValidateCurrentIndex() ; return deckCollection.unitDecks[deckCollection.selectedDeckCollectionIndex]; } }



		/// <summary>
		/// Server id of the inventory item holding the collection, set by the retrieval handler or
		/// by the create request's success callback and used by every remote update.
		/// </summary>
		private string itemId;

		public void Init()
		{
			deckCollection = new UnitDeckColectionVO(new List<UnitDeckVO>());
			LoadData();
		}

		private void LoadData()
		{
			inventoryService.RequestInventory(InventoryCategory.UNIT_DECK_COLLECTION, OnItemsRetrievedHandler, false);
		}

		private void OnItemsRetrievedHandler(List<ItemVO> items, bool success)
		{
			if (success)
			{
				if(items.Count == 0)
				{
					InitialDeck();
					// The create request carries the freshly built default decks; on success the
					// server's copy replaces the local collection and its item id is kept.
					CreateItemRequestVO requestVO = new CreateItemRequestVO(new List<string> {InventoryCategory.UNIT_DECK_COLLECTION.id}, 1, SerializeData(), String.Empty);
					requestVO.onSuccess = (response) =>
					{
						Logger.Debug("Added deck collection data object");
						inventoryService.AddItemsToCache(response.items);
						Deserialize(response.items[0].data);
						this.itemId = response.items[0].item_id;
					};
					requestVO.onFailure = (response) =>
					{
						Logger.Error("Could not complete network call: " + response.error);
					};
					networkService.ExecuteRequest<ItemResponseVO>(requestVO);
				}
				else
				{
					Deserialize(items[0].data);
					// A stored collection with fewer decks than slots is padded with copies of its
					// first deck before being written back.
					if (deckCollection.unitDecks.Count() < GameProperties.unitsMaxDeckSlots)
					{
						SetupInitialDecks(true);
					}

					this.itemId = items[0].item_id;

					SerializeAndUpdateDecksRemotely();
				}

				// Runs when the handler finishes, on whatever collection is present then; in the
				// empty-inventory case that may be before the create request's callback runs.
				ValidateDeckNames();
			}
			else
			{
				Logger.Error("Can't retrieve unit deck collection");
			}
		}

		private void Deserialize(string data)
		{
			// Empty or unparseable data leaves the current collection unchanged; parse errors are
			// logged, not thrown.
			if (string.IsNullOrEmpty(data))
			{
				return;
			}
			try
			{
				deckCollection = JsonConvert.DeserializeObject<UnitDeckColectionVO>(data);
			}
			catch (Exception e)
			{
				Logger.Error("Error deserializing deck colection data: " + e.Message);
			}
		}

		private string SerializeData()
		{
			return JsonConvert.SerializeObject(deckCollection);
		}

		public void SerializeAndUpdateDecksRemotely()
		{
			string data = SerializeData();

			UpdateItemRequestVO requestVO = new UpdateItemRequestVO(itemId, data, null, null);
			networkService.ExecuteRequest<ItemResponseVO>(requestVO);
		}

		public void EquipUnit(EntityUpgrade unit)
		{
			// Appends to the list for the upgrade's type; any type other than Senso or SuperPower
			// goes to the unit classes.
			if (unit.type == EntityUpgradeType.Senso)
			{
				currentDeck.sensoClasses.Add(unit.classId);
			}
			else if (unit.type == EntityUpgradeType.SuperPower)
			{
				currentDeck.supers.Add(unit.classId);
			}
			else
			{
				currentDeck.unitClasses.Add(unit.classId);
			}
		}

		public void UnequipUnit(EntityUpgrade unit)
		{
			if (unit.type == EntityUpgradeType.Senso)
			{
				// Removing a senso empties the whole senso list whichever class is passed, while
				// the other types remove only the first matching entry.
				currentDeck.sensoClasses.Clear();
			}
			else if (unit.type == EntityUpgradeType.SuperPower)
			{
				currentDeck.supers.Remove(unit.classId);
			}
			else
			{
				currentDeck.unitClasses.Remove(unit.classId);
			}
		}

		public void EquipSenso(string sensoClassId, int slot)
		{
			// The slot methods overwrite an existing entry by index; an index outside the list
			// throws ArgumentOutOfRangeException instead of adding.
			currentDeck.sensoClasses[slot] = sensoClassId;
		}

		public void EquipUnit(string unitClassId, int slot)
		{
			currentDeck.unitClasses[slot] = unitClassId;
		}

		public void EquipSuperpower(string id, int slot)
		{
			currentDeck.supers[slot] = id;
		}

		public void SetActiveCollectionIndex(int idx)
		{
			deckCollection.selectedDeckCollectionIndex = idx;
			// Each selection change wraps the index and then writes the whole collection to the
			// server.
			ValidateCurrentIndex();
			SerializeAndUpdateDecksRemotely();
		}
		
		public void SelectPreviousDeck()
		{
			deckCollection.selectedDeckCollectionIndex--;
			ValidateCurrentIndex();
			SerializeAndUpdateDecksRemotely();
		}

		public void SelectNextDeck()
		{
			deckCollection.selectedDeckCollectionIndex++;
			ValidateCurrentIndex();
			SerializeAndUpdateDecksRemotely();
		}

		private void ValidateCurrentIndex()
		{
			// Wraps rather than clamps, so stepping back from 0 lands on the last slot and
			// stepping past the last slot lands on 0.
			if (deckCollection.selectedDeckCollectionIndex < 0)
			{
				deckCollection.selectedDeckCollectionIndex = GameProperties.unitsMaxDeckSlots - 1;
			}
			else if (deckCollection.selectedDeckCollectionIndex >= GameProperties.unitsMaxDeckSlots)
			{
				deckCollection.selectedDeckCollectionIndex = 0;
			}
		}

		public bool ContainsClass(string classId)
		{
			return currentDeck.sensoClasses.Contains(classId) || currentDeck.unitClasses.Contains(classId) || currentDeck.supers.Contains(classId);
		}

		private void InitialDeck()
		{
			SetupInitialDecks();
		}

		private void SetupInitialDecks(bool useFirstDeckAsTemplate = false)
		{
			UnitDeckVO defaultDeck;
			// The template is the first existing deck when requested and present; otherwise it is
			// a hard-coded default deck.
			if (useFirstDeckAsTemplate && deckCollection.unitDecks.Count > 0)
			{
				defaultDeck = deckCollection.unitDecks[0];
			}
			else
			{
				List<string> defaultSensoClasses = new List<string> { "SENSO_REVENGE" };
				List<string> defaultUnitClasses = new List<string> { "TANK", "SNIPER", "GRUNT", "MORTAR", "JET", "HEAVY", "BOMBER" };
				List<string> defaultSupers = new List<string> { "superpower-bomb", "superpower-laser" };
				defaultDeck = new UnitDeckVO(defaultSensoClasses, defaultUnitClasses, defaultSupers);
			}
			
			// Existing decks keep their id and name; only null ones are filled, with names based
			// on one-based position.
			for(int i = 0; i < deckCollection.unitDecks.Count; i++)
			{
				deckCollection.unitDecks[i].id = deckCollection.unitDecks[i].id ?? Guid.NewGuid().ToString();
				deckCollection.unitDecks[i].deckName = deckCollection.unitDecks[i].deckName ?? String.Format("My Deck {0}", i + 1);
			}
			
			// Pads up to the slot count: with 2 decks and 5 slots, decks named My Deck 3, My Deck
			// 4 and My Deck 5 are appended.
			for (int i = deckCollection.unitDecks.Count; i < GameProperties.unitsMaxDeckSlots; i++)
			{
				// New decks get copies of the template deck's lists (UnitDeckVO copies them).
				UnitDeckVO newDeck = new UnitDeckVO(defaultDeck.sensoClasses, defaultDeck.unitClasses, defaultDeck.supers);
				newDeck.deckName = String.Format("My Deck {0}", i + 1);
				deckCollection.unitDecks.Add(newDeck);
			}
		}

		private void ValidateDeckNames()
		{
			for(int i = 0; i < deckCollection.unitDecks.Count; i++)
			{
				UnitDeckVO unitDeck = deckCollection.unitDecks[i];
				// Unlike the null-only fill in SetupInitialDecks, this also replaces empty names.
				if (String.IsNullOrEmpty(unitDeck.deckName))
				{
					unitDeck.deckName = String.Format("My Deck {0}", i + 1);
				}
			}
		}
	}
}
