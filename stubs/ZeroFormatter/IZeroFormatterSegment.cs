// Stand-in for ZeroFormatter's IZeroFormatterSegment: an object read lazily from bytes, which
// writes itself back, as a plain copy while it is unchanged.
using System;

namespace ZeroFormatter.Segments
{
    public interface IZeroFormatterSegment
    {
        bool CanDirectCopy();

        ArraySegment<byte> GetBufferReference();

        int Serialize(ref byte[] targetBytes, int offset);
    }
}
