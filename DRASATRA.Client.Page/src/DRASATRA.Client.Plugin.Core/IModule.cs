using System.Windows.Controls;

namespace DRASATRA.Client.Plugin.Core
{
    /// <summary>
    /// A DLL plug-in that the template channel opens in its app area.
    /// </summary>
    public interface IModule
    {
        UserControl GetPluginWindow(object[] param);
        string PluginName { get; set; }
        int PluginID { get; set; }
        string Version { get; set; }
        string NeedMinVersion { get; set; }
        string Manufacture { get; set; }
        bool NeedLogin { get; set; }
        bool IsMax { get; set; }
    }
}
