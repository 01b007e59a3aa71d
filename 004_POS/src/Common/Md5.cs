/*
 * Hashes text or a file's contents with MD5 and returns the digest as hex text, through three
 * independent static methods that share no state. Encrypt16 hashes the bytes from the system
 * default encoding and keeps a middle slice as uppercase hex. Encrypt32 hashes UTF-8 bytes and
 * returns all 16 bytes as 32 uppercase characters. GetMD5HashFromFile streams the file and returns
 * 32 lowercase characters, or null on failure.
 */
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System;

namespace POS.Common
{
    /// <summary>
    /// Md5加密或者其他加密方式
    /// </summary>
    public class Md5
    {
        /// <summary>
        /// Md5加密16位
        /// </summary>
        /// <param name="ConvertString">需要加密的值</param>
        /// <returns></returns>
        public static string Encrypt16(string ConvertString)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // Encoding.Default follows the machine's code page, so non-ASCII input can hash
            // differently on another system. The 8 bytes at indices 4 through 11 come out as
            // dash-joined uppercase pairs, 23 characters, which the next line strips to 16.
            string hash = BitConverter.ToString(md5.ComputeHash(Encoding.Default.GetBytes(ConvertString)), 4, 8);
            hash = hash.Replace("-", "");
            return hash;
        }

        /// <summary>
        /// Md5加密32位
        /// </summary>
        /// <param name="stringToEncrypt">需要加密的值</param>
        /// <returns></returns>
        public static string Encrypt32(string stringToEncrypt)
        {
            string sEncrypted = ""; //加密结果字符串。
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create(); //实例化一个md5对像

            // 加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择　
            byte[] btEncrypted = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(stringToEncrypt));

            for (int i = 0; i < btEncrypted.Length; i++)
            {
                // X2 pads each byte to two uppercase digits, so 0x0A becomes 0A and the result is
                // always 32 characters long.
                sEncrypted += btEncrypted[i].ToString("X2");
            }

            return sEncrypted;
        }

        /// <summary>
        /// 获取MD5HASH值
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetMD5HashFromFile(string fileName)
        {
            try
            {
                FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] hashBytes = md5.ComputeHash(fs);
                fs.Close();

                //转换成字符串
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    // Lowercase x2 is used here, so this output differs in case from Encrypt32 for
                    // the same bytes.
                    sb.Append(hashBytes[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception)
            {
                // Callers must check for null, which covers a missing file, denied access and read
                // errors alike.
                return null;
            }
        }
    }
}
