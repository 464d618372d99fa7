using System;

namespace DRASATRA.Common.Model
{
    /// <summary>
    /// A website of a service branch (p_service_website).
    /// </summary>
    public class ServiceWebsite
    {
        public int ServiceId { get; set; }
        public string WebsiteName { get; set; }
        public string Website { get; set; }
    }
}
