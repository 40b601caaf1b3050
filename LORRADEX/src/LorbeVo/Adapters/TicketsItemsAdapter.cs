/*
 * Lists the tickets of one CustomTicket, whose Type decides how every row is drawn. Tickets still
 * to use show duration and price, tickets in use show their expiry, and used tickets show when
 * they were validated. Count is 0 when the CustomTicket or its Ticket list is null. GetItem wraps
 * a ticket in a JavaObjectHandler because the platform's item accessor returns a Java object.
 */
namespace LorbeVo.Adapters
{
    using System;
    using Android.App;
    using Android.Widget;
    using Android.Views;
    using Android.Content;
    using AndroidX.Core.Content;
    using LORRADEX.CoreShared;
    using LORRADEX.BL.Entity;

    public class TicketsItemsAdapter : BaseAdapter<object>
    {
        private Activity context;
        private CustomTicket customTicket;

        public TicketsItemsAdapter(Activity context, CustomTicket customTicket) : base()
        {
            this.context = context;
            this.customTicket = customTicket;
        }

        public override int Count => (this.customTicket == null || this.customTicket.Ticket == null) ? 0 : this.customTicket.Ticket.Count;

        public override object this[int position] => this.customTicket.Ticket[position];

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (this.customTicket.Ticket != null)
            {
                var ticket = this.customTicket.Ticket[position];

                // convertView is reused only when it is a LinearLayout; anything else is replaced
                // by a fresh inflation that takes its layout params from parent but is not added
                // to it.
                if (convertView == null || !(convertView is LinearLayout))
                {
                    convertView = this.context.LayoutInflater.Inflate(Resource.Layout.itemTicket, parent, false);
                }

                // Only these three types set the status fields. For any other Type, those fields
                // keep whatever the inflated or recycled view already held.
                switch (this.customTicket.Type)
                {
                    case TypeTicket.DaUsare:
                        convertView.FindViewById<LinearLayout>(Resource.Id.totalJourneyGroup).Visibility = ViewStates.Visible;
                        convertView.FindViewById<ImageView>(Resource.Id.lastValidated).SetImageResource(Resource.Drawable.icon_ticket_ok);
                        // EventTotalJourney 0 selects the plain duration text. Any other count,
                        // for example 10, selects the carnet text, which shows the count and the
                        // duration.
                        convertView.FindViewById<TextView>(Resource.Id.lastValidationTime).Text = (ticket.EventTotalJourney == 0) ? String.Format(LocalizedString.TicketDurata, ticket.DurationDescription) : String.Format(LocalizedString.TicketDurataCarnet, ticket.EventTotalJourney, ticket.DurationDescription);
                        convertView.FindViewById<ImageView>(Resource.Id.totalJourneyIcon).SetImageResource(Resource.Drawable.ico_euro);
                        // Price is read through Value and formatted with "F", fixed-point with the
                        // current culture's default number of decimals, so 1.5 shows as 1.50 where
                        // that default is two.
                        convertView.FindViewById<TextView>(Resource.Id.totalJourney).Text = String.Format(LocalizedString.TicketPrezzo, ticket.Price.Value.ToString("F"));
                        break;
                    case TypeTicket.InUso:
                        convertView.FindViewById<LinearLayout>(Resource.Id.totalJourneyGroup).Visibility = ViewStates.Invisible;
                        // The expiry string is parsed with the invariant culture, then shown as
                        // hour:minute and as a short date in the current culture.
                        var expirationTime = DateTimeOffset.Parse(ticket.ExpirationTimeStamp, System.Globalization.CultureInfo.InvariantCulture);
                        convertView.FindViewById<ImageView>(Resource.Id.lastValidated).SetImageResource(Resource.Drawable.icon_ticket_ok);
                        convertView.FindViewById<TextView>(Resource.Id.lastValidationTime).Text = String.Format(LocalizedString.TicketValiditaText, expirationTime.ToString("HH:mm"), expirationTime.ToString("d"));
                        break;
                    case TypeTicket.Usati:
                        convertView.FindViewById<LinearLayout>(Resource.Id.totalJourneyGroup).Visibility = ViewStates.Invisible;
                        convertView.FindViewById<ImageView>(Resource.Id.lastValidated).SetImageResource(Resource.Drawable.icon_ticket_error);
                        // Unlike expiry, the validation time is parsed with the current culture by
                        // Convert.ToDateTime.
                        var validationTime = Convert.ToDateTime(ticket.ValidationTimeStamp);
                        convertView.FindViewById<TextView>(Resource.Id.lastValidationTime).Text = string.Format("{0}\n{1} {2} {3}", LocalizedString.Convalidato, validationTime.ToString("HH:mm"), LocalizedString.Del, validationTime.ToString("d"));
                        break;
                }

                // The ticket name is set whatever the Type.
                convertView.FindViewById<TextView>(Resource.Id.ticketName).Text = ticket.Description;
            }

            return convertView;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // A position past the end gives null instead of an exception.
            if (position < this.customTicket.Ticket.Count)
                return new JavaObjectHandler(this.customTicket.Ticket[position]);
            else
                return null;
        }
    }
}
