/*
 * Lets the user buy tickets by SMS. When the view is created it lists the SMSTicket entries for
 * the app language as tappable rows, each holding its message text in Tag. A tap opens the SMS app
 * addressed to the configured ticketing number with that text. The help menu item opens a
 * WebViewActivity on a help URL chosen by language.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using AndroidX.Fragment.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;

namespace LorbeVo.MobileTicketing
{
    public class WalletSms : Fragment
    {
        public static WalletSms NewInstance()
        {
            return new WalletSms();
        }

        /// <summary>
        /// Read once in OnCreate from shared settings and used as the recipient for every SMS.
        /// </summary>
        string PhoneNumber;
        List<SMSTicket> biglietti;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            HasOptionsMenu = true;
            PhoneNumber = SharedUtility.Instance().TicketingSMSPhoneNumber;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Without a container, for example when the fragment is added without being placed in
            // a layout, no view is created.
            if (container == null)
            {
                return null;
            }

            var view = inflater.Inflate(Resource.Layout.SMSActivate, null);
            view.FindViewById<TextView>(Resource.Id.smsTitle).Text = LocalizedString.TitoloTestoLoginSMS;
            view.FindViewById<TextView>(Resource.Id.smsItem).Text = SharedUtility.Instance().TicketingText.SMSDetail.ToStringLocalized();
            // Any app language other than "it" gets the English ticket list.
            biglietti = AppPreferences.LanguageApp == "it" ? SharedUtility.Instance().SMSTicketIT : SharedUtility.Instance().SMSTicketEN;
            var smsContainersContainer = view.FindViewById<LinearLayout>(Resource.Id.smsContainersContainer);

            for (int i = 0; i < biglietti.Count; i++)
            {
                var bottoneBiglietto = inflater.Inflate(Resource.Layout.FormatDetail, null);
                bottoneBiglietto.FindViewById<TextView>(Resource.Id.itemTitle).Text = biglietti[i].descr;
                bottoneBiglietto.FindViewById<TextView>(Resource.Id.buttonText).Text = biglietti[i].price;
                // Tag carries the SMS body that SendSMS reads back from the tapped row.
                bottoneBiglietto.Tag = biglietti[i].message;
                smsContainersContainer.AddView(bottoneBiglietto);
                // The lambda captures this iteration's row, declared inside the loop, so each row
                // sends its own message.
                bottoneBiglietto.Click += (_, __) => { SendSMS(bottoneBiglietto); };
            }

            return view;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.action_menu, menu);
            menu.FindItem(Resource.Id.action_help).SetTitle(LocalizedString.Istruzioni);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_help)
            {
                var intent = new Intent(Activity, typeof(WebViewActivity));
                intent.PutExtra("TITLE_Data", LocalizedString.Istruzioni);
                // The help URL follows the same "it" or English rule as the ticket list.
                intent.PutExtra("URL_Data", AppPreferences.LanguageApp == "it" ? SharedUtility.Instance().TicketingWalletHelpIT : SharedUtility.Instance().TicketingWalletHelpEN);
                StartActivity(intent);
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Builds a SENDTO intent with an smsto: URI and an sms_body extra. It tracks and starts
        /// the intent only when some installed activity can handle it; otherwise the tap does
        /// nothing.
        /// </summary>
        public void SendSMS(View v)
        {
            Intent sendIntent = new Intent(Intent.ActionSendto);
            sendIntent.SetType("text/plain");
            sendIntent.PutExtra("sms_body", v.Tag.ToString());
            sendIntent.SetData(Android.Net.Uri.Parse("smsto:" + PhoneNumber));
            if (sendIntent.ResolveActivity(Activity.PackageManager) != null)
            {
                FirebaseAnalyticsManager.TrackEvent(Activity, "wallet", "sms");
                StartActivity(sendIntent);
            }
        }

        /// <summary>
        /// Opens WebViewActivity with descr used as the URL and the wallet registration flag set.
        /// </summary>
        public void ShowWebActivity( string title, string descr )
        {
            var intent = new Intent(Activity, typeof(WebViewActivity));
            intent.PutExtra("TITLE_Data", title);
            intent.PutExtra("URL_Data", descr);
            intent.PutExtra("INAPP_WALLET_REGISTRATION", true);
            StartActivity(intent);
        }      
    }
}
