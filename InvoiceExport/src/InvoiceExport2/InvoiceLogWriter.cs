/*
 * Holds process-wide state and helpers for logging, path building and settings files.
 * InitializeLogFile opens a log file into the static LogFileStream and LogWriter, and WriteLog
 * appends timestamped messages through them, so the file must be opened before the first WriteLog
 * call. LoadDatabaseName checks for an XML file in the application base directory, reads one value
 * from it through ReadXmlValue and stores a composed database path in a shared definition field.
 * The other helpers rewrite text lines, read a file located through the registry, and read or
 * write fixed values through DealINI, with every literal fetched from StringTable by numeric id.
 */
using System;
using System.Linq;
using System.Text;
using ResourceStrings;

namespace InvoiceExport2
{
    internal partial class InvoiceLogWriter
    {
        /// <summary>
        /// Binds the C runtime's _controlfp, which sets the bits of the floating-point control word
        /// picked by mask to those in newControl; the DLL is resolved at first call, so a missing
        /// msvcr120.dll surfaces then as a DllNotFoundException.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("msvcr120.dll", EntryPoint = "_controlfp", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int _controlfp(int newControl, int mask);

        /// <summary>
        /// Each property here is a plain pass-through to a static field declared at the end of the
        /// class, so the values are shared by every instance and thread in the process rather than
        /// held per object.
        /// </summary>
        public static string PrimaryPath
        {
            get { return InvoiceLogWriter.primaryPath; }
            set { InvoiceLogWriter.primaryPath = value; }
        }

        public static string SecondaryPath
        {
            get { return InvoiceLogWriter.secondaryPath; }
            set { InvoiceLogWriter.secondaryPath = value; }
        }

        public static string DatabaseFolder
        {
            get { return InvoiceLogWriter.databaseFolder; }
            set { InvoiceLogWriter.databaseFolder = value; }
        }

        public static FormerYearsInvoiceManagement.ProgressWindow ActiveProgressWindow
        {
            get { return InvoiceLogWriter.activeProgressWindow; }
            set { InvoiceLogWriter.activeProgressWindow = value; }
        }

        public static double ProgressCount
        {
            get { return InvoiceLogWriter.progressCount; }
            set { InvoiceLogWriter.progressCount = value; }
        }

        public static short PageSize
        {
            get { return InvoiceLogWriter.pageSize; }
            set { InvoiceLogWriter.pageSize = value; }
        }

        public static int CurrentMonth
        {
            get { return InvoiceLogWriter.currentMonth; }
            set { InvoiceLogWriter.currentMonth = value; }
        }

        public static double TaxTotal
        {
            get { return InvoiceLogWriter.taxTotal; }
            set { InvoiceLogWriter.taxTotal = value; }
        }

        public static bool IsLoggingEnabled
        {
            get { return InvoiceLogWriter.isLoggingEnabled; }
            set { InvoiceLogWriter.isLoggingEnabled = value; }
        }

        /// <summary>
        /// Returns the input with each occurrence of entry 3966 replaced by entry 3972 and each
        /// occurrence of entry 3980 removed. Both presence checks look at the original input, while
        /// the removal runs on the already-replaced result. A null input throws on the first
        /// IndexOf.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string CleanText(string text)
        {
            string result = text;
            if (text.IndexOf(StringTable.GetString(3966)) > -1)
            {
                result = text.Replace(StringTable.GetString(3966), StringTable.GetString(3972));
            }
            if (text.IndexOf(StringTable.GetString(3980)) > -1)
            {
                result = result.Replace(StringTable.GetString(3980), "");
            }
            return result;
        }

        /// <summary>
        /// Builds one record from entry 3986, the current local time in the current culture's
        /// default format, entry 3996 and the message. It is written with Write, so any separation
        /// between records comes only from those table entries. Flushing after each call pushes
        /// every record to the file immediately. LogWriter is null until InitializeLogFile has run,
        /// so calling earlier throws a NullReferenceException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void WriteLog(string message)
        {
            string text = "";
            text = text + StringTable.GetString(3986) + System.DateTime.Now.ToString() + StringTable.GetString(3996);
            text += message;
            InvoiceLogWriter.LogWriter.Write(text);
            InvoiceLogWriter.LogWriter.Flush();
        }

        /// <summary>
        /// Applies one fixed control word under one fixed mask through _controlfp, which changes
        /// the floating-point settings of the calling thread only; the returned control word is
        /// discarded.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ConfigureFpuPrecision()
        {
            InvoiceLogWriter._controlfp(589855, 1048575);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void LoadDatabaseName()
        {
            // Both the XML file and the database path are rooted at the application base
            // directory, not the current working directory.
            string baseDirectory = System.AppDomain.CurrentDomain.BaseDirectory;
            string str = baseDirectory + StringTable.GetString(4002);
            // Without the XML file there is nothing to read, so the method fails with a table
            // message instead of reaching XmlDocument.Load.
            if (!System.IO.File.Exists(str))
            {
                throw new System.Exception(StringTable.GetString(4100));
            }
            // Joins the base directory, entry 4160, the XML value, DatabaseFolder and entry 4250
            // in that order. string.Concat treats a null piece as empty, so a missing XML key or
            // an unset DatabaseFolder shortens the path rather than throwing.
            FormerYearsInvoiceManagement.ConstDefinition.dbName = string.Concat(new string[]
            {
                baseDirectory,
                StringTable.GetString(4160),
                InvoiceLogWriter.ReadXmlValue(str, StringTable.GetString(4214), StringTable.GetString(4230)),
                InvoiceLogWriter.DatabaseFolder,
                StringTable.GetString(4250)
            });
            if (string.IsNullOrEmpty(FormerYearsInvoiceManagement.ConstDefinition.dbName))
            {
                throw new System.Exception(StringTable.GetString(4264));
            }
        }

        /// <summary>
        /// Loads the whole file and scans the root's children for a section whose name matches
        /// sectionName, ignoring case. Inside that section it looks for a child matching keyName in
        /// the same way and returns the first match's inner text. If a matching section lacks the
        /// key, the scan continues into later sections of the same name. Null is returned when
        /// nothing matches.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string ReadXmlValue(string filePath, string sectionName, string keyName)
        {
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities referenced by the
            // file.
            document.XmlResolver = null;
            document.Load(filePath);
            foreach (System.Xml.XmlElement section in document.DocumentElement.ChildNodes)
            {
                if (string.Compare(section.Name, sectionName, true) == 0)
                {
                    foreach (System.Xml.XmlElement item in section.ChildNodes)
                    {
                        if (string.Compare(item.Name, keyName, true) == 0)
                        {
                            return item.InnerText;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Opens an HKLM subkey named entry 104 plus keyName, takes its value named entry 230 as a
        /// base path and appends entry 242 to get a file path. A missing file shows a message box
        /// and returns an empty string. An existing file is read whole and trimmed of leading and
        /// trailing whitespace.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string ReadRegistryFileContent(string keyName)
        {
            string text = "";
            Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(StringTable.GetString(104) + keyName);
            string path = registryKey.GetValue(StringTable.GetString(230)).ToString() + StringTable.GetString(242);
            if (!System.IO.File.Exists(path))
            {
                // Any exception from showing the message box is swallowed, so the method still
                // returns the empty string.
                try
                {
                    System.Windows.Forms.MessageBox.Show(StringTable.GetString(284));
                }
                catch (System.Exception)
                {
                }
            }
            else
            {
                // The false argument turns off byte-order-mark detection, so the file is decoded
                // with the reader's default UTF-8 encoding.
                System.IO.StreamReader streamReader = new System.IO.StreamReader(path, false);
                text = streamReader.ReadToEnd().ToString().Trim();
                streamReader.Close();
            }
            return text;
        }

        /// <summary>
        /// Rewrites a line using markers from the string table. The text before the first entry
        /// 4338 becomes str, or the empty string when that marker is absent. If entry 4344 occurs,
        /// the text between entry 4350 and entry 4358 is lifted out. The line then becomes str plus
        /// entry 4370 plus that text when entry 4364 is present, and str alone otherwise. Failing
        /// that, entry 4376 gives str plus entry 4382, or str alone. A line with neither marker
        /// comes back unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string TrimTrailingComment(string line)
        {
            int num = line.IndexOf(StringTable.GetString(4338));
            string str = "";
            if (num > -1)
            {
                str = line.Substring(0, num);
            }
            if (line.IndexOf(StringTable.GetString(4344)) > -1)
            {
                int num2 = line.IndexOf(StringTable.GetString(4350));
                int num3 = line.IndexOf(StringTable.GetString(4358));
                // The start skips two characters past the 4350 match, and the length runs up to
                // the 4358 match. Example: matches at 5 and 12 give a length of 12 - 5 - 2 = 5 and
                // take characters 7 through 11.
                int num4 = num3 - num2 - 2;
                string text = line.Substring(num2 + 2, num4);
                if (line.IndexOf(StringTable.GetString(4364)) > -1)
                {
                    line = str + StringTable.GetString(4370) + text;
                }
                else
                {
                    line = str;
                }
            }
            else if (line.IndexOf(StringTable.GetString(4376)) > -1)
            {
                if (line.IndexOf(StringTable.GetString(4364)) > -1)
                {
                    line = str + StringTable.GetString(4382);
                }
                else
                {
                    line = str;
                }
            }
            return line;
        }

        /// <summary>
        /// Makes sure a directory exists under the base directory and opens the log file in it for
        /// appending. The stream and writer are left in the static fields that WriteLog uses. Both
        /// the directory and the file name embed StartForm.FormatLoginUser.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InitializeLogFile()
        {
            string path = System.AppDomain.CurrentDomain.BaseDirectory + StringTable.GetString(4390) + FormerYearsInvoiceManagement.StartForm.FormatLoginUser + StringTable.GetString(4470);
            new FormerYearsInvoiceManagement.DealINI(path);
            string text = System.AppDomain.CurrentDomain.BaseDirectory + StringTable.GetString(4496) + FormerYearsInvoiceManagement.StartForm.FormatLoginUser;
            string text2 = StringTable.GetString(4564) + FormerYearsInvoiceManagement.StartForm.FormatLoginUser + StringTable.GetString(4580);
            if (!System.IO.Directory.Exists(text))
            {
                System.IO.Directory.CreateDirectory(text);
            }
            if (System.IO.File.Exists(text + text2))
            {
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(text + text2);
                // Integer division counts whole mebibytes, so a file of 3,145,728 bytes or more is
                // deleted, while one of 3,145,727 bytes gives 2 and is kept. If deletion fails,
                // the error is shown and the old file is appended to.
                if (fileInfo.Length / 1048576L >= 3L)
                {
                    try
                    {
                        System.IO.File.Delete(text + text2);
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                    }
                }
            }
            // FileMode.Append creates the file when missing and places writes at its end.
            // FileShare.ReadWrite lets other handles read or write the file while it stays open.
            // Encoding.Default is the platform default encoding.
            InvoiceLogWriter.LogFileStream = new System.IO.FileStream(text + text2, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite);
            InvoiceLogWriter.LogWriter = new System.IO.StreamWriter(InvoiceLogWriter.LogFileStream, System.Text.Encoding.Default);
        }

        /// <summary>
        /// Reads three values from section entry 4592 and joins them in the order 4646, 4610, 4630.
        /// The latter two get entry 1106 prepended when exactly one character long, so "7" becomes
        /// that entry plus "7", while "12" stays as it is and an empty value stays empty. Each
        /// value is read again where it is used rather than cached.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string BuildIniPath(FormerYearsInvoiceManagement.DealINI ini)
        {
            string result = "";
            string strDateTimeDelimiter = "";
            string str = "";
            if (ini.INIReadValue(StringTable.GetString(4592), StringTable.GetString(4610)).Length == 1)
            {
                strDateTimeDelimiter = StringTable.GetString(1106) + ini.INIReadValue(StringTable.GetString(4592), StringTable.GetString(4610));
            }
            else
            {
                strDateTimeDelimiter = ini.INIReadValue(StringTable.GetString(4592), StringTable.GetString(4610));
            }
            if (ini.INIReadValue(StringTable.GetString(4592), StringTable.GetString(4630)).Length == 1)
            {
                str = StringTable.GetString(1106) + ini.INIReadValue(StringTable.GetString(4592), StringTable.GetString(4630));
            }
            else
            {
                str = ini.INIReadValue(StringTable.GetString(4592), StringTable.GetString(4630));
            }
            result = ini.INIReadValue(StringTable.GetString(4592), StringTable.GetString(4646)) + strDateTimeDelimiter + str;
            return result;
        }

        /// <summary>
        /// Writes a fixed set of section, key and value triples through one DealINI bound to
        /// iniPath. Any exception shows its message and returns false, and values written before it
        /// are not undone by this method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool WriteSettingsFile(string iniPath, short index, string text)
        {
            bool result = true;
            try
            {
                FormerYearsInvoiceManagement.DealINI dealINI = new FormerYearsInvoiceManagement.DealINI(iniPath);
                dealINI.INIWriteValue(StringTable.GetString(4664), StringTable.GetString(4684), StringTable.GetString(4704));
                dealINI.INIWriteValue(StringTable.GetString(4664), StringTable.GetString(4716), StringTable.GetString(4704));
                dealINI.INIWriteValue(StringTable.GetString(4744), StringTable.GetString(4766), StringTable.GetString(1106));
                dealINI.INIWriteValue(StringTable.GetString(4744), StringTable.GetString(4788), StringTable.GetString(1106));
                dealINI.INIWriteValue(StringTable.GetString(4818), StringTable.GetString(4836), StringTable.GetString(1106));
                dealINI.INIWriteValue(StringTable.GetString(4854), StringTable.GetString(4874), StringTable.GetString(4894));
                dealINI.INIWriteValue(StringTable.GetString(4854), StringTable.GetString(4902), StringTable.GetString(4894));
                dealINI.INIWriteValue(StringTable.GetString(4854), StringTable.GetString(4926), StringTable.GetString(4894));
                dealINI.INIWriteValue(StringTable.GetString(4592), StringTable.GetString(4646), StringTable.GetString(4950));
                dealINI.INIWriteValue(StringTable.GetString(4592), StringTable.GetString(4610), StringTable.GetString(1106));
                dealINI.INIWriteValue(StringTable.GetString(4592), StringTable.GetString(4630), StringTable.GetString(1106));
                dealINI.INIWriteValue(StringTable.GetString(4962), StringTable.GetString(4974), StringTable.GetString(1106));
                dealINI.INIWriteValue(StringTable.GetString(4962), StringTable.GetString(4986), StringTable.GetString(1106));
                dealINI.INIWriteValue(StringTable.GetString(5008), StringTable.GetString(5026), "");
                dealINI.INIWriteValue(StringTable.GetString(5008), StringTable.GetString(5044), "");
                dealINI.INIWriteValue(StringTable.GetString(5008), StringTable.GetString(5070), "");
                dealINI.INIWriteValue(StringTable.GetString(5008), StringTable.GetString(5088), "");
                dealINI.INIWriteValue(StringTable.GetString(5008), StringTable.GetString(5110), StringTable.GetString(5138));
                dealINI.INIWriteValue(StringTable.GetString(5008), StringTable.GetString(5146), "");
                dealINI.INIWriteValue(StringTable.GetString(5164), StringTable.GetString(5186), StringTable.GetString(1106));
                dealINI.INIWriteValue(StringTable.GetString(5220), StringTable.GetString(5240), StringTable.GetString(5262));
                dealINI.INIWriteValue(StringTable.GetString(5268), StringTable.GetString(5282), StringTable.GetString(1106));
                // These copies read back values written above under keys 4684, 4766 and 4836, so
                // they must stay after those writes or they would pick up earlier contents.
                dealINI.INIWriteValue(StringTable.GetString(5268), StringTable.GetString(5308), dealINI.INIReadValue(StringTable.GetString(4664), StringTable.GetString(4684)));
                dealINI.INIWriteValue(StringTable.GetString(5268), StringTable.GetString(5328), dealINI.INIReadValue(StringTable.GetString(4744), StringTable.GetString(4766)));
                dealINI.INIWriteValue(StringTable.GetString(5268), StringTable.GetString(5350), dealINI.INIReadValue(StringTable.GetString(4818), StringTable.GetString(4836)));
                dealINI.INIWriteValue(StringTable.GetString(5268), StringTable.GetString(5368), string.Empty);
            }
            catch (System.Exception ex)
            {
                result = false;
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Writes four fixed values through DealINI at iniPath. An exception shows its message,
        /// skips the remaining writes and returns false; writes already made are not undone here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool WriteInitialSettings(string iniPath)
        {
            bool result = true;
            try
            {
                FormerYearsInvoiceManagement.DealINI dealINI = new FormerYearsInvoiceManagement.DealINI(iniPath);
                dealINI.INIWriteValue(StringTable.GetString(318), StringTable.GetString(1010), StringTable.GetString(5408));
                dealINI.INIWriteValue(StringTable.GetString(1052), StringTable.GetString(1066), StringTable.GetString(1106));
                dealINI.INIWriteValue(StringTable.GetString(1052), StringTable.GetString(5476), StringTable.GetString(1106));
                dealINI.INIWriteValue(StringTable.GetString(5502), StringTable.GetString(5512), "");
            }
            catch (System.Exception ex)
            {
                result = false;
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Set by InitializeLogFile and used by WriteLog; because it is static, one open log serves
        /// the whole process.
        /// </summary>
        public static System.IO.FileStream LogFileStream;

        /// <summary>
        /// Wraps LogFileStream; WriteLog flushes it after each record.
        /// </summary>
        public static System.IO.StreamWriter LogWriter;

        /// <summary>
        /// Backing fields for the static properties above; each holds 0, false or null until it is
        /// assigned.
        /// </summary>
        private static double progressCount;

        private static short pageSize;

        private static int currentMonth;

        private static double taxTotal;

        private static bool isLoggingEnabled;

        private static FormerYearsInvoiceManagement.ProgressWindow activeProgressWindow;

        private static string primaryPath;

        private static string databaseFolder;

        private static string secondaryPath;

        /// <summary>
        /// Public static fields with no accessor, so any code can read or write them directly; like
        /// the rest, one value is shared across the process.
        /// </summary>
        public static long pendingRowCount;

        public static long failureCount;

        public static string reportTitle;
    }
}
