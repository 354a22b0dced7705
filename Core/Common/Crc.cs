/*
 * Computes an 8-bit CRC over a byte sequence. It uses polynomial 0xD5, a start value of 0 and no
 * final XOR, and reads from a 256-entry table. The static constructor builds that table once,
 * before any call to ComputeChecksum.
 */
namespace Core.Common
{
    public static class Crc
    {
        static Crc()
        {
            table = new byte[256];
            for (int i = 0; i < 256; ++i)
            {
                // temp is an int, so bits shifted past bit 7 stay set for now; only bit 7 decides
                // each XOR, and the cast below drops the higher bits.
                int temp = i;
                for (int j = 0; j < 8; ++j)
                    if ((temp & 0x80) != 0)
                        temp = (temp << 1) ^ poly;
                    else
                        temp <<= 1;
                // Example: for i = 1, seven shifts bring the 1 to 0x80, the eighth gives 0x100 ^
                // 0xD5 = 0x1D5, and table[1] is stored as 0xD5.
                table[i] = (byte)temp;
            }
        }

        private static byte[] table;
        private const byte poly = 0xd5;
        public static byte ComputeChecksum(params byte[] bytes)
        {
            byte crc = 0;
            // A null or empty input returns 0, the start value.
            if (bytes != null && bytes.Length > 0)
            {
                foreach (byte b in bytes)
                {
                    // Each byte is folded into the running value by one table lookup, so a single
                    // byte b gives table[b].
                    crc = table[crc ^ b];
                }
            }
            return crc;
        }
    }
}
