using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
    public class Timetable
    {
        /// <summary>
        /// IsPdf picks between LinkPdf and Html.
        /// </summary>
        [JsonProperty("is_pdf")]
        public bool? IsPdf { get; set; }

        [JsonProperty("timetable_pdf")]
        public string LinkPdf { get; set; }

        [JsonProperty("html")]
        public string Html { get; set; }

    }
}
