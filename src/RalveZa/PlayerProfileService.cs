using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace RalveZa
{
    /// <summary>
    /// Asks the server for players' profiles, and keeps the local player's profile picture: its
    /// url is held as the data of the player's PROFILE_PHOTO_URL item. The pictures unlocked for the
    /// player are the default one and those of the catalog products tagged PROFILE_PHOTO_URL that
    /// the player holds.
    /// </summary>
    public class PlayerProfileService : IPlayerProfileService
    {
        [Inject]
        public INetworkService networkService { get; set; }
        [Inject]
        public IInventoryService inventoryService { get; set; }
        [Inject]
        public IProductCatalogDataProvider productCatalogData { get; set; }
        [Inject]
        public IUserModel userModel { get; set; }

        ItemVO photoItem;
        List<string> profilePictureIds = new List<string>();

        /// <summary>
        /// Reads the picture item and the unlocked pictures from the inventory cache, so it runs
        /// once the login items are cached.
        /// </summary>
        public void Init()
        {
            photoItem = inventoryService.GetItemsByTagId(InventoryCategory.PROFILE_PHOTO_URL.id).FirstOrDefault(item => string.IsNullOrEmpty(item.template_id));
            if (photoItem != null && !string.IsNullOrEmpty(photoItem.data))
            {
                userModel.photo_url = photoItem.data;
            }

            profilePictureIds = new List<string> { GameProperties.profileDefaultPicture };
            foreach (ProductVO product in productCatalogData)
            {
                if (product.tag_ids != null && product.tag_ids.Contains(InventoryCategory.PROFILE_PHOTO_URL.id)
                    && inventoryService.GetItemsByTemplateId(product.id).Count > 0)
                {
                    profilePictureIds.Add(product.id);
                }
            }
        }

        public void RequestPlayerProfile(string userId, PlayerProfileResponseHandler onStartResponseHandler)
        {
            var requestVO = new GetPlayerProfileRequestVO(userId);
            requestVO.onSuccess = (responseVO) =>
            {
                onStartResponseHandler?.Invoke(responseVO, true);
            };
            requestVO.onFailure = (responseVO) =>
            {
                Logger.Error("PlayerProfileService : profile of " + userId + " failed, return info: " + responseVO.return_info + " error: " + responseVO.error);
                onStartResponseHandler?.Invoke(responseVO, false);
            };

            networkService.ExecuteRequest(requestVO);
        }

        /// <summary>
        /// The picture's url is set on the user model at once; the item that holds it is made on
        /// the first choice and updated on later ones.
        /// </summary>
        public void SetProfilePicture(string filename)
        {
            string url = GameProperties.profilePicturePath + filename;
            userModel.photo_url = url;

            if (photoItem == null)
            {
                var createVO = new CreateItemRequestVO(new List<string> { InventoryCategory.PROFILE_PHOTO_URL.id }, 1, url);
                createVO.onSuccess = (responseVO) =>
                {
                    inventoryService.AddItemsToCache(responseVO.items);
                    photoItem = responseVO.items[0];
                };
                createVO.onFailure = (responseVO) =>
                {
                    Logger.Error("Could not complete network call: " + responseVO.error);
                };
                networkService.ExecuteRequest(createVO);
            }
            else
            {
                photoItem.data = url;
                var updateVO = new UpdateItemRequestVO(photoItem.item_id, url);
                updateVO.onFailure = (responseVO) =>
                {
                    Logger.Error("Could not complete network call: " + responseVO.error);
                };
                networkService.ExecuteRequest(updateVO);
            }
        }

        /// <summary>
        /// The deck the player has selected in their collection, or an empty deck when they have
        /// none.
        /// </summary>
        public UnitDeckVO GetDeckFromProfileResponse(GetPlayerProfileResponseVO response)
        {
            UnitDeckColectionVO deckCollection = string.IsNullOrEmpty(response.target_deck_collection)
                ? null
                : JsonConvert.DeserializeObject<UnitDeckColectionVO>(response.target_deck_collection);
            if (deckCollection == null || deckCollection.unitDecks == null || deckCollection.unitDecks.Count == 0)
            {
                return new UnitDeckVO(new List<string>(), new List<string>(), new List<string>());
            }

            int index = deckCollection.selectedDeckCollectionIndex;
            return deckCollection.unitDecks[index >= 0 && index < deckCollection.unitDecks.Count ? index : 0];
        }

        /// <summary>
        /// The same list until the next Init, so a picture selection given it again is not rebuilt.
        /// </summary>
        public List<string> GetProfilePictureIds()
        {
            return profilePictureIds;
        }
    }
}
