using System;

namespace DRASATRA.Common.Model
{
    /// <summary>
    /// An app of the app store (p_appstore).
    /// </summary>
    public class AppstoreInfo
    {
        public int Id { get; set; }
        public int ServiceId { get; set; }
        public int Category { get; set; }
        public string Icon { get; set; }
        public string Name { get; set; }
        public string Discription { get; set; }
        public string ObjLink { get; set; }
        public string AppLink { get; set; }
        public int Size { get; set; }
        public string Version { get; set; }
        public DateTime UpdateTime { get; set; }
        public int DownloadCount { get; set; }
        public int Rate { get; set; }
        public int Level { get; set; }
    }
}
