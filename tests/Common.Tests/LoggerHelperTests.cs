/*
 * Drives LoggerHelper's file writers, log cleanup and HTTP reporting. The writers and senders work
 * asynchronously, so each check polls: for text in the expected file, or for a request to the
 * shared stub server carrying a fresh random ID. Those IDs keep entries from earlier runs or other
 * tests from satisfying a check.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Xunit;

namespace Common.Tests
{
    [Collection("StubServer")]
    public class LoggerHelperTests
    {
        /// <summary>
        /// Computed once, at type load, in the date format the log file names use.
        /// </summary>
        private static readonly string Today = DateTime.Now.ToString("yyyy-MM-dd");

        private readonly StubServer.StubServer server;

        public LoggerHelperTests(StubServerFixture fixture)
        {
            server = fixture.Server;
        }

        /// <summary>Waits for the request that the asynchronous sender posts to the path with the field.</summary>
        private StubServer.ReceivedRequest WaitForPost(string path, string field, string value)
        {
            // Re-evaluated on every poll because the sender posts asynchronously; after the wait
            // succeeds the match is fetched once more to return it.
            Func<StubServer.ReceivedRequest> find = () => server.Requests.FirstOrDefault(r => r.Path == path && r.Fields[field] == value);
            Assert.True(TestUtil.WaitFor(() => find() != null));
            return find();
        }

        [Fact]
        public void AsyncWriters_WriteUnderLogs()
        {
            string id = TestUtil.NewId();
            LoggerHelper.Log("general " + id);
            LoggerHelper.Log("src" + id, "paylogs " + id);
            LoggerHelper.PayLog("pay" + id, "pay " + id);
            LoggerHelper.PayLog("back" + id, "dated " + id, new DateTime(2020, 1, 2));
            LoggerHelper.LogDebug("dbg" + id, "debug " + id);

            Assert.True(TestUtil.WaitForFileText("logs/" + Today + ".log", "general " + id));
            // Log with a source writes into the day's file under PayLogs, with a carriage return
            // between the source and the message.
            Assert.True(TestUtil.WaitForFileText("logs/PayLogs/" + Today + ".log", "src" + id + "\rpaylogs " + id));
            Assert.True(TestUtil.WaitForFileText("logs/PayLogs/pay" + id + Today + ".log", "pay " + id));
            // Passing a date names the file after that date and stamps the entry with it at
            // midnight.
            Assert.True(TestUtil.WaitForFileText("logs/PayLogs/back" + id + "2020-01-02.log", "[2020-01-02 00:00:00]"));
            Assert.True(TestUtil.WaitForFileText("logs/Debug/dbg" + id + Today + ".log", "debug " + id));
        }

        [Fact]
        public void LogFile_ThenRedfilemsg()
        {
            string name = "custom" + TestUtil.NewId();
            Assert.Equal("", LoggerHelper.redfilemsg(name));

            LoggerHelper.LogFile(name, "first");
            LoggerHelper.LogFile(name, "second");
            // A file not yet written reads as empty, and LogFile replaces the contents, so only
            // the second write remains.
            Assert.Equal("second", LoggerHelper.redfilemsg(name).Trim());
        }

        [Fact]
        public void DeleteLog_RemovesFilesOlderThanKeepTime()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs", "PayLogs");
            Directory.CreateDirectory(dir);
            string oldFile = Path.Combine(dir, "old" + TestUtil.NewId() + ".log");
            string newFile = Path.Combine(dir, "new" + TestUtil.NewId() + ".log");
            File.WriteAllText(oldFile, "old");
            File.WriteAllText(newFile, "new");
            // Backdated 61 days, so it falls past the keep time while the new file does not.
            File.SetLastWriteTime(oldFile, DateTime.Now.AddDays(-61));

            // Runs on a background thread so the test does not block on DeleteLog and the thread
            // cannot hold the process open.
            new Thread(LoggerHelper.DeleteLog) { IsBackground = true }.Start();

            Assert.True(TestUtil.WaitFor(() => !File.Exists(oldFile)));
            Assert.True(File.Exists(newFile));
        }

        [Fact]
        public void WriteToEs_ShipsToTheLogCollector()
        {
            string order = TestUtil.NewId();
            LoggerHelper.writeToEs("C1", "E1", "GD", order, "WxPay", "失败原因");
            var full = WaitForPost("/xml/PayLog/PayLogToES_Index", "order_id", order);
            // The six-argument form maps its arguments to cpnId, erpcpnid, area, order_id, channel
            // and msg, and defaults the index to solvevan_err_msg.
            Assert.Equal(new[] { "C1", "E1", "GD", "WxPay", "失败原因", "solvevan_err_msg" },
                new[] { "cpnId", "erpcpnid", "area", "channel", "msg", "Index" }.Select(k => full.Fields[k]).ToArray());

            string msg = "file " + TestUtil.NewId();
            // The two-argument form sends the channel and message with the index evrolin_file_msg.
            LoggerHelper.writeToEs("AliPay", msg);
            var shortForm = WaitForPost("/xml/PayLog/PayLogToES_Index", "msg", msg);
            Assert.Equal("AliPay", shortForm.Fields["channel"]);
            Assert.Equal("evrolin_file_msg", shortForm.Fields["Index"]);
        }

        [Fact]
        public void WriteToEs_RefusedPayRecord_IsReUploadedToTheGateway()
        {
            string payId = TestUtil.NewId();
            string msg = JsonConvert.SerializeObject(new PayRecordHelpl { PayID = payId, Auth_type = "1", Amt = 100, ERPCpnId = "E1", Area = "GD" });

            // The index BadIndex is refused, and the pay record serialized in the message is then
            // posted again to /PayV2 with subject 重传 and its Amt as money.
            LoggerHelper.writeToEs("C1", "E1", "GD", payId, "WxPay", msg, "BadIndex");

            var reUpload = WaitForPost("/PayV2", "order_id", payId);
            Assert.Equal("POST", reUpload.Method);
            Assert.Equal("重传", reUpload.Fields["subject"]);
            Assert.Equal("100", reUpload.Fields["money"]);
        }

        [Fact]
        public void PayMachineReport_PostsTheTerminal()
        {
            string cpn = TestUtil.NewId();
            LoggerHelper.PayMachineReport(cpn, "10.0.0.8", "GD");

            var report = WaitForPost("/xml/PayLog/PayMachineReport", "CpnID", cpn);
            // The report carries Const.ApiVersion alongside the area and IP.
            Assert.Equal(Const.ApiVersion, report.Fields["ApiVersion"]);
            Assert.Equal("GD", report.Fields["Area"]);
            Assert.Equal("10.0.0.8", report.Fields["IP"]);
        }
    }
}
