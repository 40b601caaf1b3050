/*
 * Service time response: token and service ID, with start, last-schedule and end times kept as
 * unparsed strings.
 */
namespace LORRADEX.CoreShared
{
    public class ServiceTimeResult
    {
        public string Token { get; set; }
        public string ServiceId { get; set; }
        public ServiceTimeResultData Data { get; set; }
    }

    public class ServiceTimeResultData
    {
        public string StatTime { get; set; }
        public string LastScheduleTime { get; set; }
        public string EndTime { get; set; }
    }
}
