/*
 * Provides small string transforms: DES encryption and decryption with a built-in key and IV,
 * decoding of a Base64 variant that escapes its special characters, an MD5 hex digest and a
 * per-character XOR. Encrypt and Decrypt form a pair. Decrypt expects the uppercase hex text that
 * Encrypt produces, and both return their input unchanged when any step fails.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace POS.ViewModel.Mapping
{
    public class MD5s
    {
        /// <summary>   
        /// DES加密   
        /// </summary>     
        public static string Encrypt(string pToEncrypt)
        {
            byte[] _key = new byte[]{ 0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00};
            byte[] _iv = new byte[]{ 0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00};
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            try
            {
                // Text is converted with the system default code page, so Decrypt has to run under
                // the same code page to get the original text back. DES with its default padding
                // rounds up to whole 8-byte blocks, so 5 input bytes become 8 cipher bytes, or 16
                // hex characters.
                byte[] buffer = Encoding.Default.GetBytes(pToEncrypt);
                des.Key = _key;
                des.IV = _iv;
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
                cs.Write(buffer, 0, buffer.Length);
                cs.FlushFinalBlock();
                StringBuilder ret = new StringBuilder();
                foreach (byte b in ms.ToArray())
                {
                    // Each byte becomes two uppercase hex digits, so the output length is always
                    // twice the cipher length.
                    ret.AppendFormat("{0:X2}", b);
                }
                return ret.ToString();
            }
            catch
            {
                // On any failure the plain input is returned, so the result alone does not show
                // whether encryption happened.
                return pToEncrypt;
            }
            finally
            {
                des = null;
            }
        }
        /// <summary>   
        /// DES解密   
        /// </summary>     
        public static string Decrypt(string pToDecrypt)
        {
            byte[] _key = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};
            byte[] _iv = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            try
            {
                // Each pair of hex characters becomes one byte, and an odd trailing character is
                // ignored. A pair that is not hex throws, and the method falls through to
                // returning the input unchanged.
                byte[] inputByteArray = new byte[pToDecrypt.Length / 2];
                for (int x = 0; x < pToDecrypt.Length / 2; x++)
                {
                    int i = (Convert.ToInt32(pToDecrypt.Substring(x * 2, 2), 16));
                    inputByteArray[x] = (byte)i;
                }
                des.Key = _key;
                des.IV = _iv;
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                cs.FlushFinalBlock();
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
        /// <summary>
        /// 解密Base64String
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string Decode(string data)
        {
            // The pairs _a, _b and _c are turned back into +, / and = before standard Base64
            // decoding, and the bytes are read as UTF-8. There is no catch, so invalid Base64 or a
            // null argument throws to the caller.
            var charcode = Convert.FromBase64String(data.Replace("_a", "+").Replace("_b", "/").Replace("_c", "="));
            return Encoding.UTF8.GetString(charcode);
        }
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string getMd5(string s)
        {
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            // The hash input uses the default code page, and the 16-byte digest is written as 32
            // lowercase hex characters.
            byte[] result = md5.ComputeHash(System.Text.Encoding.Default.GetBytes(s));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in result)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
        public static string KL(string inStr)
        {
            char[] chars = inStr.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                // Each character is XORed with the code of 't', so applying KL twice returns the
                // original string. Characters equal to 't' become the null character.
                chars[i] = (char)(chars[i] ^ 't');
            }
            string s = new string(chars);
            return s;
        }
    }
}
