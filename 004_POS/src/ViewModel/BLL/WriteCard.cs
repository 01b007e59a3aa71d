/*
 * Byte helpers that turn hex text into bytes, join two arrays, and drop every byte equal to a
 * given value. StringToByteArrayFastest calls GetHexVal once per hex digit, while the other
 * methods stand alone. The class keeps no state, so one instance can serve every call.
 */
using log4net;
using System;
using System.Collections.Generic;

namespace POS.ViewModel.BLL
{
    public class WriteCard
    {
        /// <summary>
        /// HexStr => ByteArray
        /// </summary>
        /// <param name="hex"></param>
        /// <returns></returns>
        public byte[] StringToByteArrayFastest(string hex)
        {
            // An odd length gets a leading zero, so "ABC" becomes "0ABC" and yields 0x0A, 0xBC. A
            // null string throws on Length.
            if (hex.Length % 2 == 1)
            {
                hex = "0" + hex; // 补齐偶数位
            }

            int arrayLength = hex.Length >> 1;

            byte[] buffer = new byte[arrayLength];

            for (int i = 0; i < arrayLength; ++i)
            {
                // Character 2i gives the high nibble and character 2i+1 the low one. For example,
                // "7F" gives (7 << 4) + 15 = 127.
                buffer[i] = (byte)((GetHexVal(hex[i << 1]) << 4) + GetHexVal(hex[(i << 1) + 1]));

            }

            return buffer;
        }

        /// <summary>
        /// HexStr字符 => IntType
        /// </summary>
        /// <param name="hex"></param>
        /// <returns></returns>
        public int GetHexVal(char hex)
        {
            int val = hex;
            // Digits (codes 48 to 57) have 48 subtracted, upper-case letters 55 and lower-case
            // letters 87, so '9' is 9 and both 'B' and 'b' are 11. No character is rejected.
            return val - (val < 58 ? 48 : (val < 97 ? 55 : 87));
        }

        /// <summary>
        /// ByteArray 拼接
        /// </summary>
        /// <param name="bBig"></param>
        /// <param name="bSmall"></param>
        /// <returns></returns>
        public byte[] CopyToBig(byte[] bBig, byte[] bSmall)
        {
            byte[] destBts = new byte[bBig.Length + bSmall.Length]; //目标数组

            // bBig fills the front and bSmall follows it, so {1,2} and {3} give {1,2,3}. Either
            // array may be empty.
            System.Buffer.BlockCopy(bBig, 0, destBts, 0, bBig.Length); //把数组源1拷贝到结果集中

            System.Buffer.BlockCopy(bSmall, 0, destBts, bBig.Length, bSmall.Length); //把数组源2拷贝到结果集中
            return destBts;
        }

        /// <summary>
        /// 裁剪ByteArray
        /// </summary>
        /// <param name="b"></param>
        /// <param name="cut"></param>
        /// <returns></returns>
        public byte[] ByteCut(byte[] b, byte cut)
        {
            List<byte> list = new List<byte>();
            list.AddRange(b);
            // The loop walks backwards so that RemoveAt does not shift entries not yet checked.
            // Every match is removed, not only trailing ones, so {1,0,2,0} with cut 0 gives {1,2}.
            // The input array is left unchanged.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (list[i] == cut)
                {
                    list.RemoveAt(i);
                }
            }
            byte[] buffer = new byte[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                buffer[i] = list[i];
            }
            return buffer;
        }
    }
}
