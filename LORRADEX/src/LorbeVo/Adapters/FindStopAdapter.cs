/*
 * Shows stop search results, where each entry is one of three row kinds chosen by its myTypeRow.
 * These are a named point with a type icon, an entry point whose icon is an SVG string, or a
 * status line with an alert mark, a title and real-time text. AddItem, AddListData,
 * ReplaceAllItems and ClearData change the list and notify it so that it redraws. Name rows and
 * details rows reuse a convertView whose Tag holds the same layout id, and every row they create
 * is given that Tag.
 */
namespace LorbeVo.Adapters
{
    using System;
    using System.Collections.Generic;
    using Android.App;
    using Android.Views;
    using Android.Widget;
    using LORRADEX.CoreShared;
    using FFImageLoading;

    public class FindStopAdapter : BaseAdapter<CustomStatusPoi>
    {
        private List<CustomStatusPoi> m_items;
        private Activity m_context;
        private PoiTypeIcons m_poiTypeIcons;
        /// <summary>
        /// Only the constructor that takes showArrow can set this to false; it controls the arrow
        /// on name rows.
        /// </summary>
        private bool m_showArrow = true;

        public FindStopAdapter(Activity context)
        {
            m_context = context;
            m_items = new List<CustomStatusPoi>();
            m_poiTypeIcons = new PoiTypeIcons(context);
        }

        public FindStopAdapter(Activity context, bool showArrow)
        {
            m_context = context;
            m_items = new List<CustomStatusPoi>();
            m_showArrow = showArrow;
            m_poiTypeIcons = new PoiTypeIcons(context);
        }

        /// <summary>
        /// Uses the caller's list itself, so later changes made through this adapter also change
        /// that list.
        /// </summary>
        public FindStopAdapter(Activity context, List<CustomStatusPoi> items)
        {
            m_context = context;
            m_items = items;
            m_poiTypeIcons = new PoiTypeIcons(context);
        }

        //Adds the item to the description list
        public void AddItem(CustomStatusPoi items)
        {
            m_items.Add(items);
            NotifyDataSetChanged();
        }

        //Adds the list of descriptions to the existing list of descriptions
        public void AddListData(List<CustomStatusPoi> items)
        {
            m_items.AddRange(items);
            NotifyDataSetChanged();
        }

        //Clears the existing list of the adapter and replaces wiht the new list passed in
        public void ReplaceAllItems(List<CustomStatusPoi> items)
        {
            // Clear runs first, so passing the adapter's own list leaves it empty.
            m_items.Clear();
            m_items.AddRange(items);

            try
            {
                NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                // A failure while notifying is written to the console and dropped; by then the
                // items have already been replaced.
                Console.WriteLine(ex.Message);
            }
        }

        //Clears the list
        public void ClearData()
        {
            m_items.Clear();
            NotifyDataSetChanged();
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override CustomStatusPoi this[int position] => m_items[position];

        /// <summary>
        /// Returns 0 when m_items is null.
        /// </summary>
        public override int Count
        {
            get
            {
                if (m_items != null)
                {
                    return m_items.Count;
                }

                return 0;
            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;

            CustomStatusPoi item = m_items[position];

            switch (item.myTypeRow)
            {
                case TypeRow.PoiName:

                    // The Tag, set to the layout id below, records which layout a convertView
                    // holds. A view holding a different layout is replaced rather than refilled.
                    if (view == null || (int)view.Tag != Resource.Layout.cardview_find_stop_row)
                    {
                        view = m_context.LayoutInflater.Inflate(Resource.Layout.cardview_find_stop_row, parent, false);
                        view.Tag = Resource.Layout.cardview_find_stop_row;
                    }

                    ImageView imageViewPoi = view.FindViewById<ImageView>(Resource.Id.imageView1);
                    TextView textPoiName = view.FindViewById<TextView>(Resource.Id.textViewPoiName);
                    imageViewPoi.SetImageResource(Resource.Drawable.img_fermata_bus);

                    ImageView imageArrow = view.FindViewById<ImageView>(Resource.Id.imageArrow);
                    imageArrow.Visibility = m_showArrow ? ViewStates.Visible : ViewStates.Invisible;

                    // A row with no poi gets the generic img_other icon; otherwise PoiTypeIcons
                    // maps the poi's type to a drawable.
                    int poi_type = item.myPoi != null ? m_poiTypeIcons.GetResId(item.myPoi.poi_type) : Resource.Drawable.img_other;
                    imageViewPoi.SetImageResource(poi_type);

                    // A name row without a poi shows an empty title, matching the icon line above.
                    textPoiName.Text = item.myPoi != null ? item.myPoi.title : string.Empty;
                    // Set on every call, so a reused row always ends up with this background.
                    view.SetBackgroundResource(Resource.Color.bianco_2);

                    break;

                case TypeRow.Tornello:

                    EntryPoint entryPoint = item.myEntryPoint;
                    // Entry-point rows always inflate a new view and ignore convertView, so their
                    // title visibility never carries over from another row.
                    view = m_context.LayoutInflater.Inflate(Resource.Layout.rlfindstoptornello, parent, false);
                    view.Tag = Resource.Layout.rlfindstoptornello;

                    ImageView imageViewIcon = view.FindViewById<ImageView>(Resource.Id.infoWindow_image);
                    TextView texttitle = view.FindViewById<TextView>(Resource.Id.tv_title);
                    TextView texttext = view.FindViewById<TextView>(Resource.Id.tv_text);
                    TextView textOraMinuti = view.FindViewById<TextView>(Resource.Id.tv_time);
                    LinearLayout linearTime = view.FindViewById<LinearLayout>(Resource.Id.linearTime);
                    linearTime.Visibility = ViewStates.Gone;

                    // An empty description hides the title. Because the view is new each time, no
                    // path needs to show it again.
                    if (string.IsNullOrEmpty(entryPoint.EntryPointDesc))
                    {
                        texttitle.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        texttitle.Text = entryPoint.EntryPointDesc;
                    }

                    textOraMinuti.Text = entryPoint.Text;

                    // FFImageLoading renders the SVG text held in Svg at 20 by 20 into the icon.
                    ImageService.Instance.LoadString(entryPoint.Svg).WithCustomDataResolver(new FFImageLoading.Svg.Platform.SvgDataResolver(20, 20)).Into(imageViewIcon);

                    break;

                case TypeRow.Details:
                    if (view == null || (int)view.Tag != Resource.Layout.rlfindstopdetails)
                    {
                        view = m_context.LayoutInflater.Inflate(Resource.Layout.rlfindstopdetails, parent, false);
                        view.Tag = Resource.Layout.rlfindstopdetails;
                    }

                    ImageView imageView1 = view.FindViewById<ImageView>(Resource.Id.imageView);
                    TextView textViewDescrCapolinea = view.FindViewById<TextView>(Resource.Id.textView1);
                    TextView textViewTempoPasaggio = view.FindViewById<TextView>(Resource.Id.textView2);

                    // With no status the whole row is hidden. The text views are shown again
                    // when the view is reused for a row that has status.
                    if (item.myStatus != null)
                    {
                        textViewDescrCapolinea.Visibility = ViewStates.Visible;
                        textViewTempoPasaggio.Visibility = ViewStates.Visible;
                        // Alert is a nullable flag. Only true shows the alert image; false and
                        // null both hide it.
                        if (item.myStatus.Alert != null)
                        {
                            if (item.myStatus.Alert == true)
                            {
                                imageView1.Visibility = ViewStates.Visible;
                            }
                            else
                            {
                                imageView1.Visibility = ViewStates.Invisible;
                            }
                        }
                        else
                        {
                            imageView1.Visibility = ViewStates.Invisible;
                        }

                        // Both texts are always overwritten, with an empty string when the value
                        // is missing, so a reused view never shows another stop's values.
                        if (!string.IsNullOrEmpty(item.myStatus.Title))
                        {
                            textViewDescrCapolinea.Text = item.myStatus.Title;
                        }
                        else
                        {
                            textViewDescrCapolinea.Text = string.Empty;
                        }

                        if (!string.IsNullOrEmpty(item.myStatus.RealTime))
                        {
                            textViewTempoPasaggio.Text = item.myStatus.RealTime;
                        }
                        else
                        {
                            textViewTempoPasaggio.Text = string.Empty;
                        }
                    }
                    else
                    {
                        imageView1.Visibility = ViewStates.Invisible;
                        textViewDescrCapolinea.Visibility = ViewStates.Invisible;
                        textViewTempoPasaggio.Visibility = ViewStates.Invisible;
                    }

                    break;
            }

            // For a myTypeRow outside these three cases the switch does nothing, and convertView
            // is returned unchanged, possibly null.
            return view;
        }
    }
}
