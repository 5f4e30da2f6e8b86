/*
 * Currency kinds as struct values, each bundling an id with the text color and image names used to
 * show it. Every constructed value registers itself in a static map by id, so an id string can be
 * turned back into its value, and an implicit conversion to string yields the id for dictionary
 * keys and tag lists. Static helpers classify product ids, price dictionaries and tag lists.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RalveZa
{
	public struct CurrencyType
	{	
		public const string PRODUCT_PREFIX_CURRENCY_HARD = "hard_currency";
		public const string PRODUCT_PREFIX_CURRENCY_SOFT = "soft_currency";

		public const string SUFFIX_SMALL = "_small"; 


		/// <summary>
		/// These colors must stay above the instances: static field initializers run in text order,
		/// and an instance built first would get the default transparent black.
		/// </summary>
		private static Color CURRENCY_SOFT_COLOR = new Color(49f/255f, 206f/255f, 13f/255f);
		private static Color CURRENCY_HARD_COLOR = new Color(237f/255f, 123f/255f, 250f/255f);
		private static Color CURRENCY_OTHER_COLOR = new Color(1f, 1f, 1f);

		private const string TEXTURE_SOFT = "currency_soft";
		private const string TEXTURE_HARD = "currency_hard";
		private const string SPRITE_SOFT = "currency_soft_small";
		private const string SPRITE_HARD = "currency_hard_small";

		private const string TEXTURE_OTHER = "currency_other";

		private const string CURRENCY_TEXTURE_PATH = "UI/shopitems/";

		public static CurrencyType CURRENCY_SOFT = new CurrencyType(CURRENCY_SOFT_ID, CURRENCY_SOFT_COLOR, TEXTURE_SOFT, SPRITE_SOFT);
		public static CurrencyType CURRENCY_HARD = new CurrencyType(CURRENCY_HARD_ID, CURRENCY_HARD_COLOR, TEXTURE_HARD, SPRITE_HARD);
		public static CurrencyType CURRENCY_USD = new CurrencyType("currency_usd", CURRENCY_HARD_COLOR, TEXTURE_HARD, SPRITE_HARD);

		public static CurrencyType RECEIPT_APPLE = new CurrencyType("receipt-apple", CURRENCY_HARD_COLOR, TEXTURE_HARD, SPRITE_HARD);
		public static CurrencyType RECEIPT_GOOGLE = new CurrencyType("receipt-google", CURRENCY_HARD_COLOR, TEXTURE_HARD, SPRITE_HARD);
		public static CurrencyType RECEIPT_DEV = new CurrencyType("receipt-dev", CURRENCY_OTHER_COLOR, TEXTURE_HARD, SPRITE_HARD);

		/// <summary>
		/// Receipt currency of this platform build; here always RECEIPT_GOOGLE.
		/// </summary>
		public static CurrencyType platformReceipt {
			get {
				return RECEIPT_GOOGLE;
			}
		}

		public static CurrencyType INVALID = new CurrencyType("invalid", CURRENCY_OTHER_COLOR, TEXTURE_OTHER, SPRITE_HARD);

		public const string CURRENCY_SOFT_ID = "currency_soft";
		public const string CURRENCY_HARD_ID = "currency_hard";
		public const string XP_ID = "xp";

		public readonly string id;
		public readonly Color textColor;
		public readonly string textureName;
		public readonly string spriteName;


		/// <summary>
		/// Has no initializer, because one would run after the instance fields above and discard
		/// their registrations; the constructor creates it on first use.
		/// </summary>
		static Dictionary<string, CurrencyType> map;
		

		private CurrencyType(string currId, Color currTextColor, string currTextureName, string currSpriteName)
		{
			this.id = currId;
			this.textColor = currTextColor;
			this.textureName = currTextureName;
			this.spriteName = currSpriteName;

			if (map == null) {
				map = new Dictionary<string, CurrencyType>();
			}
			// A later value with the same id replaces the earlier one; the map keeps a copy of the
			// struct.
			map [currId] = this;	
		}

		public string texturePath {
			get {
				return CURRENCY_TEXTURE_PATH + textureName;
			}
		}

		public Texture LoadCurrencyTexture()
		{
			return Resources.Load<Texture>(texturePath);
		}

		public static implicit operator string(CurrencyType currencyType) {
			return currencyType.id;
		}

		public static bool IsCurrencyType(string productId) {
			// productId must not be null. Matching is by prefix, so hard_currency_small counts.
			if (productId.StartsWith(CurrencyType.PRODUCT_PREFIX_CURRENCY_HARD)) {
				return true;
			}
			if (productId.StartsWith(CurrencyType.PRODUCT_PREFIX_CURRENCY_SOFT)) {
				return true;
			}
			return false;
		}

		public static CurrencyType GetTypeByProductId(string productId)
		{
			if (productId.StartsWith(CurrencyType.PRODUCT_PREFIX_CURRENCY_HARD)) {
				return CURRENCY_HARD;
			}
			else if (productId.StartsWith(CurrencyType.PRODUCT_PREFIX_CURRENCY_SOFT)) {
				return CURRENCY_SOFT;

			} else {
				Logger.Error(string.Format("productId '{0}' is not a currency type", productId));
				return INVALID;
			}
		}

		/// <summary>
		/// Soft is checked first, so a price listing both currencies counts as soft; one with
		/// neither, e.g. only receipt-google, gives INVALID.
		/// </summary>
		public static CurrencyType GetTypeByPrice(Dictionary<string, int> price) {
			if (price.ContainsKey(CURRENCY_SOFT.id)) {
				return CURRENCY_SOFT;
			} else if (price.ContainsKey(CURRENCY_HARD.id)) {
				return CURRENCY_HARD;
			}
			return INVALID;
		}

		public static CurrencyType GetTypeByTagIds(List<string> tags)
		{
			// The struct converts to its id here, so tags are matched against currency_soft and
			// currency_hard.
			if ( tags.Contains(CURRENCY_SOFT) ) {
				return CURRENCY_SOFT;
			}	else if ( tags.Contains(CURRENCY_HARD) ) {
				return CURRENCY_HARD;
			} 

			Logger.Error("Could not find any currency type in tags");
			return INVALID;
		}

		public static CurrencyType GetTypeById(string id)
		{
			if (id == null) {
				Logger.Error("id is null");
				return INVALID;
			}
			// Every constructed value is in the map, INVALID included under invalid, so only
			// unknown ids log an error.
			if (!map.ContainsKey(id)) {
				Logger.Error(string.Format("Could not find currency type '{0}'", id));
				return INVALID;
			}
			return map[id];		
		}

		public static bool IsRealCurrency(CurrencyType currencyType) {
			// Compares ids, so only receipt-google counts as real currency.
			return ((string)currencyType == (string)CurrencyType.platformReceipt);
		}
	}
}
