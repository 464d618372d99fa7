/*
 * A WPF UserControl that acts as a plugin module: it stores plugin metadata (name, ID, version,
 * minimum version, maker, login and maximize flags) in private fields behind plain get/set
 * properties. Nothing in the class sets these values, so the host must assign them.
 * GetPluginWindow only clears the application-wide cursor override and hands back no control.
 */
using DRASATRA.Client.Plugin.Core;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace DRASATRA.RegisterCodeControl
{
    /// <summary>
    /// 注册码管理功能菜单。
    /// </summary>
    public class RegisterCodePlugin:UserControl,IModule
    {
        /// <summary>
        /// Backs PluginID; it stays 0 until the host assigns it, since the empty constructor sets
        /// nothing.
        /// </summary>
        private int m_Id;
        private bool m_IsEnabled;
        private bool m_IsMax;
        private bool m_NeedLogin;
        /// <summary>
        /// Like the other string fields, this stays null until its property is set.
        /// </summary>
        private string m_PluginName;
        private string m_manufacture;
        private string m_version;
        private string m_needMinVersion;

        /// <summary>
        /// 构造器。
        /// </summary>
        public RegisterCodePlugin()
        {
        }

        #region IModule 成员
        public UserControl GetPluginWindow(object[] param)
        {
            // Setting OverrideCursor to null removes any application-wide cursor override, so each
            // element's own cursor shows again.
            Mouse.OverrideCursor = null;
            // The param array is ignored and no control is returned, so callers get null here.
            return null;
        }

        /// <summary>
        /// 插件名称
        /// </summary>
        public string PluginName
        {
            get
            {
                return m_PluginName;
            }
            set
            {
                m_PluginName = value;
            }
        }

        /// <summary>
        /// 插件编号
        /// </summary>
        public int PluginID
        {
            get
            {
                return m_Id;
            }
            set
            {
                m_Id = value;
            }
        }

        /// <summary>
        /// 插件版本
        /// </summary>
        public string Version
        {
            get
            {
                return m_version;
            }
            set
            {
                m_version = value;
            }
        }

        /// <summary>
        /// 插件需要的最低版本
        /// </summary>
        public string NeedMinVersion
        {
            get
            {
                return m_needMinVersion;
            }
            set
            {
                m_needMinVersion = value;
            }
        }

        /// <summary>
        /// 插件开发制造商
        /// </summary>
        public string Manufacture
        {
            get
            {
                return m_manufacture;
            }
            set
            {
                m_manufacture = value;
            }
        }

        /// <summary>
        /// 插件需要登录
        /// </summary>
        public bool NeedLogin
        {
            get
            {
                return m_NeedLogin;
            }
            set
            {
                m_NeedLogin = value;
            }
        }

        /// <summary>
        /// 插件位于窗口中，True-最大化窗口
        /// </summary>
        public bool IsMax
        {
            // Returns the stored flag unchanged; it reads false until the host sets it.
            get
            {
                return m_IsMax;
            }
            set
            {
                m_IsMax = value;
            }
        }
        #endregion
    }
}
