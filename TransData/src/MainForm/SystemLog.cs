using System;
using System.Text;
using System.IO;

namespace MainForm
{
    public class SystemLog
    {
        /// <summary>
        /// Creates one file per day at log\yyyy-MM-dd.txt under the current directory. The log
        /// folder must already exist. Writing goes on at the end of an existing file. The caller
        /// owns the returned writer.
        /// </summary>
        public StreamWriter CreateLogFile()
        {
            string logpath = System.IO.Directory.GetCurrentDirectory();
            string logFile = DateTime.Now.ToString("yyyy-MM-dd");

            //创建一个文件流,用以写入或者读取一个文件
            //将信息写入日志文件  
            FileStream FStream = new FileStream(logpath + "\\log\\" + logFile + ".txt", FileMode.Append, FileAccess.Write);
            //定义写入流的变量、方法
            return new System.IO.StreamWriter(FStream, System.Text.Encoding.Default);
        }
        public void WriteLogFile(string log)
        {
            using (StreamWriter writer = CreateLogFile())
            {
                writer.Write(log);
                writer.Flush();
            }
        }        
    }
}
