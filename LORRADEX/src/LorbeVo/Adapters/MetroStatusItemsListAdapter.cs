/*
 * Lists the status of each direction of a transit line, optionally followed by a message row; for
 * metro lines it lists the network lines held in MetroStatusFragment.MetroStatus instead. Count
 * picks the row total from the line type. GetView then draws a direction row for positions inside
 * m_items, a network-line row for the remaining METRO positions, and the message row otherwise.
 * GetItem exposes only direction rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using AndroidX.Fragment.App;
using Android.Views;
using LORRADEX.BL.Entity;
using Xamarin.Essentials;
using FFImageLoading;

namespace LorbeVo.Adapters
{
    public class MetroStatusItemsListAdapter : BaseAdapter<MetroDirStatus>
    {
        FragmentActivity m_context;
        LineType m_lineType;
        List<MetroDirStatus> m_items;
        string m_message;

        public MetroStatusItemsListAdapter(
            FragmentActivity context,
            LineType lineType,
            List<MetroDirStatus> items = null,
            string message = null)
        {
            m_context = context;
            m_lineType = lineType;
            m_items = items;
            m_message = message;
        }

        public override MetroDirStatus this[int index]
        {
            get
            {
                // The null-conditional index yields null instead of throwing when no item list was
                // given.
                return m_items?[index];
            }
        }

        public override int Count
        {
            get
            {
                // METRO counts the network lines and ignores both items and message; other types
                // count the items plus one row when a message is set. Example: 3 directions with a
                // message give 4 rows, the last of them the message.
                return m_lineType == LineType.METRO ? LorbeVo.Fragments.MetroStatusFragment.MetroStatus.NetworkLines.Count :
                    m_items.Count + (string.IsNullOrEmpty(m_message) ? 0 : 1);
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (m_items != null && position < m_items.Count)
            {
                var direction = this[position];
                // The direction and message rows share a layout. A recycled cell may come from the
                // message row with realTimetextView Gone, so such a cell is inflated afresh.
                if (convertView?.FindViewById<TextView>(Resource.Id.realTimetextView)?.Visibility == ViewStates.Gone)
                    convertView = null;
                convertView = convertView ?? ((Activity)m_context).LayoutInflater.Inflate(Resource.Layout.cell_metro_single_line_status_big_with_right_line_img_arrow, parent, false);
                convertView.FindViewById<TextView>(Resource.Id.mainTextView).Text = direction.Direction;
                convertView.FindViewById<TextView>(Resource.Id.realTimetextView).Text = direction.Description;
                // StatusColor is a hex string, converted through Xamarin.Essentials to a platform
                // colour for the description text.
                convertView.FindViewById<TextView>(Resource.Id.realTimetextView).SetTextColor(ColorConverters.FromHex(direction.StatusColor).ToPlatformColor());
            }
            else if (m_lineType == LineType.METRO)
            {
                // Every METRO row past the items shows the network line at its position.
                var network = LorbeVo.Fragments.MetroStatusFragment.MetroStatus.NetworkLines.ElementAtOrDefault(position);
                convertView = convertView ?? ((Activity)m_context).LayoutInflater.Inflate(Resource.Layout.cell_metro_single_line_of_metro_status, parent, false);
                convertView.FindViewById<TextView>(Resource.Id.mainTextView).Text = network.Description;

                // The logo is fetched from the backend host joined with the line's ThumbUrl path.
                ImageService.Instance.LoadUrl("https://transit-backend.example" + network.ThumbUrl).Into(convertView.FindViewById<ImageView>(Resource.Id.lineLogoImageView));
            }
            else
            {
                convertView = convertView ?? ((Activity)m_context).LayoutInflater.Inflate(Resource.Layout.cell_metro_single_line_status_big_with_right_line_img_arrow, parent, false);
                convertView.FindViewById<TextView>(Resource.Id.mainTextView).Text = m_message;
                convertView.FindViewById<TextView>(Resource.Id.realTimetextView).Visibility = ViewStates.Gone;
                convertView.SetBackgroundColor(ColorConverters.FromHex("#F6F6F6").ToPlatformColor());
                // The message row copies the cell's existing layout params but switches the height
                // to WrapContent, so the text sets the row's height.
                convertView.LayoutParameters = new ViewGroup.LayoutParams(convertView.LayoutParameters) { Height = ViewGroup.LayoutParams.WrapContent };
            }
            return convertView;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Message and network-line rows have no item, so null is returned for them. Direction
            // rows are wrapped in a JavaObjectHandler because GetItem must return a Java object.
            if (m_items == null || position >= m_items.Count)
            {
                return null;
            }
            return new JavaObjectHandler(m_items[position]);
        }
    }
}
