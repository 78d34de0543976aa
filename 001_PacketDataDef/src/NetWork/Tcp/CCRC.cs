/*
 * Computes a table-driven CRC-16 over a byte range. A 256-entry table is built once, when the type
 * is first used. Each input byte then selects a table entry, which is XORed into the running value
 * after that value is shifted right by 8.
 */
namespace Encryption
{
    /// <summary>
    /// CRC-16 (polynomial 0x8005 reflected, initial value 0) that guards each frame's payload.
    /// </summary>
    public static class CCRC
    {
        private static readonly ushort[] s_Table = MakeTable();

        private static ushort[] MakeTable()
        {
            ushort[] table = new ushort[256];
            for (int i = 0; i < 256; ++i)
            {
                ushort crc = (ushort)i;
                for (int bit = 0; bit < 8; ++bit)
                    crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
                table[i] = crc;
            }
            return table;
        }

        public static ushort CRC16(byte[] Data, int Size)
        {
            return CRC16(Data, 0, Size);
        }

        public static ushort CRC16(byte[] Data, int Offset, int Size)
        {
            ushort crc = 0;
            // A Size of zero returns 0, and a range that runs past the end of the array throws.
            for (int i = Offset; i < Offset + Size; ++i)
                crc = (ushort)((crc >> 8) ^ s_Table[(crc ^ Data[i]) & 0xFF]);
            return crc;
        }
    }
}
