/*
 * Binds a branch's services to list rows. Position 0 is a header-style row that shows the branch's
 * ViewDescription, and each later position shows one service, so Count is the service count plus
 * one. Every call to GetView inflates a fresh row. The booking status label is styled through
 * TwoLinesInDetailTextLabel.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using LORRADEX.CoreShared;
using Color = Android.Graphics.Color;

namespace LorbeVo
{
    public class LORRADEXPointDetailAdapter : BaseAdapter<object>
    {
        Android.App.Activity m_context;
        public Branch tableItems;

        public LORRADEXPointDetailAdapter(Android.App.Activity context, Branch tableItems)
        {
            this.m_context = context;
            this.tableItems = tableItems;
        }

        /// <summary>
        /// One extra row comes before the services. With 3 services Count is 4, and positions 1 to
        /// 3 map to Services[0] to Services[2].
        /// </summary>
        public override int Count
        {
            get { return this.tableItems.Services.Count() + 1; }
        }

        /// <summary>
        /// Always returns null, so row data has to be read through tableItems, as the detail
        /// fragment does.
        /// </summary>
        public override object this[int position]
        {
            get { return null; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // The first row reuses the service row layout but hides the secondary text, icon and
            // arrow, leaving only the description on a white background.
            if (position == 0)
            {
                convertView = m_context.LayoutInflater.Inflate(Resource.Layout.fim_atmpoint_details_list_row_item, parent, false);
                convertView.SetBackgroundColor(Color.White);

                convertView.FindViewById<TextView>(Resource.Id.textView).Text = tableItems.ViewDescription;
                convertView.FindViewById<TextView>(Resource.Id.textView2).Visibility = ViewStates.Gone;
                convertView.FindViewById<ImageView>(Resource.Id.imageView).Visibility = ViewStates.Gone;
                convertView.FindViewById<ImageView>(Resource.Id.arrowImageView).Visibility = ViewStates.Gone;
            }
            else
            {
                // convertView is ignored, and a new row is inflated for every position.
                convertView = m_context.LayoutInflater.Inflate(Resource.Layout.fim_atmpoint_details_list_row_item, parent, false);
                convertView.FindViewById<ImageView>(Resource.Id.imageView).SetImageResource(Resource.Drawable.fim_list_services_lorradex);

                convertView.FindViewById<TextView>(Resource.Id.textView).Text = tableItems.Services[position - 1].Name;
                convertView.FindViewById<TextView>(Resource.Id.textView).SetTypeface(null, TypefaceStyle.Bold);

                convertView.FindViewById<TextView>(Resource.Id.textView2).Text = tableItems.Services[position - 1].Description;
                // The description line is collapsed when the service description is empty, so the
                // row does not keep a blank gap.
                convertView.FindViewById<TextView>(Resource.Id.textView2).Visibility = convertView.FindViewById<TextView>(Resource.Id.textView2).Text.Length > 0 ? ViewStates.Visible : ViewStates.Gone;

                var textView = convertView.FindViewById<TextView>(Resource.Id.textView3);
                // Bookable services show the booking label and others show the not-available
                // label; the arrow below follows the same flag.
                textView = TwoLinesInDetailTextLabel(textView, (tableItems.Services[position - 1].Bookable ? LocalizedString.LorradexPointPrenota : LocalizedString.LorradexPointPrenotazioniNonDisp));

                convertView.FindViewById<TextView>(Resource.Id.textView3).Visibility = ViewStates.Visible;
                convertView.FindViewById<ImageView>(Resource.Id.arrowImageView).Visibility = (tableItems.Services[position - 1].Bookable ? ViewStates.Visible : ViewStates.Gone);
            }

            return convertView;
        }

        /// <summary>
        /// Wraps the text in a span aligned opposite to the normal text direction over its whole
        /// length, then centers the view's text alignment; the same TextView instance is returned.
        /// </summary>
        private TextView TwoLinesInDetailTextLabel(TextView textView, string serviceStatus)
        {
            SpannableString representView = new SpannableString(serviceStatus);
            representView.SetSpan(new AlignmentSpanStandard(Android.Text.Layout.Alignment.AlignOpposite), 0, serviceStatus.Length, Android.Text.SpanTypes.ExclusiveExclusive);

            textView.SetText(representView, TextView.BufferType.Spannable);
            textView.TextAlignment = TextAlignment.Center;

            return textView;
        }
    }
}
