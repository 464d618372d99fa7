using System.Windows.Controls;

namespace DRASATRA.Client.Channel.Core
{
    /// <summary>
    /// A channel of the main window: its tab (title, icon, order, visibility) and the page that
    /// GetChannelWindow builds for it.
    /// </summary>
    public interface IChannelCore
    {
        int id { get; set; }
        int sequence { get; set; }
        string title { get; set; }
        bool isVisible { get; set; }
        string icon { get; set; }
        bool needLogion { get; set; }
        bool isTemplate { get; set; }
        bool isMax { get; set; }
        UserControl appRegion { get; }
        UserControl GetChannelWindow(object[] param);
    }
}
