using System.Linq;

namespace DRASATRA.Client.Page.Common
{
    /// <summary>
    /// 密码强度
    /// </summary>
    public class PassWordHelper
    {
        public enum PasswordLevel
        {
            Normal,
            Weak
        }

        /// <summary>
        /// 密码须包含字母、数字、符号中的至少两类，否则为弱密码，message给出原因
        /// </summary>
        public static PasswordLevel JudgePasswordLevel(string pwd, out string message)
        {
            int kinds = (pwd.Any(char.IsLetter) ? 1 : 0) + (pwd.Any(char.IsDigit) ? 1 : 0) + (pwd.Any(c => !char.IsLetterOrDigit(c)) ? 1 : 0);
            if (kinds < 2)
            {
                message = "密码过于简单，请使用字母、数字、符号中至少两类的组合";
                return PasswordLevel.Weak;
            }
            message = string.Empty;
            return PasswordLevel.Normal;
        }
    }
}
