/*
 * Computes a CRC-16 over the leading bytes of hex text and formats the checksum as hex.
 */
namespace ZenveRel.Utils
{
    public static class CRCUtil
    {
        /// <summary>
        /// CRC16（MODBUS）：取16进制字符串的前 length 个字节计算，返回 resultLength 个字节的16进制字符串，低字节在前
        /// </summary>
        public static string CalculateCRC16(string hexData, short length, int resultLength)
        {
            var bytes = DataConvertUtil.HexStrTobyte(hexData).Take(length);
            ushort crc = 0xFFFF;
            foreach (var b in bytes)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    // This is the reflected form: shift right, and XOR with 0xA001 when the bit
                    // shifted out was 1.
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            // GetBytes follows machine byte order, which puts the low byte first on little-endian
            // hosts; a resultLength of 1 keeps only the low byte.
            return string.Concat(BitConverter.GetBytes(crc).Take(resultLength).Select(b => b.ToString("X2")));
        }
    }
}
