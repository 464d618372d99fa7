namespace TemplatePlugin.Model
{
    /// <summary>
    /// 应用对象（本地 AppObj 表）；LabelIndex 取自图标位置
    /// </summary>
    public class AppObj
    {
        public string UserId { get; set; }
        public int ObjId { get; set; }
        /// <summary>
        /// 1:新增 2:升级
        /// </summary>
        public int Level { get; set; }
        public string IconName { get; set; }
        public string ObjLink { get; set; }
        public string Title { get; set; }
        public string DLLFileName { get; set; }
        public string Parameters { get; set; }
        public int Type { get; set; }
        public int IsMax { get; set; }
        public string DownloadAddress { get; set; }
        public string Authority { get; set; }
        public int CommodityId { get; set; }
        public int fk_material { get; set; }
        public string PluginVersion { get; set; }
        public string LocalPluginVersion { get; set; }
        public string ClientMinVersion { get; set; }
        public string Summary { get; set; }
        public int LabelIndex { get; set; }
    }
}
