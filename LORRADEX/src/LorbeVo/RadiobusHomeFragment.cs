/*
 * Lists the signed-in user's radiobus reservations and starts new bookings. OnResume calls
 * UpdateData each time. UpdateData signs in, fetches the reservations, then on the UI thread sorts
 * them, rebuilds the adapter and shows the empty text when there are none. A tapped row is sent as
 * JSON to the reservation detail screen. The help menu item opens the radiobus info page in the
 * app's language.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using LorbeVo.Adapters;
using Newtonsoft.Json;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace LorbeVo
{
    /// <summary>
    /// Radiobus section for a signed-in user: the user's reservations, newest first, and a new
    /// booking. The list is fetched again on every resume, so a booking made or cancelled shows on return.
    /// </summary>
    public class RadiobusHomeFragment : Fragment
    {
        protected ListView listView;
        protected TextView textNoPrenotazioni;
        /// <summary>
        /// Replaced on every refresh. The adapter shows this same list, so a row position indexes
        /// it.
        /// </summary>
        protected List<ReservationResultData> prenotazioni = new List<ReservationResultData>();

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without this flag, OnCreateOptionsMenu is never called and the help item does not
            // appear.
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.radiobus_home, null);

            var buttonPrenota = view.FindViewById<Button>(Resource.Id.radiobusNuovaPrenotazione);
            buttonPrenota.Text = LocalizedString.RadiobusPrenotaButton;
            // On return from the booking screen, OnResume reloads the list.
            buttonPrenota.Click += (sender, e) => StartActivity(new Intent(Activity, typeof(PercorsoRadiobusActivity)));

            textNoPrenotazioni = view.FindViewById<TextView>(Resource.Id.radiobusNoPrenotazioni);
            textNoPrenotazioni.Text = LocalizedString.RadiobusNoPrenotazioni;
            // Kept hidden until UpdateData knows whether any reservation exists.
            textNoPrenotazioni.Visibility = ViewStates.Gone;

            listView = view.FindViewById<ListView>(Resource.Id.radiobusPrenotazioni);
            listView.ItemClick += ListView_ItemClick;
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            FirebaseAnalyticsManager.TrackView(Activity, "radiobus_prenotazioni");
            UpdateData();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.action_menu, menu);
            menu.FindItem(Resource.Id.action_help).SetTitle(LocalizedString.InfoRadiobus);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The info at the top on the right that RadiobusNoPrenotazioni points to.
            if (item.ItemId == Resource.Id.action_help)
            {
                var intent = new Intent(Activity, typeof(WebViewActivity));
                intent.PutExtra("TITLE_Data", LocalizedString.InfoRadiobus);
                // The Italian page is used only when the app language is "it"; every other
                // language gets the English page.
                intent.PutExtra("URL_Data", AppPreferences.LanguageApp == "it" ? SharedUtility.Instance().RadiobusHelpIT : SharedUtility.Instance().RadiobusHelpEN);
                StartActivity(intent);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Opens a radiobus session (authuser) and reads the reservations with it. No reservation
        /// (404) is an empty list; a 401 signs the user out and shows the signed-out section.
        /// </summary>
        async void UpdateData()
        {
            // SetFragmentToShow below belongs to MainActivity, which hosts this fragment.
            var activity = (MainActivity)Activity;
            // Stays null on any failure, which the UI step below turns into an empty list.
            List<ReservationResultData> list = null;
            try
            {
                var controller = new WsRDQController();
                await controller.AuthUserAsync();
                list = (await controller.GetReservationsAsync())?.Data;
            }
            catch (UnauthorizedAccessException)
            {
                AppPreferences.Logout(true, activity);
                // Logout keeps the user while a ticket is in use; then the list just stays empty.
                if (!AppPreferences.IsUserLogged)
                {
                    // Replaces this section with the signed-out one.
                    activity.RunOnUiThread(() => activity.SetFragmentToShow(FragmentID.Radiobus));
                    return;
                }
            }
            catch (Exception ex)
            {
                FirebaseAnalyticsManager.TrackError(activity, "RadiobusHomeFragment - UpdateData" + ex.Message);
                // After the alert, execution continues, so the list is shown empty.
                ViewUtility.DisplayAlert(activity, LocalizedString.Attenzione, string.IsNullOrEmpty(ex.Message) ? LocalizedString.RadiobusNonDisponibile : ex.Message);
            }

            activity.RunOnUiThread(() =>
            {
                // Newest pickup first: a pickup tomorrow is listed above one from last week.
                prenotazioni = (list ?? new List<ReservationResultData>()).OrderByDescending(x => x.PickupTime).ToList();
                listView.Adapter = new RadiobusHomeAdapter(activity, prenotazioni);
                textNoPrenotazioni.Visibility = prenotazioni.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
            });
        }

        private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var intent = new Intent(Activity, typeof(DettaglioPrenotazioneActivity));
            // The reservation goes as JSON under the DETAILS_RESERVETION key.
            intent.PutExtra("DETAILS_RESERVETION", JsonConvert.SerializeObject(prenotazioni[e.Position]));
            StartActivity(intent);
        }
    }
}
