using System;

namespace IWshRuntimeLibrary
{
    /// <summary>
    /// Windows Script Host（WScript.Shell）的后期绑定封装
    /// </summary>
    public class WshShell
    {
        private readonly dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));

        /// <summary>
        /// 打开（或新建）一个快捷方式，返回IWshShortcut对象
        /// </summary>
        public object CreateShortcut(string pathLink)
        {
            return shell.CreateShortcut(pathLink);
        }
    }
}
