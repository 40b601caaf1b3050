using LORRADEX.BL.Entity;

namespace LorbeVo.GlobalItems
{
    /// <summary>
    /// A row of a line's stop list: a stop (poi, its place along the line, terminal or not), or a
    /// marker row named by title ("ALT_PATH", "SEPARATOR").
    /// </summary>
    public class ItemTableBusStop
    {
        public string title { get; set; }
        public bool alert { get; set; }
        public string real_time { get; set; }
        public Poi poi { get; set; }
        public int sort { get; set; }
        public bool? terminal { get; set; }
    }
}
