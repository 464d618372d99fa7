using System.Linq;

namespace Invoice
{
    public class Definition
    {
        private static readonly Definition instance = new Definition();

        public static Definition Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 统一社会信用代码：18位，由数字和除I、O、S、V、Z以外的大写字母组成
        /// </summary>
        public bool IsBusinessNo(string taxCode)
        {
            const string chars = "0123456789ABCDEFGHJKLMNPQRTUWXY";
            return taxCode != null && taxCode.Length == 18 && taxCode.All(c => chars.IndexOf(c) >= 0);
        }
    }
}
