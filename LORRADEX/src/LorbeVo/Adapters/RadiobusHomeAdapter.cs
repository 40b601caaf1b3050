/*
 * Lists transport reservations. Each row shows the date, pickup and drop-off names, service, seat
 * count, a wheelchair marker and a coloured status label. GetView takes the status text and colour
 * from the first status check that matches, and cancelled reservations also hide the service and
 * seat details. Every call inflates a new row, so visibility changes made for one reservation
 * never carry over to another.
 */
using System.Collections.Generic;

using Android.App;
using Android.Views;
using Android.Widget;
using LORRADEX.CoreShared;

namespace LorbeVo.Adapters
{
    public class RadiobusHomeAdapter : BaseAdapter<ReservationResultData>
    {
        /// <summary>
        /// Protected so subclasses can read the reservations and the activity.
        /// </summary>
        protected List<ReservationResultData> items;
        protected Activity context;
        public RadiobusHomeAdapter(Activity context, List<ReservationResultData> items)
        {
            this.context = context;
            this.items = items;
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override ReservationResultData this[int position]
        {
            get { return items[position]; }
        }
        public override int Count
        {
            get { return items.Count; }
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ReservationResultData item = items[position];
            View view = convertView;
            // Overwrites convertView with a fresh inflation, so recycled rows are never reused.
            view = context.LayoutInflater.Inflate(Resource.Layout.RadiobusHomeRow, null);
            
            view.FindViewById<TextView>(Resource.Id.tvdate).Text = item.FormatDate();
            view.FindViewById<TextView>(Resource.Id.tvfrom1).Text = LocalizedString.Da;
            view.FindViewById<TextView>(Resource.Id.tvfrom).Text = item.Pickup.Name;
            view.FindViewById<TextView>(Resource.Id.tvto1).Text = LocalizedString.A;
            view.FindViewById<TextView>(Resource.Id.tvto).Text = item.DropOff.Name;
            // The checks run in order and only the first true one applies; not-inserted and
            // rejected share the same label and colour.
            if (item.IsDaPianificare())
            {
                view.FindViewById<TextView>(Resource.Id.status).Text = LocalizedString.RadiobusPrenotazioneStatus1Cell;
                view.FindViewById<TextView>(Resource.Id.status).SetTextColor(Android.Graphics.Color.Gray);
            }
            else if (item.IsInserita())
            {
                view.FindViewById<TextView>(Resource.Id.status).Text = LocalizedString.RadiobusPrenotazioneStatus2Cell;
                view.FindViewById<TextView>(Resource.Id.status).SetTextColor(Android.Graphics.Color.ForestGreen);
            }
            else if (item.IsNonInserita() || item.IsRifiutata())
            {
                view.FindViewById<TextView>(Resource.Id.status).Text = LocalizedString.RadiobusPrenotazioneStatus3Cell;
                view.FindViewById<TextView>(Resource.Id.status).SetTextColor(Android.Graphics.Color.IndianRed);
            }
            else if (item.IsMancatoAppuntamento())
            {
                view.FindViewById<TextView>(Resource.Id.status).Text = LocalizedString.RadiobusPrenotazioneStatus4Cell;
                view.FindViewById<TextView>(Resource.Id.status).SetTextColor(Android.Graphics.Color.DarkRed);
            }
            else if (item.IsCancellata())
            {
                view.FindViewById<TextView>(Resource.Id.status).Text = LocalizedString.RadiobusPrenotazioneStatus5Cell;
                view.FindViewById<TextView>(Resource.Id.status).SetTextColor(Android.Graphics.Color.IndianRed);

                // For cancelled reservations, hides the service text, the seat count and the three
                // icons.
                view.FindViewById<TextView>(Resource.Id.trasporto).Visibility = ViewStates.Gone;
                view.FindViewById<ImageView>(Resource.Id.imgpersone).Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.tvpersone).Visibility = ViewStates.Gone;
                view.FindViewById<ImageView>(Resource.Id.imgdisabili).Visibility = ViewStates.Gone;
                view.FindViewById<ImageView>(Resource.Id.X).Visibility = ViewStates.Gone;
            }
            else
            {
                // With no recognised status, the label is hidden.
                view.FindViewById<TextView>(Resource.Id.status).Visibility = ViewStates.Gone;
            }
            // Runs after the status branch, so a cancelled row's hidden views still get their
            // text.
            view.FindViewById<TextView>(Resource.Id.trasporto).Text = item.ServiceTrimmed();
            view.FindViewById<TextView>(Resource.Id.tvpersone).Text = item.Seats.ToString();
            // Set for every row after the status branch, so X follows Wheelchairs even for
            // cancelled reservations.
            view.FindViewById<ImageView>(Resource.Id.X).Visibility = item.Wheelchairs ? ViewStates.Visible : ViewStates.Gone;
            return view;
        }
    }
}
