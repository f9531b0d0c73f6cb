/*
 * Helpers that turn bytes and decimal numbers into fixed-width hex text, and that compute additive
 * checksums over hex text or raw bytes. The methods share no state. ToHex is the only method that
 * calls another one here: it routes through StrToHEX and then pads the result to the width the
 * caller asks for.
 */
using System;
using System.Linq;
using System.Text;

namespace ZenveRel.Utils
{
    public static class ConvertMethods
    {
        public static string ByteToStr(this byte[] bytes)
        {
            string hexString = "";
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    // Each byte becomes two uppercase digits followed by a space, so the text
                    // keeps a trailing space: {0x0A, 0xFF} gives "0A FF ". A null array gives an
                    // empty string.
                    hexString += bytes[i].ToString("X2") + " ";
                }
            }
            return hexString;
        }
        /// <summary>
        /// 去掉数组中第一个等于 value 的字节
        /// </summary>
        public static byte[] Remove(this byte[] bytes, byte value)
        {
            var index = Array.IndexOf(bytes, value);
            // Only the first match is removed, so removing 1 from {1,2,1} gives {2,1}. When there
            // is no match, the same array instance is returned rather than a new one.
            return index < 0 ? bytes : bytes.Take(index).Concat(bytes.Skip(index + 1)).ToArray();
        }
        public static string StrToHEX(string data)
        {
            // The text is parsed as a decimal int and padded to at least two uppercase hex digits:
            // "5" gives "05" and "255" gives "FF". Longer results are kept whole, so "300" gives
            // "12C".
            string hex = Convert.ToInt32(data).ToString("x").ToUpper();
            while (2 > hex.Length)
            {
                hex = "0" + hex;
            }
            return hex;
        }
        public static string HEXToStr(string data)
        {
            // Inverse of StrToHEX for non-negative values: "FF" gives "255".
            return int.Parse(data, System.Globalization.NumberStyles.HexNumber).ToString();
        }
        public static string ToHex(this string value, int length)
        {
            // The value is parsed to int and back to decimal text, converted to hex, then
            // left-padded to length: "26" with length 4 gives "001A".
            return StrToHEX(Convert.ToInt32(value).ToString()).PadLeft(length, '0');
        }
        public static string StrToHexStr(string value, int byteLength = 10)
        {
            StringBuilder res_hexStr= new StringBuilder();
            foreach (char c in value)
            {
                // Each UTF-16 code unit becomes at least two uppercase hex digits. The loop stops
                // once byteLength*2 digits are reached, but the result is never cut back.
                string hex = $"{(int)c:X2}";
                res_hexStr.Append(hex);
                if (res_hexStr.Length >= byteLength * 2)
                {
                    break;
                }
            }
            var forRes = res_hexStr.ToString();
            if (forRes.Length < byteLength * 2)
            {
                // Short output is padded on the right: "AB" with byteLength 3 gives "4142" and
                // then "414200".
                forRes= forRes.PadRight(byteLength * 2, '0');
            }
            return forRes;
        }
        public static string CheckDigit(string str)
        {
            int num = 0;
            byte[] Bytes = new byte[str.Length / 2];
            for (int i = 0; i < (str.Length / 2); i++)
            {
                // Every two hex digits form one byte, and an odd trailing digit is ignored.
                Bytes[i] = Convert.ToByte(str.Substring(i * 2, 2), 16);
                num = num + Bytes[i];
            }
            num %= 256;
            // The sum modulo 256 is written in decimal with "00", not in hex. So "0A0B" gives 21
            // and "21", a sum of 5 gives "05", and a sum of 255 gives "255".
            return num.ToString("00");
        }

        public static string CheckDigit2(byte[] data)
        {
            // This is the same modulo-256 sum taken over raw bytes, also written in decimal:
            // {0x0A, 0x0B} gives "21".
            return (data.Sum(b => b) % 256).ToString("00");
        }
        /// <summary>
        /// Maps num to fixed two-character strings. With style 1, 0 gives "46" and any other num
        /// gives "4E". With style 2, 1 and 2 give "2B" and "2D" and anything else gives "00". Any
        /// other style gives "00".
        /// </summary>
        public static string ConsoleSettingHex(int num, int style = 1)
        {
            if (style == 1)
            {
                switch (num)
                {
                    case 0:
                        return "46";
                    case 1:
                        return "4E";
                    default:
                        return "4E";
                }
            }
            else if (style == 2)
            {
                switch (num)
                {
                    case 0:
                        return "00";
                    case 1:
                        return "2B";
                    case 2:
                        return "2D";
                    default:
                        return "00";
                }
            }
            return "00";
        }
    }

}
