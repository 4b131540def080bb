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
            LoggerHelper.Log(str);
            // Newlines become "date" so the search below can locate a line that begins with the
            // current year.
            str = str.Replace("/", "-").Replace("\n", "date");
            // Skips the 4-character "date" marker and takes 22 characters; if no line starts with
            // this year, IndexOf returns -1 and the start moves to 3.
            str = str.Substring(str.IndexOf($"date{DateTime.Now.Year}") + 4, 22);
            Console.WriteLine("程序集最后写入时间：" + str);
            return str;
        }
    }
}
