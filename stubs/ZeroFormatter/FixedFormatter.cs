// Part of the ZeroFormatter stand-in: the built-in formatter of a fixed-size value (Int32, Int64,
// Double, Boolean), stored little-endian in its own width.
namespace ZeroFormatter.Formatters
{
    internal class FixedFormatter<TTypeResolver, T> : Formatter<TTypeResolver, T> where TTypeResolver : ITypeResolver, new()
    {
        internal delegate int Writer(ref byte[] bytes, int offset, T value);
        internal delegate T Reader(ref byte[] bytes, int offset);

        readonly int length;
        readonly Writer write;
        readonly Reader read;

        public FixedFormatter(int length, Writer write, Reader read)
        {
            this.length = length;
            this.write = write;
            this.read = read;
        }

        public override int? GetLength()
        {
            return length;
        }

        public override int Serialize(ref byte[] bytes, int offset, T value)
        {
            return write(ref bytes, offset, value);
        }

        public override T Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = length;
            return read(ref bytes, offset);
        }
    }
}
