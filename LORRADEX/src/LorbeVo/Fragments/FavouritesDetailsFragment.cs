/*
 * Shows and edits the user's description of one saved address inside a DetailsActivity.
 * NewInstance stores the item as JSON in the fragment arguments, and OnCreate reads it back.
 * OnViewCreated then fills the labels and the edit box. When the options menu is built, the
 * fragment keeps its edit item and opens in edit mode. That menu item then toggles a ViewSwitcher
 * between read and edit modes, and the save button writes the new description through
 * DataFavouriteAddressesController. On success it closes the activity.
 */
using Android.Content;
using Android.OS;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using AndroidX.Fragment.App;
using AndroidX.CardView.Widget;
using Android.Util;
using Xamarin.Essentials;
using System;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using Newtonsoft.Json;
using Android.Webkit;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using AndroidX.AppCompat.App;

namespace LorbeVo.Fragments
{
    public class FavouritesDetailsFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Bundle key shared by NewInstance and OnCreate; both must use the same key for the item
        /// to round-trip.
        /// </summary>
        private const string PREFERITO = "preferito";
        /// <summary>
        /// Set in OnCreate by casting the host activity, so hosting this fragment in any other
        /// activity type fails the cast; used to finish the activity after a save.
        /// </summary>
        private DetailsActivity m_context;
        private FavouriteAddresses m_item;

        private TextView textSave;
        private LinearLayout textSaveLinearLayout;
        private TextView textItemDescr;
        private ViewSwitcher m_switcher;
        private EditText m_editItemDescr;
        private TextView textHeaderDescr;
        private TextView textHeaderAddress;

        /// <summary>
        /// The edit/cancel menu item, assigned in OnCreateOptionsMenu; SwitchToView and
        /// OnOptionsItemSelected set its title, so both need the menu to be built first.
        /// </summary>
        private IMenuItem _item;

        /// <summary>
        /// Serializes the item to JSON rather than storing the object, so the bundle carries only a
        /// string that OnCreate deserializes.
        /// </summary>
        public static FavouritesDetailsFragment NewInstance(Preferiti item)
        {
            Log.Info("FavouritesDetailsFragment", "NewInstance");

            FavouritesDetailsFragment f = new FavouritesDetailsFragment();
            Bundle bdl = new Bundle();
            bdl.PutString(PREFERITO, JsonConvert.SerializeObject(item));
            f.Arguments = bdl;

            return f;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.m_context = (DetailsActivity)Activity;

            if (this.Arguments != null && this.Arguments.ContainsKey(PREFERITO))
            {
                string item = this.Arguments.GetString(PREFERITO);
                // An empty or null string leaves m_item null instead of calling the deserializer.
                m_item = !string.IsNullOrEmpty(item) ? JsonConvert.DeserializeObject<FavouriteAddresses>(item) : null ;
      
            }

            // Needed for OnCreateOptionsMenu to run, which is also where the fragment first enters
            // edit mode.
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // With no parent container nothing is inflated and OnViewCreated is not reached.
            if (container == null)
                return null;

            View view = inflater.Inflate(Resource.Layout.favourites_details_fragment, null);

            return view;

        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            this.textHeaderDescr = view.FindViewById<TextView>(Resource.Id.textPreferitiDetailHeaderDescr);
            this.textHeaderDescr.Text = LocalizedString.Descrizione;

            this.textItemDescr = view.FindViewById<TextView>(Resource.Id.textPreferitiDetailDescrPersonalizzata);
            // The read-only text and the edit box start with the same user description, so
            // switching modes shows consistent text.
            this.textItemDescr.Text = this.m_item.DescrUtente;

            this.m_editItemDescr = view.FindViewById<EditText>(Resource.Id.textPreferitiDetailDescrPersonalizzataEdit);
            this.m_editItemDescr.Text = this.m_item.DescrUtente;

            view.FindViewById<TextView>(Resource.Id.textPreferitiDetailDescr).Text = this.m_item.Descr;

            this.textHeaderAddress = view.FindViewById<TextView>(Resource.Id.textPreferitiDetailHeaderAddress);
            this.textHeaderAddress.Text = LocalizedString.Indirizzo;

            this.m_switcher = view.FindViewById<ViewSwitcher>(Resource.Id.viewswitcher);

            this.textSave = view.FindViewById<TextView>(Resource.Id.textPreferitiSave);
            this.textSaveLinearLayout = view.FindViewById<LinearLayout>(Resource.Id.linearPreferitiSave);
            // Hidden at first; SwitchToView shows it only in edit mode.
            this.textSaveLinearLayout.Visibility = ViewStates.Invisible;
            this.textSave.Text = LocalizedString.Salva;

            this.textSave.Click += textSave_Click;
        }

        /// <summary>
        /// The enum value is used directly as the switcher child index: TextView (0) is the first
        /// child, EditView (1) the second, so the layout order must match.
        /// </summary>
        public void SwitchToView(ChildViewType view)
        {
            this.m_switcher.DisplayedChild = (int)view;
            if (view == ChildViewType.TextView)
            {
                this.textSaveLinearLayout.Visibility = ViewStates.Invisible;
                this._item.SetTitle(LocalizedString.Modifica.ToUpper());
            }
            else
            {
                this.textSaveLinearLayout.Visibility = ViewStates.Visible;
                this._item.SetTitle(LocalizedString.Annulla.ToUpper());
                this.m_editItemDescr.RequestFocus();
                // Places the cursor after the last character, e.g. at index 4 for "Casa".
                this.m_editItemDescr.SetSelection(this.m_editItemDescr.Text.Length);
            }
        }

        /// <summary>
        /// The check trims, but the stored value does not: "  Casa " is saved with its spaces,
        /// while "   " shows the DescrizioneMin toast and changes nothing.
        /// </summary>
        void textSave_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.m_editItemDescr.Text.Trim()))
            {
                this.m_item.DescrUtente = this.m_editItemDescr.Text;
                this.textItemDescr.Text = this.m_item.DescrUtente;

                // A return of 0 is taken to mean nothing was updated; the fragment stays open,
                // though the on-screen text already shows the new value.
                int ret = DataFavouriteAddressesController.UpdateFavouriteAddresses(this.m_item);
                if (ret == 0)
                {
                    ViewUtility.ShowToast(LocalizedString.PrefertitiNotUpdate, ToastLength.Short);
                    return;
                }

                this.m_context.Finish();
            }
            else
            {
                ViewUtility.ShowToast(LocalizedString.DescrizioneMin, ToastLength.Short);
            }

        }


        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
        }

        public override void OnStart()
        {
            base.OnStart();

            // Logs a screen view under "preferiti_dettaglio" each time the fragment starts.
            FirebaseAnalyticsManager.TrackView(Activity, "preferiti_dettaglio");
        }

        public enum ChildViewType
        {
            TextView,
            EditView
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.favourites_details_options_menu, menu);

            _item = menu.FindItem(Resource.Id.menu_modifica);
            // Runs after _item is found, because SwitchToView sets that item's title.
            SwitchToView(ChildViewType.EditView);

            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_modifica:
                    FavouritesDetailsFragment fragment = this;
                    if (fragment != null && fragment.IsVisible)
                    {

                        // Compares the item's string form with the upper-cased Modifica label, the
                        // title SwitchToView sets in read mode. A match means the fragment is in
                        // read mode, so it switches to edit; otherwise it goes back to read.
                        if (_item.ToString() == LocalizedString.Modifica.ToUpper())
                        {
                            _item.SetTitle(LocalizedString.Annulla.ToUpper());
                            fragment.SwitchToView(ChildViewType.EditView);
                        }
                        else
                        {
                            _item.SetTitle(LocalizedString.Modifica.ToUpper());
                            fragment.SwitchToView(ChildViewType.TextView);
                        }
                    }
                    // Returns true whether or not the fragment is visible, so the base handler
                    // never sees this item.
                    return true;

            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
