/*
 * Turns strings into uppercase hex DES ciphertext and back, using a fixed key and IV that are the
 * same in both methods. Encrypt takes bytes from the platform default encoding, encrypts them
 * through a CryptoStream into memory, and hex-encodes the result. Decrypt reverses each of these
 * steps in the opposite order. Any exception in either method makes it return its input unchanged,
 * so a caller cannot tell a failure from a result by looking at the type. DESCryptoServiceProvider
 * uses CBC with PKCS7 padding by default. An n-byte input therefore yields (n/8+1)*8 cipher bytes:
 * 3 bytes give 8 bytes, which is 16 hex characters.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Data;


namespace SynchroData.Mapping
{
    /// <summary>
    /// DES加密与解密
    /// </summary>
    public class MD5s
    {
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="pToEncrypt"></param>
        /// <returns></returns>
        public static string Encrypt(string pToEncrypt)
        {
            byte[] MyKey = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };
            byte[] MyIV = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            try
            {
                // Encoding.Default depends on the platform and the machine. Text round-trips only
                // when Encrypt and Decrypt see the same default encoding.
                byte[] inputByteArray = System.Text.Encoding.Default.GetBytes(pToEncrypt);//默认代码页
                des.Key = MyKey;
                des.IV = MyIV;
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                // This writes the padded final block. Without it the last partial block would stay
                // buffered and never reach ms.
                cs.FlushFinalBlock();
                StringBuilder ret = new StringBuilder();
                foreach (byte b in ms.ToArray())
                {
                    // X2 always gives two uppercase digits per byte, so 0x0A becomes "0A". Decrypt
                    // depends on that fixed width when it reads the text back two characters at a
                    // time.
                    ret.AppendFormat("{0:X2}", b);
                }
                ret.ToString();
                return ret.ToString();
            }
            catch
            {
                // A null input throws inside the try, so null is returned as null.
                return pToEncrypt;
            }
            finally
            {
                des = null;
            }

        }
        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="pToDecrypt"></param>
        /// <returns></returns>
        public static string Decrypt(string pToDecrypt)
        {
            //解密
            byte[] MyKey = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };
            byte[] MyIV = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            try
            {
                // The integer division drops a trailing odd character, so 17 hex characters decode
                // to 8 bytes.
                byte[] inputByteArray = new byte[pToDecrypt.Length / 2];
                for (int x = 0; x < pToDecrypt.Length / 2; x++)
                {
                    // Each pair is parsed as base 16, so "0A" gives 10. A non-hex character throws
                    // and sends control to the catch.
                    int i = (Convert.ToInt32(pToDecrypt.Substring(x * 2, 2), 16));
                    inputByteArray[x] = (byte)i;
                }
                des.Key = MyKey;
                des.IV = MyIV;
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                // Removes the padding on the last block. A padding mismatch, caused by a different
                // key or altered text, throws here, and the input is returned as is.
                cs.FlushFinalBlock();
                StringBuilder ret = new StringBuilder();
                return System.Text.Encoding.Default.GetString(ms.ToArray());
            }
            catch
            {
                return pToDecrypt;
            }
            finally
            {
                des = null;
            }

        }
    }
}
