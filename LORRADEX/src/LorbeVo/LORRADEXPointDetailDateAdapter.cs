/*
 * Builds the three rows of a booking picker from the date and time held since construction.
 * GetView inflates the same row layout for every position and then hides or fills its parts: the
 * title row keeps only the main text, while the date and time rows show an icon, a bold label and
 * a value line. The value line shows the placeholder in grey when its field is null, or the
 * field's ToString() text in black otherwise. No shown member changes the fields, so showing a
 * different choice takes a new adapter.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using LORRADEX.CoreShared;
using Color = Android.Graphics.Color;
using AndroidX.Core.Content;

namespace LorbeVo
{
    /// <summary>
    /// Fixed three-row list for picking a booking: row 0 is the title, row 1 the date, row 2 the
    /// time.
    /// </summary>
    public class LORRADEXPointDetailDateAdapter : BaseAdapter<object>
    {
        /// <summary>
        /// Used to inflate rows and to resolve text colours in GetView.
        /// </summary>
        Android.App.Activity m_context;
        AvailableSlots date;
        Slot time;

        /// <summary>
        /// The ref parameters are only read here; the adapter keeps its own copies, so assigning
        /// new values to the caller's variables later does not update these rows.
        /// </summary>
        public LORRADEXPointDetailDateAdapter(Android.App.Activity context, ref AvailableSlots date, ref Slot time)
        {
            this.m_context = context;
            this.date = date;
            this.time = time;
        }

        public override int Count
        {
            // Always three rows, matching the position branches in GetView; any other position
            // would return a null view.
            get { return 3; }
        }

        /// <summary>
        /// Rows are built from the fields by position, so no item object is exposed.
        /// </summary>
        public override object this[int position]
        {
            get { return null; }
        }

        /// <summary>
        /// The id is the position itself, so it is 0, 1 or 2 for the rows shown.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Each branch inflates a fresh row and ignores convertView, so colours and visibility set
        /// for one row never carry over to another.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (position == 0)
            {
                convertView = m_context.LayoutInflater.Inflate(Resource.Layout.fim_atmpoint_details_list_row_item, parent, false);
                // Only the title row gets a white background; the picker rows keep the layout's
                // own.
                convertView.SetBackgroundColor(Color.White);

                convertView.FindViewById<TextView>(Resource.Id.textView).Text = LocalizedString.LorradexPointSelezionaData; 
                // The title row hides the secondary text, icon and arrow so that only the heading
                // remains.
                convertView.FindViewById<TextView>(Resource.Id.textView2).Visibility = ViewStates.Gone;
                convertView.FindViewById<ImageView>(Resource.Id.imageView).Visibility = ViewStates.Gone;
                convertView.FindViewById<ImageView>(Resource.Id.arrowImageView).Visibility = ViewStates.Gone;
            }
            else if (position == 1)
            {
                convertView = m_context.LayoutInflater.Inflate(Resource.Layout.fim_atmpoint_details_list_row_item, parent, false);
                // The calendar icon marks this as the date row; position 2 uses the clock icon in
                // the same slot.
                convertView.FindViewById<ImageView>(Resource.Id.imageView).SetImageResource(Resource.Drawable.fim_small_calendar);
                convertView.FindViewById<TextView>(Resource.Id.textView).Text = LocalizedString.LorradexPointPrenotazioneSelezionaData;
                convertView.FindViewById<TextView>(Resource.Id.textView).SetTypeface(null, TypefaceStyle.Bold);

                convertView.FindViewById<TextView>(Resource.Id.textView2).Visibility = ViewStates.Gone;
                // textView3 holds the chosen value, or the placeholder, and is shown in both
                // picker rows.
                convertView.FindViewById<TextView>(Resource.Id.textView3).Visibility = ViewStates.Visible;

                // A missing date shows the placeholder in grey; once set, its ToString() text is
                // shown in black.
                if (date == null)
                {
                    convertView.FindViewById<TextView>(Resource.Id.textView3).Text = LocalizedString.LorradexPointPrenotazioneSelezionaOraPlaceholder;
                    // Colours come from platform colour resources through ContextCompat, resolved
                    // against the activity.
                    convertView.FindViewById<TextView>(Resource.Id.textView3).SetTextColor(ContextCompat.GetColorStateList(m_context, Android.Resource.Color.DarkerGray));
                }
                else
                {
                    // The shown text is whatever AvailableSlots.ToString() returns, so its format
                    // is set by that type.
                    convertView.FindViewById<TextView>(Resource.Id.textView3).Text = date.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.textView3).SetTextColor(ContextCompat.GetColorStateList(m_context, Android.Resource.Color.Black));
                }
            }
            else if (position == 2)
            {
                // Built like row 1, with the clock icon, the time label and the Slot value.
                convertView = m_context.LayoutInflater.Inflate(Resource.Layout.fim_atmpoint_details_list_row_item, parent, false);
                convertView.FindViewById<ImageView>(Resource.Id.imageView).SetImageResource(Resource.Drawable.fim_small_clock);
                convertView.FindViewById<TextView>(Resource.Id.textView).Text = LocalizedString.LorradexPointPrenotazioneSelezionaOra;
                convertView.FindViewById<TextView>(Resource.Id.textView).SetTypeface(null, TypefaceStyle.Bold);

                convertView.FindViewById<TextView>(Resource.Id.textView2).Visibility = ViewStates.Gone;
                convertView.FindViewById<TextView>(Resource.Id.textView3).Visibility = ViewStates.Visible;

                // Same rule for the time: placeholder in grey until a slot exists.
                if (time == null)
                {
                    convertView.FindViewById<TextView>(Resource.Id.textView3).Text = LocalizedString.LorradexPointPrenotazioneSelezionaOraPlaceholder;
                    convertView.FindViewById<TextView>(Resource.Id.textView3).SetTextColor(ContextCompat.GetColorStateList(m_context, Android.Resource.Color.DarkerGray));
                }
                else
                {
                    convertView.FindViewById<TextView>(Resource.Id.textView3).Text = time.ToString();
                    convertView.FindViewById<TextView>(Resource.Id.textView3).SetTextColor(ContextCompat.GetColorStateList(m_context, Android.Resource.Color.Black));
                }
            }

            // The row for position 0, 1 or 2 is a freshly inflated view; for any other position
            // this is the convertView that was passed in.
            return convertView;
        }
    }
}
