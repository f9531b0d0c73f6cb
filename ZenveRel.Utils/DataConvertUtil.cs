/*
 * Conversions between hex text, ASCII and UTF-8 text, integers, binary digit strings and bit
 * fields inside bytes, used to build and parse byte frames. Some methods build on others:
 * StrToBytes uses HexStrTobyte, GetAllBits uses GetBits, BytesToPassword uses HEXtoString, and
 * Int32ToDoubleStr and DecimalToDoubleStr pad through LimitLength. Bit ranges are given as a high
 * startBit and a low endBit, both inclusive, with bit 0 as the lowest. Every method is static and
 * keeps no state.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace ZenveRel.Utils
{
    public static class DataConvertUtil
    {
        /// <summary>
        /// 传入字节,将字节转为16进制字符串
        /// </summary>
        /// <param name="bytes">字节</param>
        /// <returns></returns>
        public static string ByteToHexStr(this byte[] bytes)
        {
            string hexString = "";
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    // Same output as ByteToStr: uppercase pairs, each followed by a space, and a
                    // trailing space at the end.
                    hexString += bytes[i].ToString("X2") + " ";
                }
            }
            return hexString;
        }

        /// <summary>
        /// ASCII字符串 转 HEX字符串
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ASCIItoHEX(string data)
        {
            string hexStr = "";
            foreach (var item in data)
            {
                // Each character is encoded on its own and written as two lowercase digits, so
                // "Az" gives "417a". A character outside ASCII becomes the encoder's replacement
                // byte "?" (3f).
                var tempHex = Encoding.ASCII.GetBytes(item + "")[0].ToString("x2");
                hexStr += tempHex;
            }
            return hexStr;
        }

        /// <summary>
        /// 16进制字符串转字节
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static byte[] HexStrTobyte(string hexString)
        {
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
                hexString += " ";
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = System.Convert.ToByte(hexString.Substring(i * 2, 2).Trim(), 16);
            return returnBytes;
        }

        /// <summary>
        /// 16进制转字符串
        /// </summary>
        /// <returns>字符串</returns>
        public static string HEXtoString(string str)
        {
            string redStr = string.Empty;

            str = str.Replace(" ", "");
            char[] arrChar = str.ToCharArray();

            for (int i = 0; i < arrChar.Length / 2; i++)
            {
                // Each digit pair becomes one char in the range U+0000 to U+00FF, and an odd last
                // digit is dropped: "4142" gives "AB".
                char temp = (char)uint.Parse(arrChar[2 * i] + "" + arrChar[2 * i + 1], System.Globalization.NumberStyles.AllowHexSpecifier);
                redStr = redStr + temp;
            }

            return redStr;
        }

        /// <summary>
        ///  16进制数字符串 转10进制
        /// </summary>
        /// <param name="str16"></param>
        /// <returns></returns>
        public static string Str16toStr10(string str)
        {
            // The text is read as a 32-bit two's complement value: "1A" gives "26" and "FFFFFFFF"
            // gives "-1".
            return int.Parse(str, System.Globalization.NumberStyles.AllowHexSpecifier).ToString();
        }

        /// <summary>
        /// 将int的十进制文本重新解析为int
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public static int Str10toStr16(int num)
        {
            // Zero and positive numbers come back unchanged. The text of a negative number carries
            // a leading sign, which AllowParentheses alone does not accept, so int.Parse throws a
            // FormatException.
            return int.Parse(num.ToString(), System.Globalization.NumberStyles.AllowParentheses);
        }

        /// <summary>
        /// 16进制字符串转字节
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static byte[] HexStrToBytes(string hexString)
        {
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
                hexString += " ";
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = System.Convert.ToByte(hexString.Substring(i * 2, 2).Replace(" ", ""), 16);
            return returnBytes;
        }

        /// <summary>
        /// 普通字符转换成unicode码
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static byte[] StringToUTF8(string str)
        {
            return Encoding.GetEncoding("UTF-8").GetBytes(str);
        }


        /// <summary>
        /// unicode码转换成普通字符
        /// </summary>
        /// <returns></returns>
        public static string UTF8ToString(byte[] buffer)
        {
            // Invalid UTF-8 sequences decode to U+FFFD instead of throwing.
            return Encoding.GetEncoding("UTF-8").GetString(buffer);
        }
        /// <summary>
        ///累加和校验,返回和对256取余
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string CheckDigit(string str)
        {
            int num = 0;
            byte[] Bytes = new byte[str.Length / 2];
            for (int i = 0; i < (str.Length / 2); i++)
            {
                Bytes[i] = System.Convert.ToByte(str.Substring(i * 2, 2), 16); //以每两位转换成一字符。
                num = num + Bytes[i];
            }
            num %= 256;
            // Same decimal, modulo-256 result as ConvertMethods.CheckDigit: "FF02" sums to 257 and
            // gives "01".
            return num.ToString("00");
        }

        /// <summary>
        /// 转为两位16进制
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public static string Int32ToDoubleStr(int data, int length = 2)
        {
            // Uppercase hex, padded to length but never cut: 10 gives "0A" and 300 gives "12C".
            return LimitLength(data.ToString("x").ToUpper(), length);
        }
        /// <summary>
        /// 10进制转2位16进制字符
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string DecimalToDoubleStr(decimal data, int length = 2, bool IsExchange = false)
        {
            // Convert.ToInt32 rounds a decimal to the nearest integer with ties to even, so 2.5
            // gives "02" and 3.5 gives "04".
            string str = Convert.ToInt32(data).ToString("X").ToUpper();
            str = LimitLength(str, length);
            if (IsExchange)
            {
                // Swaps the two halves when the padded text has exactly length digits: 0x1234 with
                // length 4 gives "1234" and then "3412".
                str = str.Substring(length / 2, str.Length / 2) + str.Substring(0, str.Length / 2);
            }
            return str;
        }

        /// <summary>
        /// 限制数值长度.不够高位补零
        /// </summary>
        /// <param name="str"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        public static string LimitLength(string str, int len = 2)
        {
            // Pads with leading zeros only; a string already longer than len is returned as it is.
            while (len > str.Length)
                str = "0" + str;
            return str;
        }

        /// <summary>
        /// 转为2直接返回2个字节
        /// </summary>
        /// <returns></returns>
        public static byte[] NumToDoubleBytes(int num, bool IsFirstLow = true)
        {
            // Meant for 0 to 65535. For 4660 (0x1234), HP is 0x12 and LP is 0x34, so the default
            // low-first order gives {0x34, 0x12}.
            int HP = num / 256;
            int LP = num % 256;
            if (IsFirstLow)
            {
                return new byte[] { (byte)LP, (byte)HP };
            }
            else
            {
                return new byte[] { (byte)HP, (byte)LP };
            }
        }
        /// <summary>
        /// 数字的字节数组转为数字
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static int BytesToNum(byte[] bytes)
        {
            int num = 0;
            for (int i = 0, len = bytes.Length; i < len; i++)
            {
                // Big-endian: {0x12, 0x34} gives 4660 and an empty array gives 0. With more than
                // four bytes the oldest bytes are shifted out of the int.
                num = num * 256;
                num += bytes[i];
            }
            return num;
        }

        /// <summary>
        /// 字节转换成Int
        /// </summary>
        /// <param name="buf"></param>
        /// <returns></returns>
        public static int BytesToInt(byte bytesArray)
        {
            string hex = bytesArray.ToString("X2");
            // The hex round trip returns the plain byte value, 0 to 255: 0xAB gives "AB" and then
            // 171.
            return int.Parse(hex, System.Globalization.NumberStyles.AllowHexSpecifier);
        }

        /// <summary>
        /// 取出单个字节中指定的位,取0为最低位,7为最高位
        /// </summary>
        /// <param name="data"></param>
        /// <param name="startBit"></param>
        /// <param name="endBit"></param>
        /// <returns></returns>
        public static byte GetBits(byte data, int startBit, int endBit)
        {
            // Any out-of-range or reversed bit range returns 0.
            if (startBit > 7 || endBit > 7 || startBit < endBit) { return 0; }
            //清除高位位 
            data = (byte)(data & (0xFF >> (7 - startBit)));
            //清除低位
            data = (byte)(data >> endBit);
            // For data 0b10110110 with startBit 5 and endBit 2, masking with 0x3F gives
            // 0b00110110, and shifting right by 2 gives 13, which is bits 5 to 2 (1101).
            return data;
        }

        /// <summary>
        /// 设置单个字节中指定的位的值,取0为最低位,7为最高位
        /// </summary>
        /// <param name="data"></param>
        /// <param name="startBit"></param>
        /// <param name="endBit"></param>
        /// <returns></returns>
        public static byte SetBits(byte data, int startBit, int endBit, byte value)
        {
            // An invalid range returns 0, not the unchanged data.
            if (startBit > 7 || endBit > 7 || startBit < endBit) { return 0; }
            //清除待设置位中的原始值
            byte mask = (byte)((0xFF >> (7 - startBit)) & (0xFF << (endBit)));
            mask = (byte)~mask;
            data = (byte)(data & mask);
            //截取value值中待设置位数长度的值
            value = (byte)(value & (0xFF >> (7 - startBit + endBit)));
            value = (byte)(value << (endBit));
            //设置值
            data = (byte)(data | value);
            return data;
        }

        /// <summary>
        /// 设置数组中指定的位的值(暂时未测试):取0为最低位,7为最高位
        /// </summary>
        /// <param name="data"></param>
        /// <param name="startBit"></param>
        /// <param name="endBit"></param>
        /// <returns></returns>
        public static byte[] SetBits(byte[] data, int startBit, int endBit, int value)
        {
            // Bit n of the array is bit n % 8 of data[n / 8], so data[0] holds the lowest bits. An
            // invalid array or range returns null. The array passed in is changed in place and
            // returned.
            if (data == null || data.Length == 0 || startBit < 0 || startBit >= 8 * data.Length || endBit < 0 || endBit > startBit)
                return null;
            //计算开始索引位置
            var startIndex = startBit / 8;
            //计算结束索引位置
            var endIndex = endBit / 8;
            //计算开始位置
            var startBitPosition = startBit % 8;
            //计算结束位置
            var endBitPosition = endBit % 8;
            //循环赋值
            for (int i = startIndex; i >= endIndex; i--)
            {
                int tempStartBit = 7;
                int tempEndBit = 0;
                if (i == startIndex) tempStartBit = startBitPosition;
                if (i == endIndex) tempEndBit = endBitPosition;
                for (int j = tempStartBit; j >= tempEndBit; j--)
                {
                    //value 的第 (i * 8 + j - endBit) 位写入第 i 字节的第 j 位
                    data[i] = (byte)(data[i] & ~(1 << j));
                    // Bit (n - endBit) of value goes to array bit n. For {0,0} with bits 11 to 4
                    // and value 0xAB, data[0] becomes 0xB0 and data[1] becomes 0x0A.
                    data[i] = (byte)(data[i] | (((value >> (i * 8 + j - endBit)) & 1) << j));
                }
            }
            return data;
        }

        /// <summary>
        /// 获取数组中指定数组的字节,取0为最低位,7为最高位
        /// </summary>
        /// <param name="data"></param>
        /// <param name="startIndex"></param>
        /// <param name="endBit"></param>
        /// <returns></returns>
        public static string BytesToStr(byte[] data, int startIndex, int length)
        {
            //获取字节
            var bytes = data.Skip(startIndex).Take(length).ToArray();
            //转换
            return new string(Encoding.UTF8.GetString(bytes).Where(c => !char.IsControl(c)).ToArray());
        }

        /// <summary>
        /// 获取数组中指定数组的字节,取0为最低位,7为最高位
        /// </summary>
        /// <param name="data"></param>
        /// <param name="startIndex"></param>
        /// <param name="endBit"></param>
        /// <returns></returns>
        public static string GetAllBits(byte[] data, int startIndex, int length)
        {
            //获取字节
            var bytes = data.Skip(startIndex).Take(length).ToArray();
            string result = string.Empty;
            foreach (var item in bytes)
            {
                // GetBits(item, 7, 0) returns the byte unchanged. Each later byte's eight digits
                // are put in front, so {0x01, 0x80} gives "1000000000000001".
                result = $"{Convert.ToString(GetBits(item, 7, 0), 2).PadLeft(8, '0')}{result}";
            }
            return result;
        }

        /// <summary>
        /// 获取数组中指定数组的字节,取0为最低位,7为最高位
        /// </summary>
        /// <param name="data"></param>
        /// <param name="startIndex"></param>
        /// <param name="endBit"></param>
        /// <returns></returns>
        public static int BytesToInt(byte[] data, int startIndex, int length)
        {
            //获取字节
            var bytes = data.Skip(startIndex).Take(length).ToArray();
            //不足4字节时高位补零
            Array.Resize(ref bytes, Math.Max(bytes.Length, 4));
            //转换
            return BitConverter.ToInt32(bytes, 0);
        }


        /// <summary>
        /// string转byte数组
        /// </summary>
        /// <param name="bytes1"></param>
        /// <param name="data"></param>
        public static byte[] StrToBytes(byte[] bytes1, string data, int startIndex)
        {
            // The bytes are written into bytes1 in place, and the same array is returned. CopyTo
            // throws an ArgumentException when bytes1 has no room for them from startIndex.
            HexStrTobyte(data).CopyTo(bytes1, startIndex);
            return bytes1;
        }

        public static string StrToInt2(string str, int len)
        {
            string res = string.Empty;

            // Text that is not a valid int gives only padding zeros: "abc" with len 4 gives
            // "0000", and "5" gives "0101". The digits are never cut to len.
            if (int.TryParse(str, out int res_tmp))
            {
                res = Convert.ToString(res_tmp, 2);
            }
            while (res.Length < len)
            {
                res = "0" + res;
            }
            return res;
        }

        /// <summary>
        /// 获得密码
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string BytesToPassword(byte[] data, int startIndex, int len, int pwdLen)
        {
            var bytes = data.Skip(startIndex).Take(len).ToArray();
            // BitConverter gives uppercase pairs joined by "-", and the dashes are removed here.
            var strPwd = BitConverter.ToString(bytes).Replace("-", "");
            //长度补0或者截取
            if (pwdLen > strPwd.Length)
            {
                while (strPwd.Length < pwdLen)
                {
                    strPwd = "0" + strPwd;
                }
            }
            else if (pwdLen < strPwd.Length)
            {
                // The hex text is padded on the left or cut on the right to pwdLen digits. For
                // {0x31, 0x32, 0x00, 0x00} with pwdLen 8, "31320000" decodes to "12\0\0", and
                // removing NULs gives "12".
                strPwd = strPwd.Substring(0, pwdLen);
            }
            return HEXtoString(strPwd).Replace("\0", "");
        }

        /// <summary>
        /// 10进制转2进制
        /// </summary>
        /// <param name="value"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        public static string Int10ToInt2(int value, int len)
        {
            // 5 with len 8 gives "00000101". Negative values give 32 digits of two's complement.
            var tmp = Convert.ToString(value, 2).Replace(" ", "");
            while (tmp.Length < len)
            {
                tmp = "0" + tmp;
            }
            return tmp;
        }

        /// <summary>
        /// 8进制转2进制
        /// </summary>
        /// <param name="value"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        public static string Int8ToInt2(string str, int len)
        {
            // The text is read as octal: "17" is 15, and with len 6 this gives "001111". A digit 8
            // or 9 throws a FormatException.
            var tmp = Convert.ToString(Convert.ToInt32(str, 8), 2);
            while (tmp.Length < len)
            {
                tmp = "0" + tmp;
            }
            return tmp;
        }
        /// <summary>
        /// copy数组到总数组
        /// </summary>
        /// <param name="bytes1"></param>
        /// <param name="data"></param>
        public static byte[] CopyModifyToTotal(byte[] totalBytes, byte[] modifyBytes, int len, int startIndex)
        {
            // The resize zero-fills or cuts to len. It assigns a new array to the local parameter
            // only, so the caller's modifyBytes keeps its own length.
            Array.Resize(ref modifyBytes, len);
            for (int j = modifyBytes.Length - 1; j >= modifyBytes.Length - (len - modifyBytes.Length); j--)
            {
                modifyBytes[j] = 0;
            }
            // Writes len bytes into totalBytes at startIndex, in place, and returns the same
            // array.
            modifyBytes.CopyTo(totalBytes, startIndex);
            return totalBytes;
        }
    }
}
