using System.Linq;

namespace RalveZa {
	/// <summary>
	/// Generate a Crc for a stream. 
	/// 
	/// This uses a table-driven implementation of the 32-bit 
	/// reflected cyclic redundancy check with a reversed 
    /// cyclic polynomial.
    /// </summary>
    public class CRC32
    {

		/// <summary>
		/// Create instance of the Crc32 class and build its lookup table.
		/// </summary>
        public  CRC32()
        {
            // The table is built per instance, so reusing one instance avoids rebuilding it.
            uint polynomial = 0xedb88320;

            {
                crc32Table =  new uint[256];
                uint dwCrc;
                for (uint i = 0; i < 256; i++)
                {
                    // Each entry is byte i run through eight shift/xor steps, so one lookup per
                    // byte replaces eight bit steps.
                    dwCrc = i;
                    for (uint j = 8; j > 0; j--)
                    {
                        if ((dwCrc & 1) == 1)
                        {
                            dwCrc = (dwCrc >> 1) ^ polynomial;
                        } else
                        {
                            dwCrc >>= 1;
                        }
                    }
                    crc32Table[i] = dwCrc;
                }
            }
        }




		/// <summary>
		/// Compute Crc32 from an entire input stream.
		/// </summary>
		/// <param name="input"></param>
		/// <returns>A 32-bit integer</returns>
        public uint  GetCrc32(System.IO.Stream input)
        {
            return GetCrc32AndCopy(input, null);
        }


        private const int BUFFER_SIZE = 8192;

		/// <summary>
		/// Compute CRC32 and also copy the input to the output stream. 
		/// 
		/// </summary>
		/// <param name="input">The stream to read.</param>
		/// <param name="output">The output stream to write, can be null if you don't want to write it.</param>
		/// <returns>The CRC32.</returns>
        public uint  GetCrc32AndCopy(System.IO.Stream input, System.IO.Stream output)
        {
            uint crc32Result;
            // The all-ones start together with the final inversion gives the standard result.
            // "123456789" yields 0xCBF43926.
            crc32Result = 0xFFFFFFFF;

            byte[] buffer = new byte[BUFFER_SIZE];
            int readSize = BUFFER_SIZE;

            // Holds only the current call's count. As an int it wraps past 2^31-1 bytes.
            _TotalBytesRead = 0;
            // An empty stream reads 0 bytes, skips the loop and returns 0.
            int count = input.Read(buffer, 0, readSize);
            // output receives exactly the bytes read, chunk by chunk.
            if (output != null)
                output.Write(buffer, 0, count);
            _TotalBytesRead += count;
            while (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    // The index is the input byte xor the low byte of the running CRC.
                    crc32Result = ((crc32Result) >> 8) ^ crc32Table[(buffer[i]) ^ ((crc32Result) & 0x000000FF)];
                }
                count = input.Read(buffer, 0, readSize);
                if (output != null)
                    output.Write(buffer, 0, count);
                _TotalBytesRead += count;
            }

            return ~crc32Result; 
        }

        uint[] crc32Table;

        int _TotalBytesRead;
        public int TotalBytesRead
        {
            get
            {
                return _TotalBytesRead;
            }
        }
    }
}
