/*
 * Writes log text to dated files in a logs folder beside the application, mostly through a bounded
 * queue drained by one background thread, and also posts log and device records to a remote HTTP
 * endpoint. Each public log method builds a LogItem that fixes its subfolder, file name and
 * layout; Enqueue starts the worker on first use and writes on the caller's thread when 200000
 * items are already waiting. LogFile and redfilemsg bypass the queue and share _lock to overwrite
 * and read single files under logs/customfile. DeleteLog is an endless cleanup loop, and writeToEs
 * and PayMachineReport run their HTTP posts on thread-pool tasks.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Common
{
    /// <summary>
    /// 日志操作类
    /// </summary>
    public static class LoggerHelper
    {
        private const string DirectPath = "logs/";
        private const string BrStr = "---------------------------------------------------------------------------";

        /// <summary>
        /// Serializes only LogFile and redfilemsg; queued writes never take this lock.
        /// </summary>
        public static object _lock = new object();
  

        // ========== 异步文件日志 ==========
        // 等待写入的日志项
        private sealed class LogItem
        {
            /// <summary>
            /// Subfolder under logs/; null or empty writes directly into logs/.
            /// </summary>
            public string Dir;
            public string FileName;     // 已包含日期后缀，如 "2026-06-09.log"
            public string Msg;
            /// <summary>
            /// Dt feeds only the bracketed time line; the date in FileName is built by each caller,
            /// which is how PayLog with an explicit time can write into an older day's file.
            /// </summary>
            public DateTime Dt;
            public bool UseBr;          // 写入后是否追加分隔线
            public bool TimePrefix;     // 是否在前面加 [时间] 行
        }

        // 有界队列：满了改为同步写入
        private static readonly BlockingCollection<LogItem> _queue
            = new BlockingCollection<LogItem>(new ConcurrentQueue<LogItem>(), 200000);

        /// <summary>
        /// Moves from 0 to 1 once in EnsureWorker and is never reset, so at most one consumer
        /// thread is created per AppDomain.
        /// </summary>
        private static int _workerStarted = 0; // 0=未启动 1=已启动

        private static void EnsureWorker()
        {
            // CompareExchange lets exactly one racing caller see the old 0 and start the thread;
            // every other caller sees 1 and returns.
            if (Interlocked.CompareExchange(ref _workerStarted, 1, 0) == 0)
            {
                // As a background thread it does not keep the process alive, so items still queued
                // when the process exits are not written.
                var worker = new Thread(ConsumerLoop)
                {
                    IsBackground = true,
                    Name = "LogWriteWorker"
                };
                worker.Start();
            }
        }

        /// <summary>消费者线程：不断从队列取日志并写入文件（静默吞异常）</summary>
        private static void ConsumerLoop()
        {
            // GetConsumingEnumerable blocks while the queue is empty and ends only after
            // CompleteAdding, which this class never calls, so the loop runs for the life of the
            // process.
            foreach (var item in _queue.GetConsumingEnumerable())
            {
                try
                {
                    // Items are written one at a time on this thread, so queued entries land in
                    // their files in the order they were added.
                    WriteLog(item);
                }
                catch
                {
                    // 日志绝不因异常影响业务，静默吞掉
                }
            }
        }

        private static void Enqueue(LogItem item)
        {
            EnsureWorker();
            // TryAdd without a timeout fails at once when the queue is full; that item is then
            // written on the caller's thread and can land in the file ahead of older queued
            // entries.
            if (!_queue.TryAdd(item))
            {
                // 队列已满：直接在当前线程写入
                try
                {
                    WriteLog(item);
                }
                catch
                {
                }
            }
        }

        /// <summary>实际写文件（后台线程执行）</summary>
        private static void WriteLog(LogItem item)
        {
            // Example: Dir "PayLogs" gives the base directory plus "logs/PayLogs/", and the file
            // name is appended to that; with no Dir the file sits directly in "logs/".
            string basePath = AppDomain.CurrentDomain.BaseDirectory + DirectPath;
            if (!string.IsNullOrEmpty(item.Dir))
                basePath = basePath + item.Dir + "/";

            // 目录不存在则自动创建
            Directory.CreateDirectory(basePath);

            string path = basePath + item.FileName;
            // 追加写入，允许共享读写
            using (var fs = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
            using (var writer = new StreamWriter(fs, Encoding.UTF8))
            {
                // Each entry is an optional bracketed time line, the message, then an optional
                // dashed separator; the file is opened in append mode and closed again for every
                // item.
                if (item.TimePrefix)
                    writer.WriteLine("[" + item.Dt.ToString("yyyy-MM-dd HH:mm:ss") + "]");
                writer.WriteLine(item.Msg);
                if (item.UseBr)
                    writer.WriteLine(BrStr);
                writer.Flush();
            }
        }

        /// <summary>
        /// 记录Debug日志
        /// </summary>
        /// <param name="name">日志名</param>
        /// <param name="msg">日志内容</param>
        public static void LogDebug(string name, string msg)
        {
            // Debug logging is on when the LogDebug setting is missing or exactly "1"; any other
            // value, such as "0" or "true", turns it off.
            if (ConfigurationManager.AppSettings.Get("LogDebug") == null || ConfigurationManager.AppSettings.Get("LogDebug") == "1")
            {
                DateTime now = DateTime.Now;
                // The timestamp goes inline in front of the message instead of on its own line,
                // and the file name is name followed by the date, so each name gets its own daily
                // file in logs/Debug.
                Enqueue(new LogItem
                {
                    Dir = "Debug",
                    FileName = name + now.ToString("yyyy-MM-dd") + ".log",
                    Msg = "[" + now.ToString("yyyy-MM-dd HH:mm:ss") + "]" + msg,
                    Dt = now,
                    UseBr = true,
                    TimePrefix = false
                });
            }
        }

        /// <summary>
        /// 记录常规日志
        /// </summary>
        /// <param name="msg"></param>
        public static void Log(string msg)
        {
            // Plain entries go straight into logs/ in one date-named file per day, with no time
            // line and no separator.
            DateTime now = DateTime.Now;
            Enqueue(new LogItem
            {
                Dir = null,
                FileName = now.ToString("yyyy-MM-dd") + ".log",
                Msg = msg,   // 不加 [时间] 前缀
                Dt = now,
                UseBr = false,
                TimePrefix = false
            });
        }

        /// <summary>
        /// 记录常规日志(写入PayLogs目录)
        /// </summary>
        /// <param name="source"></param>日志来源
        /// <param name="msg"></param>
        public static void Log(string source, string msg)
        {
            // Source and message are joined by a carriage return only, and each entry gets a time
            // line and a separator; all sources share one date-named file in PayLogs.
            DateTime now = DateTime.Now;
            Enqueue(new LogItem
            {
                Dir = "PayLogs",
                FileName = now.ToString("yyyy-MM-dd") + ".log",
                Msg = source + "\r" + msg,   // 格式：源 + \r + 消息
                Dt = now,
                UseBr = true,
                TimePrefix = true
            });
        }

        /// <summary>
        /// 记录支付日志
        /// </summary>
        /// <param name="name">日志名</param>
        /// <param name="msg">日志内容</param>
        public static void PayLog(string name, string msg)
        {
            // Uses the current time for both the file's date and the time line.
            DateTime now = DateTime.Now;
            Enqueue(new LogItem
            {
                Dir = "PayLogs",
                FileName = name + now.ToString("yyyy-MM-dd") + ".log",
                Msg = msg,
                Dt = now,
                UseBr = false,
                TimePrefix = true
            });
        }

        /// <summary>
        /// 记录支付日志,支持单独设置时间
        /// 日志格式如下:
        /// [2017-09-26 10:25:08]
        /// 日志内容
        /// </summary>
        /// <param name="name">日志名</param>
        /// <param name="msg">日志内容</param>
        /// <param name="dt">时间</param>
        public static void PayLog(string name, string msg, DateTime dt)
        {
            // The supplied dt picks both the file's date and the time line, so back-dated entries
            // append to that day's file.
            Enqueue(new LogItem
            {
                Dir = "PayLogs",
                FileName = name + dt.ToString("yyyy-MM-dd") + ".log",
                Msg = msg,
                Dt = dt,
                UseBr = false,
                TimePrefix = true
            });
        }

        /// <summary>
        /// 记录文件日志
        /// </summary>
        /// <param name="msg"></param>
        public static void LogFile(string flie, string msg)
        {
            // Runs synchronously on the caller's thread; the lock keeps it from interleaving with
            // redfilemsg or another LogFile call in this process.
            lock (_lock)
            {
                DateTime now = DateTime.Now;

                // dir1 names the same folder as dir, so its existence check normally finds it
                // already created by the step above.
                DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + "\\logs/customfile");
                if (!dir.Exists)
                {
                    dir.Create();
                }

                DirectoryInfo dir1 = new DirectoryInfo(dir.ToString() + "\\");
                if (!dir1.Exists)
                {
                    dir1.Create();
                }


                string path = dir1.ToString() + "\\" + flie + ".log";
                // Deleting an existing file before reopening means each call replaces the whole
                // content: after LogFile("x", "a") and then LogFile("x", "b"), the file holds only
                // "b" and a line break.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                else
                {
                    using (FileStream fs = File.Create(path))
                    {
                        fs.Flush();
                    }
                }
                using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
                using (StreamWriter writer = new StreamWriter(fs, Encoding.UTF8))
                {
                    writer.WriteLine(msg);
                    writer.Flush();
                }
            }
        }

        /// <summary>
        /// 读取定制文件
        /// </summary>
        /// <param name="flie"></param>
        /// <returns></returns>
        public static string redfilemsg(string flie)
        {
            // Returns "" when the file does not exist; the folder is created even on a read.
            try
            {
                lock (_lock)
                {
                    string msg = "";

                    DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + "\\logs/customfile");
                    if (!dir.Exists)
                    {
                        dir.Create();
                    }

                    DirectoryInfo dir1 = new DirectoryInfo(dir.ToString() + "\\");
                    if (!dir1.Exists)
                    {
                        dir1.Create();
                    }


                    string path = dir1.ToString() + "\\" + flie + ".log";
                    if (File.Exists(path))
                    {
                        msg = File.ReadAllText(path);
                    }
                    return msg;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 清理日志文件
        /// </summary>
        public static void DeleteLog()
        {
            // Never returns: each pass deletes old files and then sleeps, so it has to be started
            // on its own thread.
            Log("日志清理启动");
            while (true)
            {
                // Retention in days comes from Logkeeptime, 60 when unset; e.g. 30 removes files
                // created more than 30 days before the current pass, and a non-empty value is
                // parsed with Convert.ToInt32.
                int t = string.IsNullOrEmpty(ConfigurationManager.AppSettings.Get("Logkeeptime")) ? 60 : Convert.ToInt32(ConfigurationManager.AppSettings.Get("Logkeeptime"));
                DateTime remove = DateTime.Now.AddDays(-t);
                try
                {
                    DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + "\\logs");
                    // GetFiles is not recursive, so this pass only touches files directly in
                    // logs/, while PayLogs and Debug get their own passes below. Age is judged by
                    // CreationTime, not by the date in the name, and a missing folder throws into
                    // the empty catch, which skips just that pass.
                    dir.GetFiles().ToList().Where(x => x.CreationTime < remove).Select(x => x.FullName)
                        .ToList().ForEach(x => 
                        {
                            try
                            {
                                File.Delete(x);
                                // Each deletion queues a line in today's plain log, a file that is
                                // recent enough to survive the pass.
                                Log("logs下文件清理成功");
                            }
                            catch (Exception ex)
                            {
                                Log(ex.Message + ex.InnerException?.Message);
                            }
                        });
                }
                catch (Exception)
                {

                }

                try
                {
                    DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + "\\logs\\PayLogs");
                    dir.GetFiles().ToList().Where(x => x.CreationTime < remove).Select(x => x.FullName)
                        .ToList().ForEach(x =>
                        {
                            try
                            {
                                File.Delete(x);
                                Log("PayLogs下文件清理成功");
                            }
                            catch (Exception ex)
                            {
                                Log(ex.Message + ex.InnerException?.Message);
                            }
                        });
                }
                catch (Exception)
                {

                }

                try
                {
                    DirectoryInfo dir1 = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + "\\logs\\Debug");
                    dir1.GetFiles().ToList().Where(x => x.CreationTime < remove).Select(x => x.FullName)
                        .ToList().ForEach(x =>
                        {
                            try
                            {
                                File.Delete(x);
                                Log("Debug下文件清理成功");
                            }
                            catch (Exception ex)
                            {
                                Log(ex.Message + ex.InnerException?.Message);
                            }
                        });
                }
                catch (Exception)
                {

                }

                // 3600000 ms is one hour between passes.
                System.Threading.Thread.Sleep(3600000);
            }
        }

        /// <summary>
        /// Returns at once; the post runs on a thread-pool task and failures are handled inside
        /// that task, so nothing reaches the caller.
        /// </summary>
        public static void writeToEs(string cpnId, string erpcpnid, string area, string order_id, string channel, string msg,string index= "solvevan_err_msg")
        {
            // 异步发送，避免网络阻塞影响调用方
            Task.Run(() =>
            {
                // Declared outside the try so the failure log can include whichever fields were
                // added before the exception.
                Dictionary<string, string> param = new Dictionary<string, string>();
                try
                {
                    // Only the first comma-separated address from EvroLinUpLogAddress is used;
                    // when the setting is missing, Split throws and the catch below takes over.
                    var addresses = ConfigurationManager.AppSettings.Get("EvroLinUpLogAddress").Split(',').ToList();
                    var url = addresses.FirstOrDefault();
                    param.Add("cpnId", cpnId);
                    param.Add("erpcpnid", erpcpnid);
                    param.Add("area", area);
                    param.Add("channel", channel);
                    param.Add("order_id", order_id);
                    param.Add("msg", msg);
                    param.Add("Index", index);
                    // The route is appended directly, so the configured address needs its own
                    // trailing slash.
                    HttpHelper.Post(url + "xml/PayLog/PayLogToES_Index", param);
                }
                catch (Exception ex)
                {
                    LoggerHelper.PayLog("ESerror", "上传失败：" + ex.Message + ex.InnerException?.Message + JsonConvert.SerializeObject(param));
                    try
                    {
                        // Resending applies only to messages that contain "PayID" and parse as a
                        // PayRecordHelpl with a non-null Auth_type; other failed messages are only
                        // logged.
                        if (msg.Contains("PayID"))
                        {
                            var mdl = JsonConvert.DeserializeObject<PayRecordHelpl>(msg);
                            if (mdl.Auth_type != null)
                            {
                                // SortedDictionary keeps the parameters ordered by key; the
                                // integer Amt goes out as both money and discountableMoney, and
                                // subject and rec_man carry a fixed marker text.
                                SortedDictionary<string, string> sParams = new SortedDictionary<string, string>()
                                {
                                    ["order_id"] = mdl.PayID,
                                    ["subject"] = "重传",
                                    ["money"] = mdl.Amt.ToString(),
                                    ["discountableMoney"] = mdl.Amt.ToString(),
                                    ["auth_type"] = mdl.Auth_type?.ToString() ?? "",
                                    ["auth_code"] = mdl.AuthCode,
                                    ["rec_organ"] = mdl.OrgID,
                                    ["rec_device"] = mdl.RecDevice,
                                    ["rec_man"] = "重传",
                                    ["goods_info"] = "[]",
                                    ["cpnId"] = mdl.ERPCpnId,
                                    ["area"] = mdl.Area
                                };
                                new HttpHander().HttpGet(sParams);
                            }
                        }
                    }
                    catch (Exception ex2)
                    {
                        LoggerHelper.PayLog("ESerror", "重传失败：" + ex2.Message + ex2.InnerException?.Message + JsonConvert.SerializeObject(param));
                    }
                }
            });
        }

        /// <summary>
        /// Leaves the company, area and order fields empty and defaults to a different index name
        /// than the full overload.
        /// </summary>
        public static void writeToEs(string channel, string msg, string index = "evrolin_file_msg")
        {
            writeToEs("", "", "", "", channel, msg, index);
        }

        /// <summary>
        /// 收银机信息上报
        /// </summary>
        /// <param name="CpnID"></param>
        /// <param name="Ip"></param>
        /// <param name="Area"></param>
        public static void PayMachineReport(string CpnID, string Ip, string Area)
        {
            // 异步执行，不阻塞调用方
            Task.Run(() =>
            {
                // Next(1, 30) returns 1 to 29, so the post starts after a delay of 100 to 2900 ms.
                Thread.Sleep(new Random().Next(1, 30) * 100);
                try
                {
                    var addresses = ConfigurationManager.AppSettings.Get("EvroLinUpLogAddress").Split(',').ToList();
                    var url = addresses.FirstOrDefault();
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("CpnID", CpnID);
                    param.Add("ApiVersion", Const.ApiVersion);
                    param.Add("Area", Area);
                    param.Add("IP",Ip);
                    HttpHelper.Post(url + "xml/PayLog/PayMachineReport", param);
                }
                catch (Exception Ex)
                {
                    // Failures go to the two-argument Log, which writes into logs/PayLogs with a
                    // time line and a separator.
                    LoggerHelper.Log("PayMachineReport", "PayMachineReport上报异常" + Ex.Message + Ex.InnerException?.Message);
                    GC.Collect(0);
                }
            });
        }
    }
}
