/*
 * Plain data holder for one tax authority website link owned by a taxpayer id, with an ordering
 * number, a title and the URL, all exposed as unchecked get/set properties.
 */
namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 税务机关网站URL
    /// </summary>
    public class TaxWebURL
    {
        private string _userid;
        /// <summary>
        /// 纳税人标识
        /// </summary>
        public string userID
        {
            get { return _userid; }
            set { _userid = value; }
        }
        private int _id;
        /// <summary>
        /// 标识
        /// </summary>
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Stored as given; nothing here sorts by it or checks that it is unique.
        /// </summary>
        private int _sequence;
        /// <summary>
        /// 顺序号
        /// </summary>
        public int sequence
        {
            get { return _sequence; }
            set { _sequence = value; }
        }
        private string _title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        private string _url;
        /// <summary>
        /// 网址
        /// </summary>
        public string URL
        {
            get { return _url; }
            set { _url = value; }
        }
    }
}
