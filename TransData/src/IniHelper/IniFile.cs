// The ini readers that TransData names, joined to LoginQueryStartUp's Utilities.IniFile under the names their callers use.
namespace IniHelper
{
    class IniFile : Utilities.IniFile
    {
        public IniFile(string path) : base(path)
        {
        }
        public void IniWriteValue(string section, string key, string value)
        {
            WriteValue(section, key, value);
        }
        public string IniReadValue(string section, string key)
        {
            return ReadValue(section, key);
        }
    }
}
namespace Invoice
{
    class IniFiles : Utilities.IniFile
    {
        public IniFiles(string path) : base(path)
        {
        }
        public string ReadString(string section, string key)
        {
            return ReadValue(section, key);
        }
    }
}
namespace ConfigReader
{
    class ConfigFile : Utilities.IniFile
    {
        public ConfigFile(string path) : base(path)
        {
        }
    }
}
namespace Ini
{
    class IniFileHandle : Utilities.IniFile
    {
        public IniFileHandle(string path) : base(path)
        {
        }
        public string getRootIniValueInt(string section, string key)
        {
            return ReadValue(section, key);
        }
    }
}
