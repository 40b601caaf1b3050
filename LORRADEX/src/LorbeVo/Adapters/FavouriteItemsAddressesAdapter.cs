/*
 * Lists favourite addresses as rows with a name and a trailing icon. The constructor decides what
 * the icon does: it is either a refresh image, or a button that opens a popup menu to edit, delete
 * or toggle the address's home visibility. Edit is handed to the fragment. Delete and the home
 * toggle go through the data controller, and delete then raises OnRemoveFavourite so the owner can
 * react. GetItem wraps entries for the Java side and returns null past the end of the list.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Views;
using Android.Widget;

using LORRADEX.BL.Entity;
using LORRADEX.CoreShared;

using LORRADEX.CoreShared.Utils;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LorbeVo.Fragments;

namespace LorbeVo.Adapters
{
    public class FavouriteItemsAddressesAdapter : BaseAdapter<FavouriteAddresses>
    {
        private Activity m_context;
        private List<FavouriteAddresses> m_items;

        /// <summary>
        /// Receives the edit menu action. It stays null when the adapter is built with the
        /// two-argument constructor or the showArrow constructor.
        /// </summary>
        private FavouritesFragment m_fragment;

        /// <summary>
        /// Only the showArrow constructor sets this. The others leave it false, which gives the
        /// popup-menu button instead of the refresh icon.
        /// </summary>
        private Boolean m_showArrow;

        /// <summary>
        /// Raised after a favourite is deleted from the menu, passing the sender and arguments of
        /// the original icon click.
        /// </summary>
        public event EventHandler OnRemoveFavourite;

        public FavouriteItemsAddressesAdapter(Activity context, List<FavouriteAddresses> items)
        {
            m_context = context;
            m_items = items;
            m_fragment = null;
        }

        public FavouriteItemsAddressesAdapter(Activity context, FavouritesFragment fragment, List<FavouriteAddresses> items)
        {
            m_context = context;
            m_items = items;
            m_fragment = fragment;
        }

        public FavouriteItemsAddressesAdapter(Activity context, List<FavouriteAddresses> items, Boolean showArrow)
        {
            m_context = context;
            m_items = items;
            m_showArrow = showArrow;
        }

        public override FavouriteAddresses this[int index]
        {
            get
            {
                return m_items[index];
            }
        }

        public override int Count
        {
            get { return m_items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public List<FavouriteAddresses> GetListFavourites()
        {
            // Hands out the live backing list, not a copy, so changes to it show up in the
            // adapter.
            return m_items;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];
            // A fresh row is inflated against parent without attaching it, so the row layout's own
            // layout parameters apply.
            View view = m_context.LayoutInflater.Inflate(Resource.Layout.item_favaddress, parent, false);

            TextView nameAddressTextView = view.FindViewById<TextView>(Resource.Id.textName);
            ImageView nameIconView = view.FindViewById<ImageView>(Resource.Id.imageIcon);
            nameAddressTextView.Text = item.DescrUtente;

            var imageArrow = view.FindViewById<ImageView>(Resource.Id.imageArrow);

            if (m_showArrow)
            {
                imageArrow.SetImageResource(Resource.Drawable.refresh_square_primary);

                // Sized to Utility.DpToPixelsInt(30) for the refresh icon.
                imageArrow.LayoutParameters.Width = Utility.DpToPixelsInt(30);
            }
            else
            {
                imageArrow.Click += (object sender, EventArgs e) =>
                {
                    PopupMenu menu = new PopupMenu(m_context, imageArrow);
                    menu.Menu.Add(0, 100, 0, LocalizedString.Modifica);
                    menu.Menu.Add(0, 200, 0, LocalizedString.Elimina);

                    // The record is fetched when the menu opens. The home toggle therefore flips
                    // the stored state as it was at that moment.
                    var itemToUpdate = DataFavouriteAddressesController.GetByIDAddresses(Convert.ToInt32(item.Id));

                    // Both labels share id 300, so the click handler only needs to flip Home. The
                    // label shown matches the address's current home state.
                    if (FavouriteManager.IsFavouriteAddressesInHome(item.Id))
                    {
                        menu.Menu.Add(0, 300, 0, LocalizedString.NascondiInHome);
                    }
                    else
                    {
                        menu.Menu.Add(0, 300, 0, LocalizedString.MostraInHome);
                    }

                    menu.MenuItemClick += (s1, arg1) =>
                    {
                        // The menu ids map as follows: 100 edits, 200 deletes, 300 toggles home
                        // visibility.
                        switch (arg1.Item.ItemId)
                        {
                            case 100:
                                m_fragment.OnFavouritesEditItemClick(item);
                                break;
                            case 200:
                                DataFavouriteAddressesController.DeleteFavouriteAddresses(item.Id);
                                OnRemoveFavourite(sender, e);
                                break;
                            case 300:
                                // For example, a record with Home true when the menu opened is
                                // saved with Home false.
                                itemToUpdate.Home = !itemToUpdate.Home;
                                DataFavouriteAddressesController.UpdateFavouriteAddresses(itemToUpdate);
                                break;
                        }
                    };

                    menu.Show();
                };
            }
            return view;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // A position at or past Count gives null instead of throwing. A negative position
            // still throws from the list indexer.
            if (position < m_items.Count)
            {
                return new JavaObjectHandler(m_items[position]);
            }
            else
            {
                return null;
            }
        }
    }
}
