/*
 * Starts an executable from the launcher's own folder unless a matching process is already
 * running, and can end a process whose image sits in that folder. IsAppRunning finds processes by
 * name and compares each one's main module path with candidate paths. Each candidate is built from
 * an install folder read from a local-machine registry key plus each subkey name of that same key.
 * KillApp instead compares against a single path under the startup folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Windows.Forms;

namespace AppLauncher
{
    class ProcessGuard
    {
        /// <summary>
        /// 取注册表子键名称
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string[] GetSubKeyNames()
        {
            // The same key is opened by GetInstallFolder, so the subkey names and the install
            // folder come from one registry location.
            RegistryKey rks = Registry.LocalMachine.OpenSubKey(ResourceStrings.StringTable.P2jajGuC7a(1656));
            string[] str = rks.GetSubKeyNames();
            return str;
        }


        /// <summary>
        /// 取程序所在文件夹路径
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string GetInstallFolder()
        {
            string str = string.Empty;
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(ResourceStrings.StringTable.P2jajGuC7a(1656));
            str = rk.GetValue(ResourceStrings.StringTable.P2jajGuC7a(230)).ToString();
            // Keeps the text before the first occurrence of one marker, searching from where
            // another marker starts. If either marker is absent, IndexOf returns -1 and the call
            // throws ArgumentOutOfRangeException.
            str = str.Substring(0, str.IndexOf(ResourceStrings.StringTable.P2jajGuC7a(5536), str.IndexOf(ResourceStrings.StringTable.P2jajGuC7a(87686))));

            return str;
        }


        /// <summary>
        /// 启动程序
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartApp()
        {
            try
            {
                if (!IsAppRunning())
                {
                    Process process = new Process();
                    process.StartInfo.FileName = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, ResourceStrings.StringTable.P2jajGuC7a(87698));
                    // The same looked-up text is used as the file name, as the argument and in
                    // IsAppRunning's path check.
                    process.StartInfo.Arguments = ResourceStrings.StringTable.P2jajGuC7a(87698);
                    process.StartInfo.UseShellExecute = true;
                    process.Start();
                    // Waits at most 10000 ms for the new process to reach input idle. Without a
                    // message loop this throws InvalidOperationException, which the catch below
                    // reports.
                    process.WaitForInputIdle(10000);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Source + ResourceStrings.StringTable.P2jajGuC7a(5764) + e.Message);
            }         
        }



        /// <summary>
        /// 检查程序是否正在运行
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsAppRunning()
        {
            Process[] processes = Process.GetProcessesByName(ResourceStrings.StringTable.P2jajGuC7a(87758));

            foreach (Process process in processes)
            {
                // Registry reads repeat inside the loops: with 3 processes and 4 subkeys,
                // GetInstallFolder runs 12 times.
                string[] strMss = GetSubKeyNames();
                for (int i = 0; i < strMss.Length; i++)
                {
                    // Compares full paths case-insensitively under the current culture. Any subkey
                    // giving a match ends the search with true.
                    if (string.Equals(System.IO.Path.Combine(String.Format(ResourceStrings.StringTable.P2jajGuC7a(87810), GetInstallFolder(), strMss[i]), ResourceStrings.StringTable.P2jajGuC7a(87698)), process.MainModule.FileName, StringComparison.CurrentCultureIgnoreCase))
                        return true;

                }
            }

            return false;
        }

        /// <summary>
        /// 结束程序进程
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void KillApp()
        {
            Process[] processes = Process.GetProcessesByName(ResourceStrings.StringTable.P2jajGuC7a(87838));
            foreach (Process process in processes)
            {               
                // Unlike IsAppRunning, this is an exact, case-sensitive path match.
                if (System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, ResourceStrings.StringTable.P2jajGuC7a(87858)) == process.MainModule.FileName)
                {
                    process.Kill();
                    // Kill does not wait for exit. Close only releases this Process object's
                    // resources.
                    process.Close();
                }

            }
        }
    }
}
