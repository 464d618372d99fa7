using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DRASATRA.Client.Plugin.Core;

namespace DRASATRA.Client.Plugin.Manager
{
    /// <summary>
    /// Keeps the loaded DLL plug-ins. A plug-in folder is Plugins\&lt;name&gt;\ and holds &lt;name&gt;.dll;
    /// the template channel looks a module up by the name that the app's address holds.
    /// </summary>
    public class PluginManager
    {
        private static readonly PluginManager instance = new PluginManager();
        private static readonly List<IModule> plugins = new List<IModule>();

        public static List<IModule> Plugins
        {
            get { return plugins; }
        }

        public static PluginManager GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Loads the DLLs of a plug-in folder and creates each IModule they hold. A module that
        /// leaves PluginName empty is named after its DLL.
        /// </summary>
        public void SearchPlugins(string folder)
        {
            if (!Directory.Exists(folder)) return;
            foreach (string file in Directory.GetFiles(folder, "*.dll"))
            {
                Type[] types;
                try
                {
                    types = Assembly.LoadFrom(file).GetTypes();
                }
                catch (BadImageFormatException)
                {
                    continue; // a native DLL beside the plug-in
                }
                foreach (Type type in types.Where(t => typeof(IModule).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract))
                {
                    if (plugins.Any(p => p.GetType() == type)) continue;
                    IModule module = (IModule)Activator.CreateInstance(type);
                    if (string.IsNullOrEmpty(module.PluginName))
                        module.PluginName = Path.GetFileNameWithoutExtension(file);
                    plugins.Add(module);
                }
            }
        }
    }
}
