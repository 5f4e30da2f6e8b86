// Stand-in for ZeroFormatter's BinaryUtil (ZeroFormatter.Internal): little-endian reads and
// writes into a byte array that grows when a write runs past its end.
using System;
using System.Buffers.Binary;
using System.Text;

namespace ZeroFormatter.Internal
{
    public static class BinaryUtil
    {
        public static void EnsureCapacity(ref byte[] bytes, int offset, int appendLength)
        {
            var needed = offset + appendLength;
            if (bytes == null)
            {
                bytes = new byte[Math.Max(needed, 64)];
            }
            else if (bytes.Length < needed)
            {
                Array.Resize(ref bytes, Math.Max(needed, bytes.Length * 2));
            }
        }

        public static int ReadInt32(ref byte[] bytes, int offset)
        {
            return BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(bytes, offset, 4));
        }

        public static int WriteInt32(ref byte[] bytes, int offset, int value)
        {
            EnsureCapacity(ref bytes, offset, 4);
            BinaryPrimitives.WriteInt32LittleEndian(new Span<byte>(bytes, offset, 4), value);
            return 4;
        }

        public static long ReadInt64(ref byte[] bytes, int offset)
        {
            return BinaryPrimitives.ReadInt64LittleEndian(new ReadOnlySpan<byte>(bytes, offset, 8));
        }

        public static int WriteInt64(ref byte[] bytes, int offset, long value)
        {
            EnsureCapacity(ref bytes, offset, 8);
            BinaryPrimitives.WriteInt64LittleEndian(new Span<byte>(bytes, offset, 8), value);
            return 8;
        }

        public static double ReadDouble(ref byte[] bytes, int offset)
        {
            return BitConverter.Int64BitsToDouble(ReadInt64(ref bytes, offset));
        }

        public static int WriteDouble(ref byte[] bytes, int offset, double value)
        {
            return WriteInt64(ref bytes, offset, BitConverter.DoubleToInt64Bits(value));
        }

        public static bool ReadBoolean(ref byte[] bytes, int offset)
        {
            return bytes[offset] != 0;
        }

        public static int WriteBoolean(ref byte[] bytes, int offset, bool value)
        {
            EnsureCapacity(ref bytes, offset, 1);
            bytes[offset] = (byte)(value ? 1 : 0);
            return 1;
        }

        /// <summary>A string is its UTF-8 byte count (-1 for null) followed by the bytes.</summary>
        public static int WriteString(ref byte[] bytes, int offset, string value)
        {
            if (value == null)
            {
                return WriteInt32(ref bytes, offset, -1);
            }
            var count = Encoding.UTF8.GetByteCount(value);
            EnsureCapacity(ref bytes, offset, 4 + count);
            WriteInt32(ref bytes, offset, count);
            Encoding.UTF8.GetBytes(value, 0, value.Length, bytes, offset + 4);
            return 4 + count;
        }

        public static string ReadString(ref byte[] bytes, int offset, out int byteSize)
        {
            var count = ReadInt32(ref bytes, offset);
            if (count == -1)
            {
                byteSize = 4;
                return null;
            }
            byteSize = 4 + count;
            return Encoding.UTF8.GetString(bytes, offset + 4, count);
        }
    }
}
