using System;
using System.IO;
using System.Threading;
using Xunit;

namespace Common.Tests
{
    public class LoggerHelperTests
    {
        private static readonly string Today = DateTime.Now.ToString("yyyy-MM-dd");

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
            Assert.True(TestUtil.WaitForFileText("logs/PayLogs/" + Today + ".log", "src" + id + "\rpaylogs " + id));
            Assert.True(TestUtil.WaitForFileText("logs/PayLogs/pay" + id + Today + ".log", "pay " + id));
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
            File.SetLastWriteTime(oldFile, DateTime.Now.AddDays(-61));

            new Thread(LoggerHelper.DeleteLog) { IsBackground = true }.Start();

            Assert.True(TestUtil.WaitFor(() => !File.Exists(oldFile)));
            Assert.True(File.Exists(newFile));
        }
    }
}
