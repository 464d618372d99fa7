using System;
using System.IO;

namespace DRASATRA.Common
{
    /// <summary>
    /// Whole-file reads and writes; a write replaces the file.
    /// </summary>
    public class FileOperationClass
    {
        public static string ReadFile(string path)
        {
            return File.ReadAllText(path);
        }

        public static void WriteBinaryFile(string path, byte[] data)
        {
            File.WriteAllBytes(path, data);
        }

        public static void WriteTextFile(string path, string text)
        {
            File.WriteAllText(path, text);
        }
    }
}
