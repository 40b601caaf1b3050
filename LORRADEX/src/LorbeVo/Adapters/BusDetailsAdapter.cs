/*
 * Feeds a list view with Status rows. Callers fill, clear or swap the backing list through the
 * add, remove and replace methods, and GetView builds one row per entry, choosing the row by its
 * Title. The marker titles still take a position and count toward Count, but they show nothing.
 * Every other entry inflates the live-arrival layout and fills in its title, its real time and an
 * alert icon.
 */
using System.Collections.Generic;

using Android.App;
using Android.Graphics;
using Android.Systems;
using Android.Views;
using Android.Widget;

using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using Xamarin.Essentials;

namespace LorbeVo.Adapters
{
    /// <summary>
    /// Shows live arrival rows; the rows titled ADD_FAV, PATH_FROM, PATH_TO and SEPARATOR produce
    /// an empty view.
    /// </summary>
    public class BusDetailsAdapter : BaseAdapter<Status>
    {
        /// <summary>
        /// Backing list read by the indexer, Count and GetView. The two-argument constructor keeps
        /// the caller's list itself rather than a copy, so later adds and clears change that list
        /// too.
        /// </summary>
        private List<Status> m_items;
        private Activity m_context;

        public BusDetailsAdapter(Activity context)
        {
            m_context = context;
            m_items = new List<Status>();
        }

        public BusDetailsAdapter(Activity context, List<Status> items)
        {
            m_context = context;
            m_items = items;
        }

        public void AddItem(Status item)
        {
            m_items.Add(item);
        }

        public void AddListData(List<Status> items)
        {
            // Items are appended in the given order. An empty list leaves the rows unchanged.
            foreach (Status item in items)
            {
                m_items.Add(item);
            }
        }

        public void RemoveAllData()
        {
            if (m_items != null)
            {
                m_items.Clear();
            }
        }

        /// <summary>
        /// Clears the old list, which may be the caller's own list, before taking the new one,
        /// unless the two are the same list.
        /// </summary>
        public void ReplaceListData(List<Status> items)
        {
            if (m_items != items)
            {
                RemoveAllData();
            }
            m_items = items;
        }

        public override long GetItemId(int position)
        {
            // Ids are just positions, so an item's id shifts when rows before it are inserted or
            // removed.
            return position;
        }

        public override Status this[int position]
        {
            get { return m_items[position]; }
        }

        public override int Count
        {
            get { return m_items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = null;
            Status item = m_items[position];

			switch (item.Title)
			{
				case "ADD_FAV":
				case "PATH_FROM":
				case "PATH_TO":
				case "SEPARATOR":
					// A plain View has no content, so the marker row takes its slot but shows
					// nothing.
					view = new View(m_context);
					break;
				default:

					view = m_context.LayoutInflater.Inflate(Resource.Layout.item_buslive, null);
					var alertImageView = view.FindViewById<ImageView>(Resource.Id.imageViewAlert);
					var titleBus = view.FindViewById<TextView>(Resource.Id.textViewDescr);
					var realTimeBus = view.FindViewById<TextView>(Resource.Id.textViewTime);

					// Alert is read through .Value, so it has to hold a value for every displayed
					// row. Invisible rather than Gone keeps the icon's space in the layout when
					// there is no alert.
					if (item.Alert.Value == true)
					{
						alertImageView.Visibility = ViewStates.Visible;
					}
					else
					{
						alertImageView.Visibility = ViewStates.Invisible;
					}

					titleBus.Text = item.Title;
					realTimeBus.Text = item.RealTime;
					break;
			}

            return view;
        }
    }
}
