/*
 * Loads the localization data: fetches the localization manifest, keys its entries by locale,
 * picks a locale, fetches that locale's data, hands it to Localization and forces it to reload,
 * then reports success through the callback given to Init.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using RalveZa.BattleCore;

namespace RalveZa
{

	public class LocalizationDataProvider : ILocalizationDataProvider
	{
		private Dictionary<string, LocalizationManifestFileVO> locales;
		/// <summary>
		/// Called only once the locale data has been applied; nothing here calls it on failure.
		/// </summary>
		private Action<bool, string> completeCallback;

		[Inject] public IManifestFileDataProvider manifestFileData { get; set; }

		public LocalizationDataProvider()
		{
		}

		public void Init(Action<bool, string> callback)
		{
			completeCallback = callback;
			manifestFileData.GetFileData(GetDataId()).Then((data) => {
				LoadLocale(data);
			});
		}

		private string GetDataId()
		{
			return "localization/client";
		}

		private void LoadLocale(string data)
		{
			List<LocalizationManifestFileVO> files = JsonConvert.DeserializeObject<ManifestVO<LocalizationManifestFileVO>>(data).files;
			locales = GameDataParseUtil.CreateKeyedData(files, item => item.locale);

			string localeKey = GetLocaleKey();
			LocalizationManifestFileVO manifestFileVO = locales[localeKey];

			manifestFileData.GetFileData(manifestFileVO.id).Then((serializedData) => {
				// The loader ignores the language it is asked for and always returns the fetched
				// data as UTF-8 bytes.
				Localization.loadFunction = (stringData) => { return System.Text.Encoding.UTF8.GetBytes(serializedData); };

				// As a bit of a workaround, we simply set the language toggle to an empty language, then the correct
				// one, to make the language manager reload the language
				if (Localization.language == localeKey)
				{
					Localization.language = "ugly_work_around";
				}
				Localization.localizationHasBeenSet = false;
				Localization.language = localeKey;

				completeCallback(true, "ok");
			});
		}

		/// <summary>
		/// Starts from the saved "Language" preference, or the device language, cut to two letters
		/// ("en-US" gives "en"). If no locale matches, device languages from index 1 on are tried,
		/// then the default key, and a missing default throws.
		/// </summary>
		string GetLocaleKey()
		{
			string localeKey = UnityEngine.PlayerPrefs.GetString("Language", GetLocalePlugin.GetCurrentLanguage()).Substring(0,2);
			if (!locales.ContainsKey(localeKey))
			{
				var count = GetLocalePlugin.GetLanguageCount();
				if (count > 0)
				{
					for (int i = 1; i < count; i++)
					{
						localeKey = GetLocalePlugin.GetLanguageAtIndex(i).Substring(0, 2);
						if (locales.ContainsKey(localeKey))
						{
							return localeKey;
						}
					}
				}
				localeKey = GameProperties.localizationDefaultKey;
				if (!locales.ContainsKey(localeKey))
					throw new KeyNotFoundException("Locale Not Found");
			}
			return localeKey;
		}
	} 
}
