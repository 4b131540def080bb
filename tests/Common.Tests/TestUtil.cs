using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Xunit;

// Every test shares one process-wide HttpRuntime.Cache (RemoveAllCache clears it), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Common.Tests
{
    internal static class TestUtil
    {
        /// <summary>Encrypts as the POS terminals do: Base64 of DES-CBC/PKCS7, key and IV from MD5 of the key.</summary>
        public static string EncryptByDES(string text, string key)
        {
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(key));
            using (var des = new DESCryptoServiceProvider { Key = hash.Take(8).ToArray(), IV = hash.Skip(8).ToArray() })
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>Polls until the condition holds or the time is up.</summary>
        public static bool WaitFor(Func<bool> condition, int timeoutMs = 10000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > timeoutMs)
                {
                    return false;
                }
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>
        /// Waits for a file under the base directory that contains the text. The path is joined as
        /// LoggerHelper joins it: in Mono's test AppDomain the base directory has no trailing slash.
        /// </summary>
        public static bool WaitForFileText(string relativePath, string text)
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + relativePath;
            return WaitFor(() =>
            {
                try
                {
                    // Reads with FileShare.ReadWrite: a reader that denies writing would make the
                    // logger's own open fail, and it drops that entry.
                    if (!File.Exists(path))
                    {
                        return false;
                    }
                    using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    {
                        return reader.ReadToEnd().Contains(text);
                    }
                }
                catch (IOException)
                {
                    return false;
                }
            });
        }

        public static string NewId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 8);
        }
    }

    /// <summary>The stand-in for the outside HTTP services, on the port of the test settings, started once.</summary>
    public class StubServerFixture : IDisposable
    {
        public StubServer.StubServer Server { get; } = new StubServer.StubServer(18080);

        public StubServerFixture()
        {
            Server.Start();
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    [CollectionDefinition("StubServer")]
    public class StubServerCollection : ICollectionFixture<StubServerFixture>
    {
    }
}
