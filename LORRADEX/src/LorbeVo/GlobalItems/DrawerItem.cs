/*
 * Data for a drawer entry: label text and image resource id.
 */
namespace LorbeVo.GlobalItems
{
    public class DrawerItem
    {
        public string Text { get; set; }
        public int ImageResourceId { get; set; }
    }
}
