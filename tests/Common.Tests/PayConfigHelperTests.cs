/*
 * Writes XML encrypted with the machine's MAC as the key, then reads it back through
 * PayConfigHelper to check element mapping, trimming, missing-file handling and property copying.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Common.Tests
{
    public class PayConfigHelperTests
    {
        public class PayLogConfig
        {
            public string Url { get; set; }
            public int Port { get; set; }
            public List<string> Areas { get; set; }
        }

        private static string WriteEncrypted(string xml)
        {
            // A unique name in the base directory; only the bare name is returned, and that is all
            // the helper is given.
            string name = "cfg_" + TestUtil.NewId() + ".xml";
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name),
                TestUtil.EncryptByDES(xml, GetSystemInfo.GetMacAddress()));
            return name;
        }

        [Fact]
        public void GetConfig_ReadsFileEncryptedWithMachineKey()
        {
            // The lowercase url element fills Url, Port is parsed to int, and the Areas text is
            // read as a JSON array into the list.
            string name = WriteEncrypted("<PayLog><url>http://pay/</url><Port>8080</Port><Areas>[\"GD\",\"SC\"]</Areas></PayLog>");

            var cfg = PayConfigHelper.GetConfig<PayLogConfig>(name);

            Assert.Equal("http://pay/", cfg.Url);
            Assert.Equal(8080, cfg.Port);
            Assert.Equal(new[] { "GD", "SC" }, cfg.Areas);
        }

        [Fact]
        public void LoadDecryptedXml_GetTrimmedValue_AndMissingFile()
        {
            var root = PayConfigHelper.LoadDecryptedXml(WriteEncrypted("<Cfg><Key>  abc  </Key></Cfg>"));
            Assert.Equal("abc", PayConfigHelper.GetTrimmedValue(root, "Key"));
            Assert.Null(PayConfigHelper.GetTrimmedValue(root, "None"));

            Assert.Null(PayConfigHelper.LoadDecryptedXml("no_such_file.xml"));
            Assert.Null(PayConfigHelper.GetConfig<PayLogConfig>("no_such_file.xml"));
        }

        [Fact]
        public void CopyProperties_SkipsNullAndEmptyStrings()
        {
            var target = new PayRecordHelpl { PayID = "keep", Area = "keep", Amt = 5, IsUpGoods = true };
            // String properties that are null or empty leave the target alone, but value-type
            // properties are copied even at their defaults, so Amt becomes 0 and IsUpGoods false.
            PayConfigHelper.CopyProperties(new PayRecordHelpl { PayID = null, Area = "", Amt = 0, IsUpGoods = false, OrgID = "O1" }, target);

            Assert.Equal("keep", target.PayID);
            Assert.Equal("keep", target.Area);
            Assert.Equal("O1", target.OrgID);
            Assert.Equal(0, target.Amt);
            Assert.False(target.IsUpGoods);
        }
    }
}
