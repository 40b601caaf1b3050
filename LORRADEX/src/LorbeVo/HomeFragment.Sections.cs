/*
 * Binds the fixed part of the home screen and rebuilds its favourite-addresses list.
 * BindHomeSection looks up the alert bar and its two texts inside homeSection, hides the bar and
 * wires its tap, then binds each quick tile through BindTile, which sets the tile's label and
 * hands a tap to MainActivity.SetFragmentToShow. CallGetFavAddresses reads the addresses marked
 * for home and replaces the rows of layoutFavAddressesRoot with one item per address. homeSection,
 * the alert fields and mCallback belong to the rest of the partial class, and homeSection must
 * already hold the inflated section before BindHomeSection runs.
 */
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.CoreShared;
using Xamarin.Essentials;

namespace LorbeVo
{
    public partial class HomeFragment
    {
        /// <summary>
        /// Binds the fixed home section: the alert bar, hidden until CallGetAlert finds a message,
        /// and the quick tiles, each opening its section through MainActivity.
        /// </summary>
        protected void BindHomeSection()
        {
            layoutAlert = homeSection.FindViewById(Resource.Id.layout_alert);
            textViewAlertDetails = homeSection.FindViewById<TextView>(Resource.Id.textViewAlertDetails);
            textViewAlertTime = homeSection.FindViewById<TextView>(Resource.Id.textViewAlertTime);
            layoutAlert.Visibility = ViewStates.Gone;
            layoutAlert.Click += delegate
            {
                // A tap does nothing while alertDetails is null or empty, so tapping a bar with no
                // message opens no blank page.
                if (string.IsNullOrEmpty(alertDetails))
                {
                    return;
                }

                // The details are sent as HTML_Data, so WebViewActivity receives markup rather
                // than an address, with alertTitle as its title.
                Intent intent = new Intent(Activity, typeof(WebViewActivity));
                intent.PutExtra("TITLE_Data", alertTitle);
                intent.PutExtra("HTML_Data", alertDetails);
                StartActivity(intent);
            };

            // Every tile is bound the same way, and the out parameter stores its label view in the
            // matching field. For example, layout_around gets the IntornoAme label in
            // textViewAround and opens FragmentID.AroundMe.
            layoutAround = BindTile(Resource.Id.layout_around, Resource.Id.textViewAround, LocalizedString.IntornoAme, FragmentID.AroundMe, out textViewAround);
            layoutRout = BindTile(Resource.Id.layout_rout, Resource.Id.textViewRout, LocalizedString.Percorso, FragmentID.Path, out textViewRout);
            layoutSearchAddress = BindTile(Resource.Id.layout_search_address, Resource.Id.textViewSearchAddress, LocalizedString.Indirizzo, FragmentID.FindPlace, out textViewSearchAddress);
            layoutSearchLines = BindTile(Resource.Id.layout_search_lines, Resource.Id.textViewSearchLines, LocalizedString.CercaLinee, FragmentID.FindLines, out textViewSearchLines);
            layoutStops = BindTile(Resource.Id.layout_stops, Resource.Id.textViewStops, LocalizedString.CercaFermate, FragmentID.FindStop, out textViewStops);
            // No field keeps the ticket tile's label, so its view is discarded with out _.
            layoutBuy = BindTile(Resource.Id.layout_buy, Resource.Id.textViewBuy, LocalizedString.AcquistaBiglietto, FragmentID.Tickets, out _);
        }

        private LinearLayout BindTile(int layoutId, int labelId, string label, FragmentID section, out TextView textView)
        {
            // Both ids are looked up inside homeSection only. An id missing from that layout
            // returns null, and the next line then throws.
            LinearLayout layout = homeSection.FindViewById<LinearLayout>(layoutId);
            textView = homeSection.FindViewById<TextView>(labelId);
            textView.Text = label;
            // Each delegate captures its own section value. RequireActivity throws if the fragment
            // is no longer attached when the tile is tapped.
            layout.Click += delegate
            {
                ((MainActivity)RequireActivity()).SetFragmentToShow(section);
            };
            return layout;
        }

        /// <summary>
        /// Runs on the main thread because it rebuilds views. Shows the favourite addresses marked
        /// for home; a tap plans a journey to the address. The section is hidden when none are
        /// marked.
        /// </summary>
        protected void CallGetFavAddresses()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // The list is read again on every call. A null result from the controller is
                // handled the same way as an empty one below.
                myListFavAddresses = DataFavouriteAddressesController.GetFavouriteAddressesInHome()?.ToList();
                // Old rows are removed before the emptiness check, so an empty result also clears
                // rows left over from an earlier call.
                layoutFavAddressesRoot.RemoveAllViews();

                if (myListFavAddresses == null || myListFavAddresses.Count == 0)
                {
                    favAddressesSection.Visibility = ViewStates.Gone;
                    return;
                }

                favAddressesSection.Visibility = ViewStates.Visible;

                foreach (FavouriteAddresses address in myListFavAddresses)
                {
                    View view = LayoutInflater.Inflate(Resource.Layout.item_favaddress, null, false);
                    view.FindViewById<TextView>(Resource.Id.textName).Text = address.DescrUtente;
                    // The foreach variable is a fresh copy on each pass, so every row plans the
                    // journey to its own address's name, Lat and Lon.
                    view.Click += (sender, e) => mCallback.ShowPathFragment(new RequestPercorso(false, address.DescrUtente, address.Lat, address.Lon));
                    layoutFavAddressesRoot.AddView(view);
                }
            });
        }
    }
}
