/*
 * Plain data holder for one system log entry: a numeric id, the user id, the log source and the
 * operation text, each kept in a private field behind a get/set property with no checks.
 */
namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 系统日志
    /// </summary>
    public class SysLog
    {
        private int _id;
        /// <summary>
        /// 标识
        /// </summary>
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _userid;
        /// <summary>
        /// 用户ID
        /// </summary>
        public string userId
        {
            get { return _userid; }
            set { _userid = value; }
        }
        private string _logname;
        /// <summary>
        /// 日志来源
        /// </summary>
        public string logName
        {
            get { return _logname; }
            set { _logname = value; }
        }
        /// <summary>
        /// Inside the setter below, value still means the incoming argument rather than this
        /// property, so _value = value stores the new text.
        /// </summary>
        private string _value;
        /// <summary>
        /// 具体操作事件
        /// </summary>
        public string value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
