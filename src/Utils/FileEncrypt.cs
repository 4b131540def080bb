/*
 * Reads a DES-encrypted XML file, resolving relative names against the application's base
 * directory, and parses the decrypted text into an XElement; a missing file gives null.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace Common.Utils
{
    /// <summary>
    /// 加密配置文件读取
    /// </summary>
    public static class FileEncrypt
    {
        /// <summary>
        /// 读取并解密配置文件（相对路径基于程序目录），文件不存在返回null
        /// </summary>
        /// <param name="filename">文件名</param>
        /// <param name="key">密钥</param>
        /// <returns>XML 根节点</returns>
        public static XElement DecryptFile(string filename, string key)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, filename);
            if (!File.Exists(path))
            {
                return null;
            }

            // A wrong key makes DecryptByDES return "", and XElement.Parse then throws
            // XmlException instead of returning null.
            return XElement.Parse(DESEncrypt.DecryptByDES(File.ReadAllText(path), key));
        }
    }
}
