using System;
using System.Reflection;
using System.IO;
using System.Diagnostics;

namespace Common
{
    class AssemblyHelper
    {
        /// <summary>
        /// Runs cmd "dir" on this assembly and cuts the write time out of the listing text.
        /// </summary>
        public string GetAssemblyTime()
        {
            string filePath = Assembly.GetExecutingAssembly().Location;
            FileInfo fileInfo = new FileInfo(filePath);

            //可以获取文件创建的时间
            DateTime createdTime = fileInfo.CreationTimeUtc;
            Console.WriteLine("程序集创建时间：" + createdTime.ToString());

            var pcs = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = "cmd",   //定义内部cmd命令
                    Arguments = $"/c dir \"{filePath}\"",    //需要执行的命令
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true,   //不跳dos窗口
                }
            };
            pcs.Start();
            string str = pcs.StandardOutput.ReadToEnd();
            pcs.WaitForExit();
            pcs.Dispose();
            LoggerHelper.Log(str);
            // Newlines become "date" so the search below can locate the line that begins with the
            // year the file was last written.
            str = str.Replace("/", "-").Replace("\n", "date");
            // Skips the 4-character "date" marker and takes 22 characters; a listing with no such
            // line (a date format that does not start with the year) gives the file's own write time.
            int start = str.IndexOf($"date{fileInfo.LastWriteTime.Year}");
            str = start < 0 ? fileInfo.LastWriteTime.ToString("yyyy-MM-dd  HH:mm") : str.Substring(start + 4, 22);
            Console.WriteLine("程序集最后写入时间：" + str);
            return str;
        }
    }
}
