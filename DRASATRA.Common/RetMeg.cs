using System;

namespace DRASATRA.Common
{
    /// <summary>
    /// The result of a server call: RetCode 1 is success, 0 is no data or failure, -1 an error;
    /// Data holds the payload (a DataTable, a value, or JSON text). It round-trips through Json.
    /// </summary>
    public class RetMeg
    {
        public int RetCode { get; set; }

        public string Message { get; set; }

        public object Data { get; set; }
    }
}
