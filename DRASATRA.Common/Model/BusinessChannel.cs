namespace DRASATRA.Common.Model
{
    /// <summary>
    /// 业务栏目（服务端 p_channel）
    /// </summary>
    public class BusinessChannel
    {
        public int Id { get; set; }
        public string IconName { get; set; }
        public int IsMax { get; set; }
        public string Title { get; set; }
        public int IsVisible { get; set; }
        public int Sequence { get; set; }
        public int SidebarMode { get; set; }
        public string TargetURL { get; set; }
        public string Parameters { get; set; }
    }
}
