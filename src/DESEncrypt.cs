/*
 * Turns Base64 DES-CBC ciphertext back into UTF-8 text, taking both key and IV from the MD5 digest
 * of the key string. Any exception, such as bad Base64 or bad padding, is swallowed and reported
 * as an empty string.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    /// <summary>
    /// DES解密（DES-CBC/PKCS7，密钥为MD5(key)前8字节，向量为后8字节）
    /// </summary>
    public static class DESEncrypt
    {
        /// <summary>
        /// DES解密Base64密文，无法解密时返回空字符串
        /// </summary>
        /// <param name="encrypted">Base64密文</param>
        /// <param name="key">密钥</param>
        /// <returns></returns>
        public static string DecryptByDES(string encrypted, string key)
        {
            try
            {
                byte[] hash;
                using (var md5 = MD5.Create())
                {
                    hash = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
                }

                using (var des = new DESCryptoServiceProvider())
                {
                    des.Mode = CipherMode.CBC;
                    des.Padding = PaddingMode.PKCS7;
                    // MD5 gives 16 bytes: bytes 0–7 become the key and bytes 8–15 the IV, so the
                    // encrypting side must split the digest the same way.
                    des.Key = hash.Take(8).ToArray();
                    des.IV = hash.Skip(8).Take(8).ToArray();
                    byte[] data = Convert.FromBase64String(encrypted);
                    using (var ms = new MemoryStream())
                    using (var cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(data, 0, data.Length);
                        // FlushFinalBlock strips the PKCS7 padding and throws if it is malformed,
                        // which lands in the catch; only after it does ms hold the whole
                        // plaintext.
                        cs.FlushFinalBlock();
                        return Encoding.UTF8.GetString(ms.ToArray());
                    }
                }
            }
            catch
            {
                // An empty result therefore means either a failure or a plaintext that was itself
                // empty.
                return "";
            }
        }
    }
}
