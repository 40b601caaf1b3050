/*
 * Shows one row per card by flattening the card lists of all ticket groups into FlatExtendedCards,
 * whose index is the row position. Each row's renew button stores that position in its Tag, so the
 * click handler can find the card again. The button is shown in one of three states, chosen from
 * the last contract's RechargeStatus and from IsCurrentlyRechargeable. A click raises
 * RenewSelectionChanged with the card and its LastContract, except when RechargeStatus is "0":
 * then an alert is shown and no event is raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using LORRADEX.BL.Entity;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using AndroidX.Core.Content;

namespace LorbeVo.Adapters
{
    public class TravelCardsItemsAdapter : BaseAdapter<object>
    {
        Android.App.Activity context;
        /// <summary>
        /// Sorted copy of the groups, used to look up the title of the group that owns a card.
        /// </summary>
        List<CustomTicket> customTicket;
        /// <summary>
        /// One entry per card in row order; Count, GetItem and the button Tag all index into this
        /// list.
        /// </summary>
        List<ExtendedCard> FlatExtendedCards;

        public event EventHandler RenewSelectionChanged;
        public event EventHandler QRSelectionChanged;

        public TravelCardsItemsAdapter(Android.App.Activity context, List<CustomTicket> customTicket)
        {
            this.context = context;
            // Groups are sorted by Type here, and the rows are flattened from this sorted copy,
            // so row order follows the Type order, not the caller's order.
            this.customTicket = customTicket.OrderBy(x => x.Type).ToList();
            FlatExtendedCards = new List<ExtendedCard>();
            if(customTicket != null)
            {
                // A group with a null Card list adds no rows; for example, groups with 2, null and
                // 3 cards give 5 rows.
                FlatExtendedCards = this.customTicket.SelectMany(s => s.Card ?? new List<ExtendedCard>()).ToList();
            }
        }

        public override int Count
        {
            // Counts cards, not groups.
            get { return FlatExtendedCards.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            // A recycled view that is not a LinearLayout is dropped and a fresh wallet_item is
            // inflated.
            if (convertView == null || !(convertView is Android.Widget.LinearLayout))
                convertView = context.LayoutInflater.Inflate(Resource.Layout.wallet_item, parent, false);
            var item = FlatExtendedCards[position];

            convertView.FindViewById<TextView>(Resource.Id.txt_list_title).Text = customTicket.Find(x => x.Card?.Contains(item) ?? false).Title;
            // This overwrites the line above: only row 0 shows a title, so only the first group's
            // title after sorting appears, and the title and its spacer are hidden on every other
            // row.
            convertView.FindViewById<TextView>(Resource.Id.txt_list_title).Text = position == 0 ? customTicket.Find(x => x.Card?.Contains(item) ?? false).Title : "";
            convertView.FindViewById<TextView>(Resource.Id.txt_list_title).Visibility = position == 0 ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            convertView.FindViewById<LinearLayout>(Resource.Id.view_list_title_space).Visibility = position == 0 ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;

            convertView.FindViewById<ImageView>(Resource.Id.insert_logo).SetImageResource(2131230935);
            convertView.FindViewById<TextView>(Resource.Id.wallet_username_textview).Text = item.Nome + " " + item.Cognome;
            // Two lines of text: SaleDevice and SerialNo joined by a space, then the holder
            // profile name.
            convertView.FindViewById<TextView>(Resource.Id.wallet_items_title).Text = item.SaleDevice + " " + item.SerialNo + "\n" + item.HolderProfileName;


            // Each branch sets the button's visibility explicitly because recycled views keep
            // their old state. A non-empty RechargeStatus gives the red DaAttivare label, visible
            // only when the status is "0". Otherwise a rechargeable card gets the orange Rinnova
            // label, and any other card hides the button.
            if (!string.IsNullOrEmpty(item.LastContract?.RechargeStatus))
            {
                convertView.FindViewById<Button>(Resource.Id.wallet_items_renewBtn)!.Text = LocalizedString.DaAttivare;
                convertView.FindViewById<Button>(Resource.Id.wallet_items_renewBtn)!.BackgroundTintList = ContextCompat.GetColorStateList(context, Android.Resource.Color.HoloRedDark);
                convertView.FindViewById<Button>(Resource.Id.wallet_items_renewBtn)!.Visibility = item.LastContract?.RechargeStatus == "0" ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            }
            else if (item.IsCurrentlyRechargeable)
            {
                convertView.FindViewById<Button>(Resource.Id.wallet_items_renewBtn)!.Text = LocalizedString.Rinnova;
                convertView.FindViewById<Button>(Resource.Id.wallet_items_renewBtn)!.BackgroundTintList = ContextCompat.GetColorStateList(context, Resource.Color.lorradex_orange);
                convertView.FindViewById<Button>(Resource.Id.wallet_items_renewBtn)!.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                convertView.FindViewById<Button>(Resource.Id.wallet_items_renewBtn)!.Visibility = Android.Views.ViewStates.Gone;
            }

            // The Tag ties the button to its row. Removing the handler before adding it keeps one
            // subscription when a view is reused, so one click raises one event.
            convertView.FindViewById<Button>(Resource.Id.wallet_items_renewBtn).Tag = position;
            convertView.FindViewById<Button>(Resource.Id.wallet_items_renewBtn).Click -= Renew_TouchUpInside;
            convertView.FindViewById<Button>(Resource.Id.wallet_items_renewBtn).Click += Renew_TouchUpInside;

            convertView.FindViewById<Button>(Resource.Id.wallet_items_renewBtn)!.SetTextColor(ContextCompat.GetColorStateList(context, Resource.Color.lorradex_default_button_text_color));

            // The QR label is always hidden, while the QR and bottom sections are always shown.
            convertView.FindViewById<TextView>(Resource.Id.wallet_items_qr_label)!.Visibility = Android.Views.ViewStates.Gone;
            convertView.FindViewById<LinearLayout>(Resource.Id.wallet_items_qr).Visibility = Android.Views.ViewStates.Visible;
            convertView.FindViewById<LinearLayout>(Resource.Id.wallet_items_bottom).Visibility = Android.Views.ViewStates.Visible;


            // Dates use the current culture's short date pattern "d". Price uses "F", fixed-point
            // with the culture's default decimals; in en-US, 1.5 becomes "1.50".
            if (item.ShowContractInfo)
            {
                convertView.FindViewById<LinearLayout>(Resource.Id.wallet_items_contract_linearlayout).Visibility = Android.Views.ViewStates.Visible;
                convertView.FindViewById<TextView>(Resource.Id.wallet_items_contract_name).Visibility = Android.Views.ViewStates.Visible;
                convertView.FindViewById<TextView>(Resource.Id.wallet_items_contract_name).Text = item.LastContract.Description;
                convertView.FindViewById<TextView>(Resource.Id.wallet_items_contract_validity).Visibility = Android.Views.ViewStates.Visible;
                convertView.FindViewById<TextView>(Resource.Id.wallet_items_contract_validity).Text =
                    string.Format(LocalizedString.TicketValiditaEstesa,
                        item.LastContract.ValidityStartDate.ToString("d"),
                        item.LastContract.ValidityEndDate.ToString("d"));
                convertView.FindViewById<TextView>(Resource.Id.wallet_items_contract_fare).Visibility = Android.Views.ViewStates.Visible;
                convertView.FindViewById<TextView>(Resource.Id.wallet_items_contract_fare).Text = string.Format(LocalizedString.TicketCosto, item.LastContract.Price.ToString("F"));
            }
            else
            {
                // All four contract views are hidden so a reused row shows no contract from an
                // earlier card.
                convertView.FindViewById<TextView>(Resource.Id.wallet_items_contract_name).Visibility = Android.Views.ViewStates.Gone;
                convertView.FindViewById<TextView>(Resource.Id.wallet_items_contract_validity).Visibility = Android.Views.ViewStates.Gone;
                convertView.FindViewById<TextView>(Resource.Id.wallet_items_contract_fare).Visibility = Android.Views.ViewStates.Gone;
                convertView.FindViewById<LinearLayout>(Resource.Id.wallet_items_contract_linearlayout).Visibility = Android.Views.ViewStates.Gone;
            }

            return convertView;
        }

        /// <summary>
        /// Does nothing when nobody is subscribed. ElementAtOrDefault returns null for a stale or
        /// out-of-range Tag, and that case is skipped. A status of "0" shows the DaAttivare alert
        /// instead of raising the event, and any other card is passed on with LastContract, which
        /// may be null.
        /// </summary>
        private void Renew_TouchUpInside(object sender, System.EventArgs e)
        {
            if (RenewSelectionChanged != null)
            {
                int pos = (int)((Button)sender).Tag;
                var item = FlatExtendedCards.ElementAtOrDefault(pos);
                if (item != null)
                {
                    if (!string.IsNullOrEmpty(item.LastContract?.RechargeStatus)){
                        if (item.LastContract?.RechargeStatus == "0"){
                            ViewUtility.DisplayAlert(context, LocalizedString.Attenzione, LocalizedString.DaAttivareMessage);
                            return;
                        }
                    }
                    RenewSelectionChanged(this, new RenewEventArgs() { Card = item, ContractSelected = item.LastContract });
                }
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Wraps the card for the Java side and returns null for positions outside the list.
            var item = FlatExtendedCards.ElementAtOrDefault(position);
            if (item != null)
            {
                return new JavaObjectHandler(item);
            }
            return null;
        }

        /// <summary>
        /// The typed indexer is not supported; callers get rows through GetItem.
        /// </summary>
        public override object this[int position] => throw new NotSupportedException();
    }

    /// <summary>
    /// Carries the clicked card and its LastContract to RenewSelectionChanged handlers.
    /// </summary>
    public class RenewEventArgs : EventArgs
    {
        public ExtendedCard Card { get; set; }
        public Contract ContractSelected { get; set; }
        public RenewEventArgs() { }
    }
}
