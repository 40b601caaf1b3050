/*
 * Data for a banner: title, text, image resource id, alert flag and published date string.
 */
namespace LorbeVo.GlobalItems
{
    public class AlertBannerItem
    {
        public string Text { get; set; }
        public string Title { get; set; }
        public int ImageResourceId { get; set; }
        public bool IsAnAlertMessage { get; set; }
        public string alert_published_date{ get; set; }
    }
}
