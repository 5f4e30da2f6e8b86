// Stand-in for Anti-Cheat Toolkit's obscured value types: the project only sets their crypto keys,
// which each type holds.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public abstract class ObscuredType<TSelf, TKey>
    {
        public static TKey cryptoKey { get; private set; }

        /// <summary>
        /// Only stores the key for this type; nothing here encrypts, unlike Anti-Cheat Toolkit,
        /// which encrypts that type's values with the key set this way.
        /// </summary>
        public static void SetNewCryptoKey(TKey newKey)
        {
            cryptoKey = newKey;
        }
    }

    public sealed class ObscuredBool : ObscuredType<ObscuredBool, byte> { }
    public sealed class ObscuredByte : ObscuredType<ObscuredByte, byte> { }
    public sealed class ObscuredChar : ObscuredType<ObscuredChar, char> { }
    public sealed class ObscuredDecimal : ObscuredType<ObscuredDecimal, long> { }
    public sealed class ObscuredDouble : ObscuredType<ObscuredDouble, long> { }
    public sealed class ObscuredFloat : ObscuredType<ObscuredFloat, int> { }
    public sealed class ObscuredInt : ObscuredType<ObscuredInt, int> { }
    public sealed class ObscuredLong : ObscuredType<ObscuredLong, long> { }
    public sealed class ObscuredQuaternion : ObscuredType<ObscuredQuaternion, int> { }
    public sealed class ObscuredSByte : ObscuredType<ObscuredSByte, sbyte> { }
    public sealed class ObscuredShort : ObscuredType<ObscuredShort, short> { }
    public sealed class ObscuredString : ObscuredType<ObscuredString, string> { }
    public sealed class ObscuredUInt : ObscuredType<ObscuredUInt, uint> { }
    public sealed class ObscuredULong : ObscuredType<ObscuredULong, ulong> { }
    public sealed class ObscuredUShort : ObscuredType<ObscuredUShort, ushort> { }
    public sealed class ObscuredVector2 : ObscuredType<ObscuredVector2, int> { }
    public sealed class ObscuredVector3 : ObscuredType<ObscuredVector3, int> { }
}
