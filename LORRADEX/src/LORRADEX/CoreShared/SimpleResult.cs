/*
 * Token-plus-data response whose data holds only a status string.
 */
namespace LORRADEX.CoreShared
{
    public class SimpleResult
    {
        public string Token { get; set; }
        public SimpleResultData Data { get; set; }
    }

    public class SimpleResultData
    {
        public string Status { get; set; }
    }
}
