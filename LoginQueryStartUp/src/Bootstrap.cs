/*
 * Starts the program by creating the log folder and a WPF Application that stays alive until it is
 * shut down explicitly, then shows the login dialog modally and records whether login succeeded.
 * IniFile reads and writes INI values through the kernel32 profile-string calls on Windows and
 * through INIHelper on other systems. Base64Codec turns text into Base64 and back over the default
 * encoding.
 */
using System;
using System.Text;
using System.Windows.Controls;

namespace LoginQueryStartUp
{
    public class Bootstrap
    {
        [STAThread]
        public static void Main()
        {
            // DealData.InitializeLog appends to log\log_yyyyMMdd.txt under the current directory.
            System.IO.Directory.CreateDirectory("log");
            // Constructing the Application makes it the current application, and
            // OnExplicitShutdown stops it from ending when the login dialog closes.
            new System.Windows.Application { ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown };
            // Returns only after the modal login dialog has closed.
            LoginStartUp.StartLoginMain();
        }
    }
}
namespace Utilities
{
    class IniFile
    {
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern long WritePrivateProfileString(string section, string key, string value, string filePath);
        [System.Runtime.InteropServices.DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string defaultValue, System.Text.StringBuilder result, int size, string filePath);
        public string filePath;
        public IniFile(string path)
        {
            this.filePath = path;
        }
        public void WriteValue(string section, string key, string value)
        {
            // kernel32 is on Windows only: elsewhere the client's INIHelper keeps the same file.
            if (!OperatingSystem.IsWindows())
            {
                DRASATRA.Client.Page.Common.INIHelper.Write(section, key, value, filePath);
                return;
            }
            WritePrivateProfileString(section, key, value, filePath);
        }
        public string ReadValue(string section, string key)
        {
            if (!OperatingSystem.IsWindows())
            {
                return DRASATRA.Client.Page.Common.INIHelper.Read(section, key, filePath);
            }
            // With the 255-character buffer, longer values come back cut short, and a missing key
            // yields the empty default.
            var result = new System.Text.StringBuilder(255);
            int length = GetPrivateProfileString(section, key, "", result, 255, filePath);
            return result.ToString();
        }
    }
    class Base64Codec
    {
        public string Encode(string text)
        {
            // Decode must use the same encoding as Encode, or stored values will not round-trip.
            var bytes = System.Text.Encoding.Default.GetBytes(text);
            return Convert.ToBase64String(bytes);
        }
        public string Decode(string text)
        {
            // Throws FormatException when the text is not valid Base64.
            byte[] bytes = Convert.FromBase64String(text);
            return System.Text.Encoding.Default.GetString(bytes);
        }
    }
}
namespace LoginQueryStartUp
{
    public class LoginStartUp
    {
        /// <summary>
        /// Holds a meaningful value only after StartLoginMain has returned.
        /// </summary>
        public static bool _isLoginSuccess;

        public static void StartLoginMain()
        {
            //运行登录窗口
            BaseForm.MainWindow _mainLogin = new BaseForm.MainWindow(StringTable.Get(228));
            // The login control is hosted inside the frame window's grid, and it reports the
            // outcome through its isLoginSuccess field.
            Grid _grid = _mainLogin.GetGrid();
            MainWindow _mainLoginWindow = new MainWindow(_mainLogin);
            _grid.Children.Add(_mainLoginWindow);
            _mainLogin.Height = 250;
            _mainLogin.Width = 400;
            _mainLogin.ShowDialog();            
            // Read after ShowDialog returns, so it reflects the dialog's final state.
            _isLoginSuccess = _mainLoginWindow.isLoginSuccess;
        }

    }
}
