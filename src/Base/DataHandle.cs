/*
 * Stateless helpers for byte frames: hex text conversion, little- and big-endian integer decoding,
 * list padding and 8-bit checksums. None of them checks bounds, so a short array or a bad offset
 * throws IndexOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MiteRex.Base
{
    public class DataHandle
    {
        /// <summary>
        /// 字节转string类型字符
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ByteArrayToHexString(byte[] data)
        {
            StringBuilder sb = new StringBuilder(data.Length * 3);
            foreach (byte b in data)
            {
                // Each byte becomes two hex digits and the result is upper-cased, so {0x0A, 0xFF}
                // gives "0AFF".
                sb.Append(Convert.ToString(b, 16).PadLeft(2, '0'));
            }
            return sb.ToString().ToUpper();
        }

        /// <summary>
        /// string字符转byte数组
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static byte[] HexStringToByteArray(string s)
        {
            // Spaces are dropped first, so "0A FF" gives {0x0A, 0xFF}. An odd digit count returns
            // null, and a non-hex pair makes Convert.ToByte throw FormatException.
            s = s.Replace(" ", "");
            if (s.Length % 2 != 0)
                return null;
            byte[] buffer = new byte[s.Length / 2];
            for (int i = 0; i < s.Length; i += 2)
                buffer[i / 2] = Convert.ToByte(s.Substring(i, 2), 16);
            return buffer;
        }

        public static int BytesToInt(byte[] src, int offset = 0)
        {
            // Little-endian: {01, 02, 03, 04} gives 0x04030201.
            return (((int)src[offset] & 0xFF) << 0)
                    | (((int)src[offset + 1] & 0xFF) << 8)
                    | (((int)src[offset + 2] & 0xFF) << 16)
                    | (((int)src[offset + 3] & 0xFF) << 24);
        }

        public static Int32 BytesToInt2(byte[] src, int offset = 0)
        {
            // Big-endian: {01, 02, 03, 04} gives 0x01020304.
            return (((Int32)src[offset] & 0xFF) << 24)
                    | (((Int32)src[offset + 1] & 0xFF) << 16)
                    | (((Int32)src[offset + 2] & 0xFF) << 8)
                    | ((Int32)src[offset + 3] & 0xFF);
        }

        public static Int16 BytesToShort(byte[] src, int offset = 0)
        {
            // Little-endian, so {0x34, 0x12} gives 0x1234. BytesToShort2 reads the same pair
            // big-endian and gives 0x3412.
            return (Int16)(((int)src[offset] & 0xFF) << 0
                    | (((int)src[offset + 1] & 0xFF) << 8));
        }

        public static Int16 BytesToShort2(byte[] src, int offset = 0)
        {
            return (Int16)(((int)src[offset] & 0xFF) << 8
                    | ((int)src[offset + 1] & 0xFF) << 0);
        }

        /// <summary>
        /// Appends num copies of data to the same list and returns it; a zero or negative num adds
        /// nothing.
        /// </summary>
        public static List<byte> List_Add(List<byte> list, byte data ,int num)
        {
            for(var i = 0; i< num; i++)
            {
                list.Add(data);
            }
            return list;
        }

        public static byte CheckSum(byte[] pbuf, int buf_len, int start_index = 0)
        {
            int i;
            byte checksum = 0;
            // buf_len is an exclusive end index, not a count from start_index. The byte sum wraps
            // modulo 256, so 0xFF + 0x02 gives 0x01.
            for (i = start_index; i < buf_len; i++)
            {
                checksum += pbuf[i];
            }
            return checksum;
        }

        public static byte CheckSum_Xor(byte[] pbuf, int buf_len,int start_index)
        {
            int i;
            byte checksum = 0;
            for (i = start_index; i < buf_len; i++)
            {
                // XOR of the same range: 0x0F ^ 0xF0 gives 0xFF, and an empty range gives 0.
                checksum ^= pbuf[i];
            }
            return checksum;
        }
    }
}
