/*
 * Plain data holder for one named system parameter with its description, value, data type, enabled
 * flag and memo. Each field sits behind a get/set property that stores whatever it is given.
 * Nothing in the class validates or converts anything.
 */
namespace DRASATRA.Client.Page.Model
{
    public class SystemParameters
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
        private string _name;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        private string _description;
        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        private string _value;
        /// <summary>
        /// 参数值
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }
        /// <summary>
        /// Stored as text only; this class never converts Value according to it.
        /// </summary>
        private string _datatype;
        /// <summary>
        /// 数据类型
        /// </summary>
        public string DataType
        {
            get { return _datatype; }
            set { _datatype = value; }
        }
        /// <summary>
        /// Per the summary, 0 means disabled and 1 means enabled, but the setter accepts any
        /// integer.
        /// </summary>
        private int _isenabled;
        /// <summary>
        /// 是否启用 0:否1:是
        /// </summary>
        public int isEnabled
        {
            get { return _isenabled; }
            set { _isenabled = value; }
        }
        private string _memo;
        /// <summary>
        /// 备注
        /// </summary>
        public string Memo
        {
            get { return _memo; }
            set { _memo = value; }
        }
    }
}
