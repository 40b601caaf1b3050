/*
 * Lists saved routes as rows that show the start and end descriptions and an optional line giving
 * the transport mean and option. Each row can be deleted through a popup menu. GetView builds each
 * row from the list passed to the constructor. The popup's delete calls
 * DataRecentiPercorsoController and then raises OnRemoveFavourite, which
 * FavouritesSectionedListAdapter forwards to its own subscribers. GetItem returns rows wrapped in
 * JavaObjectHandler.
 */
namespace LorbeVo.Adapters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Android.App;
    using Android.Views;
    using Android.Widget;
    using LORRADEX.Core.BusinessLayer.Controller.Data;
    using LORRADEX.CoreShared;
    using LORRADEX.CoreShared.Utils;

    public class FavouritesItemsPercorsoAdapter : BaseAdapter<LORRADEX.BL.Entity.RecentiPercorso>
    {
        private Activity m_context;
        private List<LORRADEX.BL.Entity.RecentiPercorso> m_items;

        /// <summary>
        /// Raised after a route has been deleted from storage. m_items is not changed, so the
        /// subscriber has to reload or refresh the list before the row goes away.
        /// </summary>
        public event EventHandler OnRemoveFavourite;

        public FavouritesItemsPercorsoAdapter(Activity context, List<LORRADEX.BL.Entity.RecentiPercorso> items)
        {
            m_context = context;
            m_items = items;
        }

        public override LORRADEX.BL.Entity.RecentiPercorso this[int index] => m_items[index];

        public override int Count => m_items.Count;

        public override long GetItemId(int position) => position;

        /// <summary>
        /// Returns the live list, not a copy, so the adapter sees changes made through it on its
        /// next refresh.
        /// </summary>
        public List<LORRADEX.BL.Entity.RecentiPercorso> GetListRecentiPercorso()
        {
            return m_items;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            LORRADEX.BL.Entity.RecentiPercorso recentiPercorso = this[position];

            // A fresh row is inflated on every call and convertView is never reused, so each row
            // gets its own click handler bound to its own route.
            View view = m_context.LayoutInflater.Inflate(Resource.Layout.rllinefavouriteitem, parent, false);

            TextView textSourceTitle = view.FindViewById<TextView>(Resource.Id.textSourcetTitle);
            textSourceTitle.Text = LORRADEX.CoreShared.LocalizedString.Da;

            TextView textDestinationTitle = view.FindViewById<TextView>(Resource.Id.textDestinationTitle);
            textDestinationTitle.Text = LORRADEX.CoreShared.LocalizedString.A;

            TextView textSource = view.FindViewById<TextView>(Resource.Id.textSource);
            textSource.Text = recentiPercorso.descStart;

            TextView textDestination = view.FindViewById<TextView>(Resource.Id.textDestination);
            textDestination.Text = recentiPercorso.descEnd;

            TextView textOption = view.FindViewById<TextView>(Resource.Id.textOption);
            // The option line is built only when both codes are present, in the form "CON
            // transport E option" with both names lower-cased. The stored codes are strings; each
            // is converted to int and matched against the Value of each table entry, and the
            // matching Key is the name shown.
            if (!string.IsNullOrEmpty(recentiPercorso.option) && !string.IsNullOrEmpty(recentiPercorso.transportMean))
            {
                try
                {
                    // "it" selects the Italian tables; any other language, including an unset one,
                    // uses the English ones.
                    if (AppPreferences.LanguageApp == "it")
                    {
                        textOption.Text = string.Format("{0} {1} {2} {3}",
                            LocalizedString.CON,
                            SharedUtility.Instance().RouteTransportMeanIT.Where(x => x.Value == Convert.ToInt32(recentiPercorso.transportMean)).SingleOrDefault().Key.ToString().ToLower(),
                            LocalizedString.E,
                            SharedUtility.Instance().RouteAllOptionIT.Where(x => x.Value == Convert.ToInt32(recentiPercorso.option)).SingleOrDefault().Key.ToString().ToLower());
                    }
                    else
                    {
                        textOption.Text = string.Format("{0} {1} {2} {3}",
                            LocalizedString.CON,
                            SharedUtility.Instance().RouteTransportMeanEN.Where(x => x.Value == Convert.ToInt32(recentiPercorso.transportMean)).SingleOrDefault().Key.ToString().ToLower(),
                            LocalizedString.E,
                            SharedUtility.Instance().RouteAllOptionEN.Where(x => x.Value == Convert.ToInt32(recentiPercorso.option)).SingleOrDefault().Key.ToString().ToLower());
                    }
                }
                catch (Exception)
                {
                    // A non-numeric code makes Convert.ToInt32 throw, and a value found in more
                    // than one entry makes SingleOrDefault throw. Any such exception leaves the
                    // option line blank instead of failing the row.
                    textOption.Text = string.Empty;
                }
            }
            else
            {
                textOption.Text = string.Empty;
            }

            ImageView imageArrow = view.FindViewById<ImageView>(Resource.Id.imageArrow);
            imageArrow.Click += delegate (object sender, EventArgs e)
            {
                var popup = new PopupMenu(m_context, imageArrow);
                // The menu has a single entry with id 100. The click handler below does not check
                // the id, so any menu click deletes.
                popup.Menu.Add(0, 100, 0, LORRADEX.CoreShared.LocalizedString.Elimina);
                popup.MenuItemClick += delegate (object s1, PopupMenu.MenuItemClickEventArgs arg1)
                {
                    // Deletes by the id of the route captured for this row. It then raises
                    // OnRemoveFavourite with the arrow click's sender and arguments, not the
                    // menu's.
                    DataRecentiPercorsoController.DeleteRecentiPercorso(recentiPercorso.id);
                    OnRemoveFavourite(sender, e);
                };
                popup.Show();
            };

            return view;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // A position at or past Count gives null. The item is wrapped so that a managed entity
            // can be returned as a Java.Lang.Object.
            if (position < m_items.Count)
            {
                return new JavaObjectHandler(m_items[position]);
            }

            return null;
        }
    }
}
