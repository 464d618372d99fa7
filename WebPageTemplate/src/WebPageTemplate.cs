/*
 * Describes a channel whose content is a web page and builds WebPageTemplateControl instances for
 * the host. Its needLogion getter always returns false and isTemplate always returns true, and
 * both setters discard the value. GetChannelWindow copies the host's positional arguments into
 * properties before creating the loaded control.
 */
using DRASATRA.Client.Channel.Core;
using System.Windows.Controls;

namespace WebPageTemplate
{
    public class WebPageTemplate : IChannelCore
    {
        public int id { get; set; }
        public int sequence { get; set; }
        public string title { get; set; }
        public bool isVisible { get; set; }
        public string icon { get; set; }
        public bool needLogion
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
        public bool isTemplate
        {
            get
            {
                return true;
            }
            set
            {
            }
        }
        public bool isMax { get; set; }
        /// <summary>
        /// Each read creates a new control through the parameterless constructor, so no page is
        /// loaded and no navigation handling is attached.
        /// </summary>
        public UserControl appRegion 
        {
            get
            {
                return new WebPageTemplateControl();
            }
        }
        /// <summary>
        /// Index 0 is ignored; 1 is the URL, 2 the host window and 3 the user info, so at least
        /// four elements are required. Index 4 is an optional title, and without it the title row
        /// stays hidden.
        /// </summary>
        public UserControl GetChannelWindow(params object[] param)
        {
            url = (string)param[1];
            window = (System.Windows.Window)param[2];
            userinfo = (string)param[3];
            string title = param.Length >= 5 ? (string)param[4] : null;
            return new WebPageTemplateControl(url, window, userinfo, title);
        }

        
        public string token { get; set; }
        public string url { get; set; }
        public string userinfo { get; set; }
        public System.Windows.Window window { get; set; }
        public string isTitle { get; set; }
    }
}
