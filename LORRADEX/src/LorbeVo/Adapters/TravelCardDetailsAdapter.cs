/*
 * Shows the contract history of one ExtendedCard as detail cards, each with holder data, purchase
 * date, validity range, price and a single action button. The constructor puts the card's pending
 * Recharge at the front of ContractHistory, which changes the card's own list. ReceiptsView
 * decides what the button does: in receipts mode it raises ReceiptSelectionChanged. Otherwise it
 * raises RenewSelectionChanged, or shows a warning about a recharge still to be activated. The row
 * position travels in the button's Tag to the one shared click handler.
 */
namespace LorbeVo.Adapters
{
    using System;
    using Android.App;
    using Android.Views;
    using Android.Runtime;
    using Android.Widget;
    using AndroidX.Core.Content;
    using LORRADEX.CoreShared;
    using LORRADEX.CoreShared.Utils;

    public class TravelCardDetailsAdapter : BaseAdapter<object>
    {
        private Activity context;
        /// <summary>
        /// Public and shared with callers; Count, GetView and the click handler all read
        /// ContractHistory from it at the time they run.
        /// </summary>
        public ExtendedCard extendedCard;
        /// <summary>
        /// Public, so a change made after construction applies from the next GetView and the next
        /// click.
        /// </summary>
        public bool ReceiptsView;

        /// <summary>
        /// Raised with a RenewEventArgs whose ContractSelected is a new Contract carrying only the
        /// TariffID. The event is invoked directly, so a handler must be attached before any renew
        /// button can be pressed.
        /// </summary>
        public event EventHandler RenewSelectionChanged;
        /// <summary>
        /// Raised in receipts mode with the card and the selected history entry itself; as with
        /// renewals, a handler must already be attached.
        /// </summary>
        public event EventHandler ReceiptSelectionChanged;

        public TravelCardDetailsAdapter(Activity context, ExtendedCard extendedCard, bool receiptsView = false) : base()
        {
            this.context = context;
            this.extendedCard = extendedCard;

            // The insert happens only when Recharge is set and not yet in the list, so building
            // several adapters over the same card adds it once. Contains relies on the contract
            // type's Equals.
            if (extendedCard.Recharge != null && !this.extendedCard.ContractHistory.Contains(extendedCard.Recharge))
            {
                this.extendedCard.ContractHistory.Insert(0, extendedCard.Recharge);
            }

            this.ReceiptsView = receiptsView;
        }

        public override int Count
        {
            get
            {
                // A null history yields no rows.
                if (this.extendedCard.ContractHistory == null)
                {
                    return 0;
                }

                return this.extendedCard.ContractHistory.Count;
            }
        }

        public override object this[int position] { get { return this.extendedCard.ContractHistory[position]; } }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // convertView is reused only when it is a LinearLayout; anything else is replaced by a
            // fresh inflation that takes its layout params from parent without being added to it.
            if (convertView == null || !(convertView is LinearLayout))
            {
                convertView = context.LayoutInflater.Inflate(Resource.Layout.travelCardDetailSection, parent, false);
            }

            convertView.FindViewById<TextView>(Resource.Id.travelCardDetailHolderName).Text = $"{extendedCard.Nome} {extendedCard.Cognome}";
            convertView.FindViewById<TextView>(Resource.Id.travelCardDetailSerialNoSaleDevice).Text = $"{extendedCard.SaleDevice} {extendedCard.SerialNo}\n{extendedCard.HolderProfileName}";
            convertView.FindViewById<ImageView>(Resource.Id.travelCardDetailInfoIcon).Visibility = ViewStates.Gone;

            // The position boxed into Tag is how the click handler finds the contract. Removing
            // the handler before adding it keeps a recycled button at exactly one subscription, so
            // one click raises one event.
            convertView.FindViewById<Button>(Resource.Id.travelCardDetailButtonAction).Tag = (Java.Lang.Object)position;
            convertView.FindViewById<Button>(Resource.Id.travelCardDetailButtonAction).Click -= Renew_TouchUpInside;
            convertView.FindViewById<Button>(Resource.Id.travelCardDetailButtonAction).Click += Renew_TouchUpInside;

            // Only the third detail group is used; the first two are hidden on every bind.
            convertView.FindViewById<LinearLayout>(Resource.Id.normalDetailCard).Visibility = ViewStates.Gone;
            convertView.FindViewById<LinearLayout>(Resource.Id.normalDetailCard2).Visibility = ViewStates.Gone;
            convertView.FindViewById<LinearLayout>(Resource.Id.normalDetailCard3).Visibility = ViewStates.Visible;

            convertView.FindViewById<TextView>(Resource.Id.travelCardDetailTicketPurchasedTime).Visibility = ViewStates.Visible;
            // The purchase date and validity dates use the current culture's short date pattern
            // "d".
            convertView.FindViewById<TextView>(Resource.Id.travelCardDetailTicketPurchasedTime).Text = String.Format(LocalizedString.TicketDataAcquisto, extendedCard.ContractHistory[position].IssuingDate.ToString("d", System.Globalization.DateTimeFormatInfo.CurrentInfo));
            convertView.FindViewById<TextView>(Resource.Id.travelCardDetailTicketName).Visibility = ViewStates.Visible;
            convertView.FindViewById<TextView>(Resource.Id.travelCardDetailTicketName).Text = extendedCard.ContractHistory[position].Description;
            convertView.FindViewById<TextView>(Resource.Id.travelCardDetailTicketTimeInfoProfile).Visibility = ViewStates.Visible;
            convertView.FindViewById<TextView>(Resource.Id.travelCardDetailTicketTimeInfoProfile).Text = String.Format(LocalizedString.TicketValiditaEstesa, extendedCard.ContractHistory[position].ValidityStartDate.ToString("d", System.Globalization.DateTimeFormatInfo.CurrentInfo), extendedCard.ContractHistory[position].ValidityEndDate.ToString("d", System.Globalization.DateTimeFormatInfo.CurrentInfo));
            convertView.FindViewById<TextView>(Resource.Id.travelCardDetailTicketPrice).Visibility = ViewStates.Visible;
            convertView.FindViewById<TextView>(Resource.Id.travelCardDetailTicketPrice).Text = String.Format(LocalizedString.TicketCosto, extendedCard.ContractHistory[position].Price.ToString("F"));

            if (ReceiptsView)
            {
                convertView.FindViewById<Button>(Resource.Id.travelCardDetailButtonAction).Text = LocalizedString.Scarica;
                convertView.FindViewById<Button>(Resource.Id.travelCardDetailButtonAction).BackgroundTintList = ContextCompat.GetColorStateList(context, Resource.Color.fabulous_blue);
                // In receipts mode the button appears only for entries that have a ReceiptUrl.
                convertView.FindViewById<Button>(Resource.Id.travelCardDetailButtonAction).Visibility = (string.IsNullOrEmpty(extendedCard.ContractHistory[position].ReceiptUrl)) ? ViewStates.Gone : ViewStates.Visible;
            }
            else
            {
                convertView.FindViewById<LinearLayout>(Resource.Id.travelCardDetailRenewInfoDescGroup).Visibility = ViewStates.Gone;
                // A non-empty RechargeStatus takes precedence over rechargeability. Status "0"
                // shows a red to-be-activated button, and any other status hides the button; for
                // example, status "1" hides it even on a rechargeable card.
                if (!string.IsNullOrEmpty(extendedCard.ContractHistory[position].RechargeStatus))
                {
                    convertView.FindViewById<Button>(Resource.Id.travelCardDetailButtonAction).Text = LocalizedString.DaAttivare;
                    convertView.FindViewById<Button>(Resource.Id.travelCardDetailButtonAction).BackgroundTintList = ContextCompat.GetColorStateList(context, Android.Resource.Color.HoloRedDark);
                    convertView.FindViewById<Button>(Resource.Id.travelCardDetailButtonAction).Visibility = extendedCard.ContractHistory[position].RechargeStatus == "0" ? ViewStates.Visible : ViewStates.Gone;
                }
                else if (extendedCard.IsCurrentlyRechargeable)
                {
                    convertView.FindViewById<Button>(Resource.Id.travelCardDetailButtonAction).Text = LocalizedString.Rinnova;
                    convertView.FindViewById<Button>(Resource.Id.travelCardDetailButtonAction).BackgroundTintList = ContextCompat.GetColorStateList(context, Resource.Color.fabulous_blue);
                    convertView.FindViewById<Button>(Resource.Id.travelCardDetailButtonAction).Visibility = ViewStates.Visible;
                }
                else
                {
                    convertView.FindViewById<Button>(Resource.Id.travelCardDetailButtonAction).Visibility = ViewStates.Gone;
                }
            }

            return convertView;
        }

        void Renew_TouchUpInside(object sender, EventArgs e)
        {
            if (extendedCard == null)
            {
                return;
            }

            // Reads back the position that GetView stored in the button's Tag.
            var cardPosition = (int)((Button)sender).Tag;
            var currentCard = this.extendedCard.ContractHistory[cardPosition];

            if (ReceiptsView)
            {
                var eventArgs = new RenewEventArgs();
                eventArgs.Card = this.extendedCard;
                eventArgs.ContractSelected = currentCard;
                this.ReceiptSelectionChanged(this, eventArgs);
            }
            else
            {
                // Status "0" matches the red button from GetView; pressing it only shows an alert
                // and raises no event.
                if (!string.IsNullOrEmpty(currentCard.RechargeStatus) && currentCard.RechargeStatus == "0")
                {
                    ViewUtility.DisplayAlert(context, LocalizedString.Attenzione, LocalizedString.DaAttivareMessage);
                    return;
                }

                var eventArgs = new RenewEventArgs();
                eventArgs.Card = this.extendedCard;
                // A renewal passes a new Contract with only TariffID copied from the history
                // entry.
                eventArgs.ContractSelected = new Contract() { TariffID = currentCard.TariffID };
                this.RenewSelectionChanged(this, eventArgs);
            }
        }
    }
}
