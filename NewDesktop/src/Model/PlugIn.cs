namespace NewDesktop.Model
{
    /// <summary>
    /// 用户桌面工具（Config\user\PlugInList.xml 的 PlugIn 项）
    /// </summary>
    public class PlugIn
    {
        public int ObjId { get; set; }
        public int IsMax { get; set; }
        /// <summary>
        /// 0：资源（PlugInName为ObjId），1：本地应用程序，2：网页链接
        /// </summary>
        public string PlugInType { get; set; }
        public string PlugInName { get; set; }
        public string PlugInAddress { get; set; }
        public string PlugInImage { get; set; }
        public string parameters { get; set; }
        public bool IsFormXML { get; set; }
    }
}
