namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 栏目新内容提示（AppHintLog 表）
    /// </summary>
    public class AppHintLog
    {
        public string userId { get; set; }
        public int channelId { get; set; }
        public int isNew { get; set; }
    }
}
