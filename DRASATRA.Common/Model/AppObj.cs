namespace DRASATRA.Common.Model
{
    /// <summary>
    /// 应用对象（服务端 p_appobj）
    /// </summary>
    public class AppObj
    {
        public int ObjId { get; set; }
        public int Level { get; set; }
        public int Type { get; set; }
        public int FK_Material { get; set; }
        public int FK_Commodity { get; set; }
        public int IsMax { get; set; }
        public string ObjLink { get; set; }
        public string Authority { get; set; }
        public string IconName { get; set; }
        public string DllFileName { get; set; }
        public string Title { get; set; }
        public string Parameters { get; set; }
        public string DownloadAddress { get; set; }
        public string PluginVersion { get; set; }
        public string ClientMinVersion { get; set; }
        public string Summary { get; set; }
    }
}
