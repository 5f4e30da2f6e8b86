/*
 * Maps the local user's color choices and match roles to entries of a serialized swatch list, and
 * pushes a team color into a view's materials. The primary and secondary indices live on the
 * injected user model. SaveColorSettings writes each index to an inventory item found by tag,
 * creating the item through the network service when none exists, and retrieved item lists are
 * parsed back into those indices. SanityCheckColorSelection runs after loading or saving and
 * before every match color lookup, resetting both indices together when either leaves the swatch
 * list's range.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using RalveZa;

namespace RalveZa {

public class PlayerColorService : MonoBehaviour, IPlayerColorService {

	#region dependencies

	[Inject]
	public IUserModel userModel { get; set; }

	[Inject]
	public IInventoryService inventoryService { get; set; }

	[Inject]
	public INetworkService networkService { get; set; }

	#endregion

	/// <summary>
	/// Tag ids that mark the inventory items holding each color index; the index itself is kept as
	/// the item's data string.
	/// </summary>
	private const string primaryTag = "primary_color_index";
	private const string secondaryTag = "secondary_color_index";

	[SerializeField]
	private ColorSwatch m_neutralColor;

	[SerializeField]
	private List<ColorSwatch> m_colorOptions;

	public Color neutralColor {
		get {
			return m_neutralColor.color;
		}
	}

	public ColorSwatch[] swatchOptions {
		get{ return m_colorOptions.ToArray (); }
	}

	public Color[] colorOptions {
		get {
			return m_colorOptions.Select(s => s.color).ToArray();
		}
	}

	#region service api

	public void Init() {
	}

	/// <summary>
	/// int.Parse throws on a non-numeric data string. When success is false the model is left as it
	/// was and no range check runs.
	/// </summary>
	private void OnItemsRetrievedHandler(List<ItemVO> items, bool success) {
		if(success) {
			foreach (ItemVO item in items) {
				if (item.tag_ids.Contains (primaryTag)) {
					userModel.primaryColorIndex = int.Parse (item.data);
				} else if(item.tag_ids.Contains (secondaryTag)) {
					userModel.secondaryColorIndex = int.Parse (item.data);
				}
			}

			SanityCheckColorSelection ();
		}
	}

	public void SaveColorSettings ()
	{
		SaveItemData (inventoryService.GetItemByTagId (primaryTag), primaryTag, (int)userModel.primaryColorIndex);
		SaveItemData (inventoryService.GetItemByTagId (secondaryTag), secondaryTag, (int)userModel.secondaryColorIndex);
		SanityCheckColorSelection ();
	}

	private void SaveItemData (ItemVO item, string tag, int value)
	{
		// With no existing item, a new one is created carrying both the color tag and
		// "account_system_data"; once the request succeeds, the returned items are added to the
		// inventory cache.
		if (item == null) {
			var createItemRequest = new CreateItemRequestVO(new List<string> () {tag,"account_system_data"}, 1, value.ToString (), String.Empty);
			networkService.ExecuteRequest<ItemResponseVO>(createItemRequest);

			createItemRequest.onSuccess = (response) => {
				inventoryService.AddItemsToCache(response.items);
			};
		} else {
			var updateitemRequest = new UpdateItemRequestVO(item.item_id, value.ToString(), null);
			networkService.ExecuteRequest<ItemResponseVO>(updateitemRequest);
		}
	}

	public Color GetLocalUserColor()
	{
		// Clamps rather than resetting: with 5 swatches, an index of 7 gives swatch 4 and -1 gives
		// swatch 0.
		return m_colorOptions[Mathf.Clamp((int)userModel.primaryColorIndex, 0, m_colorOptions.Count - 1)].color;
	}

	public Color GetMatchPlayerColor(MatchModel match, PlayerStateModel player)
	{
		SanityCheckColorSelection();

		// Uses fixed slots, not the user's chosen indices: swatch 0 for the local player and
		// swatch 1 for anyone else. The match argument is not read.
		int index = userModel.id == player.id ? 0 : 1;
		return m_colorOptions[index].color;
	}

	public Color GetHealthBarPlayerColor(MatchModel match, PlayerStateModel player)
	{
		SanityCheckColorSelection();

		// Health bars use slots 2 and 3 in the same way, so the list must hold at least four
		// swatches.
		int index = userModel.id == player.id ? 2 : 3;
		return m_colorOptions[index].color;
	}

	public void SetViewColor (GameObject viewGO, Color teamColor)
	{
		Renderer[] renderers = viewGO.GetComponentsInChildren<Renderer>();

		if(renderers.Length == 0) {
			Logger.Error("No renderes found on: " + viewGO.name);
			return;
		}

		// Collects the distinct shared materials of all child renderers that expose _TeamColor.
		// Because these are shared materials, the color changes for every object using the same
		// material asset.
		Material[] mats =  viewGO.GetComponentsInChildren<Renderer>().SelectMany(r => r.sharedMaterials).Where(m => m != null && m.HasProperty("_TeamColor")).Distinct().ToArray();

		foreach(Material mat in mats) {
			mat.SetColor("_TeamColor", teamColor);
		}
	}
	#endregion

	#region private methods

	/// <summary>
	/// Resets both indices if either one is out of range, so a single bad index also discards the
	/// other choice.
	/// </summary>
	private void SanityCheckColorSelection() {
		if(userModel.primaryColorIndex < 0
		   || userModel.primaryColorIndex >= m_colorOptions.Count
		   || userModel.secondaryColorIndex < 0
		   || userModel.secondaryColorIndex >= m_colorOptions.Count) {
			ResetColorSelection();
		}
	}

	private void ResetColorSelection() {
		userModel.primaryColorIndex = 0;
		userModel.secondaryColorIndex = 1;
	}

	#endregion
}

}
