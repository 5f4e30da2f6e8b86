/*
 * Sets up anti-cheat protection at startup using the CodeStage Anti-Cheat Toolkit. A persistent
 * AntiCheatToolkit object is created under the context view, and an AntiCheatable component on it
 * receives detector callbacks. Each obscured type gets a crypto key from the matching
 * Get*CryptoKey helper. A helper reads a stored key from ObscuredPrefs or, on first run, draws one
 * from a cryptographic random source and stores it, so keys stay stable across launches. The
 * obscured-value, speed-hack and injection detectors are then added to the same object and
 * started.
 */
namespace RalveZa
{
    using System.Security.Cryptography;
    using CodeStage.AntiCheat.Detectors;
    using CodeStage.AntiCheat.ObscuredTypes;
    using UnityEngine;
    using strange.extensions.command.impl;
    using strange.extensions.context.api;

    public class StartAntiCheatToolkitCommand : Command
    {
        /// <summary>
        /// One shared cryptographic generator, created once per process and used by SecureRange for
        /// every new key.
        /// </summary>
        private static readonly RandomNumberGenerator secureRandom = RandomNumberGenerator.Create();

        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        public override void Execute()
        {
            Logger.Log("StartAntiCheatToolkitCommand");

            string name = "AntiCheatToolkit";
            GameObject acGameObject = new GameObject(name);
            // Parented under the context view and marked DontDestroyOnLoad, so the detectors and
            // their callback target survive scene loads.
            acGameObject.transform.parent = this.contextView.transform;
            GameObject.DontDestroyOnLoad(acGameObject);

            AntiCheatable antiCheatable = acGameObject.AddComponent<AntiCheatable>();

            // New PlayerPrefs encryption keys 
            ObscuredPrefs.SetNewCryptoKey(GetStringCryptoKey(PlayerPrefsString.OBSCURED_PREFS.key));

			// Obscured values encryption keys
			ObscuredBool.SetNewCryptoKey(GetByteCryptoKey(PlayerPrefsInt.OBSCURED_BOOL.key));
			ObscuredByte.SetNewCryptoKey(GetByteCryptoKey(PlayerPrefsInt.OBSCURED_BYTE.key));
			ObscuredChar.SetNewCryptoKey(GetCharCryptoKey(PlayerPrefsInt.OBSCURED_CHAR.key));
            // Decimal, double and long use long keys, while float, quaternion and the vectors use
            // int keys; each type has its own prefs name, so their stored values are independent.
            ObscuredDecimal.SetNewCryptoKey(GetLongCryptoKey(PlayerPrefsInt.OBSCURED_DECIMAL.key));
            ObscuredDouble.SetNewCryptoKey(GetLongCryptoKey(PlayerPrefsInt.OBSCURED_DOUBLE.key));
            ObscuredFloat.SetNewCryptoKey(GetIntCryptoKey(PlayerPrefsInt.OBSCURED_FLOAT.key));
            ObscuredInt.SetNewCryptoKey(GetIntCryptoKey(PlayerPrefsInt.OBSCURED_INT.key));
            ObscuredLong.SetNewCryptoKey(GetLongCryptoKey(PlayerPrefsInt.OBSCURED_LONG.key));
            ObscuredQuaternion.SetNewCryptoKey(GetIntCryptoKey(PlayerPrefsInt.OBSCURED_QUATERNION.key));
			ObscuredSByte.SetNewCryptoKey(GetSByteCryptoKey(PlayerPrefsInt.OBSCURED_SBYTE.key));
			ObscuredShort.SetNewCryptoKey(GetShortCryptoKey(PlayerPrefsInt.OBSCURED_SHORT.key));
			ObscuredString.SetNewCryptoKey(GetStringCryptoKey(PlayerPrefsString.OBSCURED_STRING.key));
			ObscuredUInt.SetNewCryptoKey(GetUIntCryptoKey(PlayerPrefsInt.OBSCURED_UINT.key));
			ObscuredULong.SetNewCryptoKey(GetULongCryptoKey(PlayerPrefsInt.OBSCURED_ULONG.key));
			ObscuredUShort.SetNewCryptoKey(GetUShortCryptoKey(PlayerPrefsInt.OBSCURED_USHORT.key));
            ObscuredVector2.SetNewCryptoKey(GetIntCryptoKey(PlayerPrefsInt.OBSCURED_VECTOR2.key));
            ObscuredVector3.SetNewCryptoKey(GetIntCryptoKey(PlayerPrefsInt.OBSCURED_VECTOR3.key));

			// Cheating detectors runners.
			ObscuredCheatingDetector obscuredCheatingDetector = acGameObject.AddComponent<ObscuredCheatingDetector>();
            obscuredCheatingDetector.autoDispose = true;
            obscuredCheatingDetector.keepAlive = true;
            // The detector is started with a callback on AntiCheatable; the speed-hack and
            // injection detectors below are set up the same way.
            ObscuredCheatingDetector.StartDetection(antiCheatable.OnObscuredCheatingDetected);

			SpeedHackDetector speedHackDetector = acGameObject.AddComponent<SpeedHackDetector>();
			speedHackDetector.autoDispose = true;
			speedHackDetector.keepAlive = true;
			SpeedHackDetector.StartDetection(antiCheatable.OnSpeedHackDetected);

			InjectionDetector injectionDetector = acGameObject.AddComponent<InjectionDetector>();
			injectionDetector.autoDispose = true;
			injectionDetector.keepAlive = true;
			InjectionDetector.StartDetection(antiCheatable.OnInjectionDetected);
        }

        /// <summary>
        /// Returns a value from min inclusive to max exclusive, made from four random bytes taken
        /// modulo the width of the range. Example: SecureRange(32, 127) gives a value from 32 to
        /// 126; an empty or inverted range returns min.
        /// </summary>
        private static int SecureRange(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            byte[] bytes = new byte[4];
            secureRandom.GetBytes(bytes);
            uint randomValue = System.BitConverter.ToUInt32(bytes, 0);
            return min + (int)(randomValue % (uint)(max - min));
        }

		private byte GetByteCryptoKey(string key)
		{
			int value;
			if (ObscuredPrefs.HasKey(key))
			{
				value = ObscuredPrefs.GetInt(key);
			}
			else
			{
				// New keys fall in 0 to 254. Convert.ToByte throws OverflowException if a stored
				// value lies outside 0 to 255.
				value = SecureRange(0, byte.MaxValue);
				ObscuredPrefs.SetInt(key, value);
			}
			return System.Convert.ToByte(value);
		}

		private char GetCharCryptoKey(string key)
		{
			int value;
			if (ObscuredPrefs.HasKey(key))
			{
				value = ObscuredPrefs.GetInt(key);
			}
			else
			{
				// New keys are codes 32 to 126, the printable ASCII range.
				value = SecureRange(32, 127);
				ObscuredPrefs.SetInt(key, value);
			}
			return System.Convert.ToChar(value);
		}

        private int GetIntCryptoKey(string key)
        {
            int value;
            if (ObscuredPrefs.HasKey(key))
            {
                value = ObscuredPrefs.GetInt(key);
            }
            else
            {
                // New keys fall in 0 to 999998; the long, uint and ulong helpers reuse this value,
                // so those keys share the same range.
                value = SecureRange(0, 999999);
                ObscuredPrefs.SetInt(key, value);
            }
            return value;
        }

        private long GetLongCryptoKey(string key)
        {
            // Shares storage with GetIntCryptoKey under the given prefs name and only widens the
            // stored int.
            int intValue = GetIntCryptoKey(key);
            return System.Convert.ToInt64(intValue);
        }

		private sbyte GetSByteCryptoKey(string key)
		{
			int value;
			if (ObscuredPrefs.HasKey(key))
			{
				value = ObscuredPrefs.GetInt(key);
			}
			else
			{
				// With max exclusive, new keys fall in -128 to 126; Convert.ToSByte throws if a
				// stored value lies outside the sbyte range.
				value = SecureRange(-128, 127);
				ObscuredPrefs.SetInt(key, value);
			}
			return System.Convert.ToSByte(value);
		}

		private short GetShortCryptoKey(string key)
		{
			int value;
			if (ObscuredPrefs.HasKey(key))
			{
				value = ObscuredPrefs.GetInt(key);
			}
			else
			{
				// New keys fall in -32768 to 32766, which always fits a short on conversion.
				value = SecureRange(-32768, 32767);
				ObscuredPrefs.SetInt(key, value);
			}
			return System.Convert.ToInt16(value);
		}

		private string GetStringCryptoKey(string key)
		{
			string value;
			if (ObscuredPrefs.HasKey(key))
			{
				value = ObscuredPrefs.GetString(key);
			}
			else
			{
				// The random value is written as at least six lower-case hex digits, for example
				// 255 becomes "0000ff"; the key is stored as a string and read back with
				// GetString.
				int rvalue = SecureRange(0, 16777215);
				value = string.Format("{0:x6}", rvalue);
				ObscuredPrefs.SetString(key, value);
			}
			return value;
		}

		private uint GetUIntCryptoKey(string key)
		{
			int intValue = GetIntCryptoKey(key);
			// Convert.ToUInt32 throws OverflowException on a negative stored int; new keys from
			// GetIntCryptoKey are never negative.
			return System.Convert.ToUInt32(intValue);
		}

		private ulong GetULongCryptoKey(string key)
		{
			int intValue = GetIntCryptoKey(key);
			return System.Convert.ToUInt64(intValue);
		}

		private ushort GetUShortCryptoKey(string key)
		{
			int value;
			if (ObscuredPrefs.HasKey(key))
			{
				value = ObscuredPrefs.GetInt(key);
			}
			else
			{
				// New keys fall in 0 to 65534; Convert.ToUInt16 throws if a stored value lies
				// outside 0 to 65535.
				value = SecureRange(0, 65535);
				ObscuredPrefs.SetInt(key, value);
			}
			return System.Convert.ToUInt16(value);
		}
    }
}
