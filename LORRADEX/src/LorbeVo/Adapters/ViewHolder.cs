/*
 * Holds references to a row's text, image and divider views so they can be looked up once and kept
 * with the row. Deriving from Java.Lang.Object lets an instance be stored in a View's Tag.
 */
namespace LorbeVo.Adapters
{
    using Android.Widget;
    using Java.Lang;
    using AndroidView = Android.Views.View;

    public class ViewHolder : Object
    {
        public TextView textDescription { get; set; }

        public TextView textFreq { get; set; }

        public TextView textRealTime { get; set; }

        public TextView textBusNumber { get; set; }

        public TextView textTicketDescription { get; set; }

        public TextView textTicketEuro { get; set; }

        public ImageView imageView1 { get; set; }

        public ImageView imageView2 { get; set; }

        public ImageView imageView3 { get; set; }

        public AndroidView viewTopLine { get; set; }
    }
}
