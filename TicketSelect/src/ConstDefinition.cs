/*
 * Exposes one fixed string through a static, read-only property.
 */
namespace TicketSelect
{
    public class ConstDefinition
    {
        /// <summary>
        /// 密码
        /// </summary>
        public static string Password
        {
            // Each read returns the same literal, and there is no setter.
            get
            {
                return "<PASSWORD>";
            }
        }
    }
}
