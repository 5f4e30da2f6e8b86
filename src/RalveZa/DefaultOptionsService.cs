/*
 * Sets first-run defaults for graphics and animation preferences based on the device.
 * InitDefaultOptionsBasedOnDevice does nothing once the initialized flag is stored. Otherwise,
 * SetDefaultAppSettings loads a text bundle, and FindAppSettingsToUse walks its nested device
 * conditions to pick one settings line. SetSettings then writes each entry to PlayerPrefs by the
 * key's registered type and stores the flag. If the bundle fails to load, has no text or yields no
 * settings line, a fixed fallback list is written instead. Only the path where the bundle loads
 * then asks the graphics options service to apply the saved settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace RalveZa
{

	public class DefaultOptionsService : IDefaultOptionsService
    {
        [Inject] public IBundleService bundleService { get; set; }
        [Inject] public IGraphicsOptionsService graphicsOptionsService { get; set; }


        public void InitDefaultOptionsBasedOnDevice()
        {
            // The flag is written by SetSettings, so once defaults have been stored, later
            // launches return here and leave the player's values untouched.
            if (PlayerPrefsInt.IsSetAndActive(PlayerPrefsInt.QUALITY_SETTINGS_INITIALIZED.key))
            {
                return;
            }



            SetDefaultAppSettings();
        }

        private List<AppSetting> GetFallbackSettings()
        {
            // Used when the bundle cannot be read or parsed; every entry is set to 0.
            return new List<AppSetting>()
            {
                new AppSetting(PlayerPrefsInt.ANIM_FASTANIM.key, "0"),

                new AppSetting(PlayerPrefsInt.GFX_SIMPLE.key, "0"),
                new AppSetting(PlayerPrefsInt.GFX_BATTERY_SAVE.key, "0"),
                new AppSetting(PlayerPrefsInt.GFX_LOW_RES.key, "0"),
                new AppSetting(PlayerPrefsInt.GFX_BLOOM.key, "0")
            };
        }

        /// <summary>
        /// One parsed condition from a P line: the device attribute name and the value to compare
        /// it with.
        /// </summary>
        public class DeviceProperty
        {
			public string propertyName;
			public string value;


			public DeviceProperty(string propertyName, string value)
			{
				this.propertyName = propertyName;
				this.value = value;
			}
        }

		/// <summary>
		/// One name and raw string value from an S line; the value is parsed only when written,
		/// according to the key's type.
		/// </summary>
		public class AppSetting
		{
			public string settingName;
			public string value;


			public AppSetting(string settingName, string value)
			{
				this.settingName = settingName;
				this.value = value;
			}
		}

		public void SetDefaultAppSettings()
        {
            bundleService.LoadBundle<TextAssetBundle>(
                "DefaultAppSettings",
                false,
                (string bundleName, TextAssetBundle textFileBundle) =>
                {
                    List<AppSetting> appSettings = null;

                    TextAsset textAsset = textFileBundle.textAsset;

                    // A missing or empty text asset and a parse failure both leave appSettings
                    // null and fall through to the fallback list.
                    if (textAsset != null && !string.IsNullOrEmpty(textAsset.text))
                    {
                        appSettings = FindAppSettingsToUse(textAsset.text);
                    }

                    if (appSettings == null)
                    {
                        appSettings = GetFallbackSettings();
                        Logger.Error("Failed to load DefaultAppSettings");
                    }

                    SetSettings(appSettings);
                    graphicsOptionsService.ApplyCurrentlySavedSettings();
                },
                (string bundleName) =>
                {
                    // On a bundle load failure the fallback values are written, but the graphics
                    // options service is not called here.
                    SetSettings(GetFallbackSettings());
                    Logger.Error("Failed to load DefaultAppSettings");
                }
            );
        }
        
        private bool HasProperty(DeviceProperty deviceProperty)
        {
	        // Platform, device model and processor type must equal the value exactly. Shader
	        // level, memory size, screen pixels and processor frequency pass when the device's
	        // figure is at least the value, which goes through int.Parse and throws on non-integer
	        // text.
	        if (deviceProperty.propertyName == "appPlatform")
	        {
		        return SkuInfoUtil.GetAppPlatform() == deviceProperty.value;
	        }

	        if (deviceProperty.propertyName == "deviceModel")
	        {
		        return SkuInfoUtil.GetDeviceModel() == deviceProperty.value;
	        }

	        if (deviceProperty.propertyName == "graphicsShaderLevel")
	        {
		        return SystemInfo.graphicsShaderLevel >= int.Parse(deviceProperty.value);
	        }

	        if (deviceProperty.propertyName == "systemMemorySize")
	        {
		        return SystemInfo.systemMemorySize >= int.Parse(deviceProperty.value);
	        }

	        if (deviceProperty.propertyName == "screenPixels")
	        {
		        return SkuInfoUtil.GetScreenPixels() >= int.Parse(deviceProperty.value);
	        }
			
	        if (deviceProperty.propertyName == "processorFrequency")
	        {
		        return SystemInfo.processorFrequency >= int.Parse(deviceProperty.value);
	        }
			
	        if (deviceProperty.propertyName == "processorType")
	        {
		        return SystemInfo.processorType == deviceProperty.value;
	        }

	        // An unrecognised name counts as a failed condition, so the branch it guards is not
	        // taken.
	        Logger.Error("Unknown property: " + deviceProperty.propertyName);
	        return false;
        }

		private void SetSettings(List<AppSetting> appSettings)
        {
            if (appSettings == null)
            {
                return;
            }

            for (int i = 0; i < appSettings.Count; i++)
            {
                AppSetting appSetting = appSettings[i];

                // The type is chosen by which typed key registry knows the name, checked in the
                // order int, float, string; unknown names are logged and skipped.
                if (PlayerPrefsKey<int>.hasKey(appSetting.settingName))
                {
                    PlayerPrefs.SetInt(appSetting.settingName, int.Parse(appSetting.value));
                }
                else if (PlayerPrefsKey<float>.hasKey(appSetting.settingName))
                {
                    PlayerPrefs.SetFloat(appSetting.settingName, float.Parse(appSetting.value));
                }
                else if (PlayerPrefsKey<string>.hasKey(appSetting.settingName))
                {
                    PlayerPrefs.SetString(appSetting.settingName, appSetting.value);
                }
                else
                {
                    Logger.Error("Unknown appSetting: " + appSetting.settingName);
                }
            }

            // Stored after the loop even when some entries were unknown, so the defaults are
            // applied only once.
            PlayerPrefs.SetInt(PlayerPrefsInt.QUALITY_SETTINGS_INITIALIZED.key, 1);
        }

        /// <summary>
        /// Blank lines and lines starting with # are skipped, "Pn: name = value" is a condition at
        /// depth n from 1 to 9, and "S: ..." is a settings line. Any other line makes the whole
        /// file invalid and returns null. Conditions nest, and a P line is tested only when it is
        /// exactly one level below the deepest matched condition.
        /// </summary>
        private List<AppSetting> FindAppSettingsToUse(string textFile)
        {
            int lineNr = 1;
            // Depth of the deepest condition matched so far; 0 means none.
            int currentPropertyLevel = 0;
            // Starts true, so an S line before any P line is accepted. Every P line resets it, so
            // later S lines are taken only directly under a matching condition chain.
            bool match = true;

            string appSettingsLine = null;
            int appSettingsLineNr = -1;

            using (StringReader reader = new StringReader(textFile))
            {
                string line;

                while ((line = reader.ReadLine()) != null)
                {
                    // Lines shorter than three characters are handled apart, so the checks below
                    // never index past the end of the line.
                    if (line.Length < 3)
                    {
                        string trimmedLine = line.Trim();
                        if (trimmedLine.Length == 0 || trimmedLine[0] == '#')
                        {
                            //Skip empty lines and comment lines
                        }
                        else
                        {
                            Logger.Error("Unknown format: '" + line + "' on line " + lineNr);
                            return null;
                        }
                    }
                    else if (line[0] == 'P' && line[2] == ':')
                    {
                        int lineLevel = line[1] - '0';

                        if (lineLevel > 9 || lineLevel < 1)
                        {
                            Logger.Error("Level out of range: '" + line + "' on line " + lineNr);
                            return null;
                        }

                        match = false;

                        // Trace: P1 appPlatform matches (depth 1). Then P2 systemMemorySize = 4000
                        // fails (match false, depth stays 1, its S line is ignored). Then P2
                        // systemMemorySize = 2000 matches (depth 2, its S line is chosen). A P
                        // line deeper than depth + 1 lies under a failed branch and is skipped.
                        if (currentPropertyLevel + 1 == lineLevel)
                        {
                            DeviceProperty deviceProperty = GetDeviceProperty(line, lineNr);

                            if (deviceProperty == null)
                            {
                                return null;
                            }

                            match = HasProperty(deviceProperty);

                            if (match)
                            {
                                currentPropertyLevel = lineLevel;
                            }
                        }
                        else if (currentPropertyLevel >= lineLevel)
                        {
                            // A sibling or shallower condition after a matched branch means that
                            // branch has ended, so the remaining lines are not read; in the trace,
                            // the next P2 at depth 2 stops the scan.
                            break;
                        }
                    }
                    else if (line[0] == 'S' && line[1] == ':')
                    {
                        // When several S lines qualify, the last one read wins, since each
                        // overwrites the stored line.
                        if (match)
                        {
                            //We assume that there is only one appSettings in file.
                            appSettingsLine = line;
                            appSettingsLineNr = lineNr;
                        }
                    }
                    else
                    {
                        string trimmedLine = line.Trim();
                        if (trimmedLine.Length == 0 || trimmedLine[0] == '#')
                        {
                            //Skip empty lines and comment lines
                        }
                        else
                        {
                            Logger.Error("Unknown format: '" + line + "' on line " + lineNr);
                            return null;
                        }
                    }

                    lineNr++;
                }
            }

            if (appSettingsLine == null)
            {
                return null;
            }

            return GetAppSettings(appSettingsLine, appSettingsLineNr);
        }

        private DeviceProperty GetDeviceProperty(string line, int lineNr)
        {
	        // Takes the text after the three-character prefix and splits it on '='. Exactly two
	        // parts are required, so a value containing '=' is rejected.
	        string[] conditionalLineParts = Array.ConvertAll(line.Substring(3).Split('='), p => p.Trim());

	        if(conditionalLineParts.Length != 2)
	        {
		        Logger.Error("Unknown property format: '" + line + "' on line " + lineNr);
		        return null;
	        }

	        return new DeviceProperty(conditionalLineParts[0], conditionalLineParts[1]);
        }

        private List<AppSetting> GetAppSettings(string line, int lineNr)
        {
	        // The text after "S:" is split on commas, the first field is skipped, and at least one
	        // name=value field must follow. For "S: x, a=1, b=0", two settings a and b are
	        // returned and x is ignored.
	        string[] appSettingsLine = Array.ConvertAll(line.Substring(2).Split(','), p => p.Trim());

	        if(appSettingsLine.Length < 2)
	        {
		        Logger.Error("Unknown format: '" + line + "' on line " + lineNr);
		        return null;
	        }

	        List<AppSetting> appSettings = new List<AppSetting>();

	        for (int i = 1; i < appSettingsLine.Length; i++)
	        {
		        string setting = appSettingsLine[i];

		        string[] settingsParts = Array.ConvertAll(setting.Split('='), p => p.Trim());

		        // One malformed field invalidates the whole line, returning null so the caller
		        // uses the fallback list.
		        if (settingsParts.Length != 2)
		        {
			        Logger.Error("Unknown appsetting format: '" + setting + "' on line " + lineNr);
			        return null;
		        }

		        appSettings.Add(new AppSetting(settingsParts[0], settingsParts[1]));
	        }

	        return appSettings;
        }
    }
}
