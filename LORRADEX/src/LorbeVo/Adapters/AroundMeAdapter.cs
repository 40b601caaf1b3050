/*
 * Backs an Android list of CustomStatusPoi rows, and GetView draws each row from the field that
 * matches its myTypeRow. PoiName and CustomPoi rows share the item_aroundme layout, Details rows
 * use item_buslive, and Tornello rows use item_entrypoint. Each view stores its layout id in
 * View.Tag, so a recycled view is kept only when its layout matches. Every method that changes the
 * list calls NotifyDataSetChanged so the list redraws. A row whose myTypeRow has no case gets back
 * convertView unchanged, which may be null.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Views;
using Android.Widget;

using LORRADEX.BL.Entity;
using LorbeVo.GlobalItems;

using FFImageLoading;
using FFImageLoading.Svg.Platform;
using LORRADEX.CoreShared;
using Newtonsoft.Json;

namespace LorbeVo.Adapters
{
    /// <summary>
    /// One list row; myTypeRow picks which of the other fields GetView reads.
    /// </summary>
    public class CustomStatusPoi
    {
        /// <summary>
        /// Selection is UI state and is left out of JSON.
        /// </summary>
        [JsonIgnore]
        public bool Selected { get; set; }
        public TypeRow myTypeRow { get; set; }
        /// <summary>
        /// PoiName rows read myPoi, which may be null. CustomPoi rows read myCustomPoi, Tornello
        /// rows read myEntryPoint and Details rows read myStatus, and GetView dereferences each of
        /// these three without a null check.
        /// </summary>
        public Poi myPoi { get; set; }
        public CustomPoi myCustomPoi { get; set; }
        public Status myStatus { get; set; }
        public EntryPoint myEntryPoint { get; set; }
    }

    public class AroundMeAdapter : BaseAdapter<CustomStatusPoi>
    {
        private List<CustomStatusPoi> m_items;
        private Activity m_context;

		/// <summary>
		/// Maps a Poi's poi_type to the drawable shown in the row icon.
		/// </summary>
		private PoiTypeIcons m_poiTypeIcons;

        /// <summary>
        /// Only the two-argument constructor with showArrow changes this; the other constructors
        /// keep it true.
        /// </summary>
        private Boolean m_showArrow = true;

        public AroundMeAdapter(Activity context)
        {
            m_context = context;
            m_items = new List<CustomStatusPoi>();
			m_poiTypeIcons = new PoiTypeIcons(context);
        }

        public AroundMeAdapter(Activity context, Boolean showArrow)
        {
            m_context = context;
            m_items = new List<CustomStatusPoi>();
            m_showArrow = showArrow;
            m_poiTypeIcons = new PoiTypeIcons(context);
        }

        /// <summary>
        /// Uses the caller's list directly, so later changes here also change that list.
        /// </summary>
        public AroundMeAdapter(Activity context, List<CustomStatusPoi> items)
        {
            m_context = context;
            m_items = items;
            m_poiTypeIcons = new PoiTypeIcons(context);
        }

        public void AddItem(CustomStatusPoi items)
        {
            m_items.Add(items);
            NotifyDataSetChanged();
        }

        public void AddListData(List<CustomStatusPoi> items)
        {
            // AddRange throws on a null list, unlike ReplaceAllItems, which ignores null.
            m_items.AddRange(items);
            NotifyDataSetChanged();
        }

        /// <summary>
        /// A null list is ignored and keeps the current items instead of clearing.
        /// </summary>
        public void ReplaceAllItems(List<CustomStatusPoi> items)
        {
            if (items == null)
            {
                return;
            }

            // If items is the very list already held, Clear empties it before AddRange copies from
            // it, so the adapter ends up empty.
            m_items.Clear();
            m_items.AddRange(items);
            NotifyDataSetChanged();
        }

        public void ClearData()
        {
            m_items.Clear();
            NotifyDataSetChanged();
        }

        public override long GetItemId(int position)
        {
            // The id is just the position, so it names a different item after inserts or removals.
            return position;
        }

        public override CustomStatusPoi this[int position]
        {
            get { return m_items[position]; }
        }

        public override int Count
        {
            // m_items can only be null when the list constructor was given null.
            get { if (m_items != null) { return m_items.Count; } else { return 0; } }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            // An index outside 0..Count-1 throws here before any view is made.
            CustomStatusPoi item = m_items[position];

			switch (item.myTypeRow)
			{
				case TypeRow.PoiName:
					// View.Tag holds the layout id so a recycled view is reused only if it has the
					// same layout; a view without a tag would fail this cast.
					if (view == null || (int)view.Tag != Resource.Layout.item_aroundme)
					{
                        view = m_context.LayoutInflater.Inflate(Resource.Layout.item_aroundme, parent, false);
						view.Tag = Resource.Layout.item_aroundme;
					}

                    ImageView m_image = view.FindViewById<ImageView>(Resource.Id.imageIcon);
                    TextView m_text = view.FindViewById<TextView>(Resource.Id.textDescr);
				    m_image.SetImageResource(Resource.Drawable.poi_background);

                    var imageArrow = view.FindViewById<ImageView>(Resource.Id.imageArrow);
                    // Invisible keeps the arrow's space, so text widths match whether or not
                    // arrows are shown.
                    imageArrow.Visibility = m_showArrow ? ViewStates.Visible : ViewStates.Invisible;

                    // This gives null text when myPoi is null, and the icon below falls back to
                    // the generic one.
                    m_text.Text = item?.myPoi?.title;

				    // A row without a Poi gets the generic icon.
				    var iconId = item.myPoi != null ? m_poiTypeIcons.GetResId(item.myPoi.poi_type) : Resource.Drawable.ic_generica;
                    m_image.SetImageResource(iconId);

					// The selector background gives PoiName and CustomPoi rows their pressed and
					// selected look.
					view.SetBackgroundResource(Resource.Drawable.lorradex_list_selector);
					break;
				case TypeRow.Tornello:
					// A Tornello row with a null myEntryPoint throws at the description check
					// below.
					EntryPoint entryPoint = item.myEntryPoint;
					// Always inflated again, since its visibility changes are never reset for a
					// recycled view.
					view = m_context.LayoutInflater.Inflate(Resource.Layout.item_entrypoint, parent, false);
					view.Tag = Resource.Layout.item_entrypoint;

					ImageView icon = view.FindViewById<ImageView>(Resource.Id.imageIcon);
					TextView descr = view.FindViewById<TextView>(Resource.Id.textDescr);
					TextView name = view.FindViewById<TextView>(Resource.Id.textName);

				    LinearLayout layout = view.FindViewById<LinearLayout>(Resource.Id.linlay_arrow);
				    // The arrow container in item_entrypoint is always hidden for these rows.
				    layout.Visibility = ViewStates.Gone;

                    if (string.IsNullOrEmpty(entryPoint.EntryPointDesc))
                    {
                        // Gone removes the description's space, so the name sits alone when there
                        // is no description.
                        descr.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        descr.Text = entryPoint.EntryPointDesc;
                    }

					name.Text = entryPoint.Text;

					// The SVG markup is rendered as a 20x20 icon.
					ImageService.Instance.LoadString(entryPoint.Svg)
					    .WithCustomDataResolver(new SvgDataResolver(20, 20))
						.Into(icon);
				    
					break;
                case TypeRow.CustomPoi:

                    // This reuses the same layout as PoiName, so a recycled PoiName view can serve
                    // a CustomPoi row and the reverse.
                    if (view == null || (int)view.Tag != Resource.Layout.item_aroundme)
                    {
                        view = m_context.LayoutInflater.Inflate(Resource.Layout.item_aroundme, parent, false);
                        view.Tag = Resource.Layout.item_aroundme;
                    }

                    ImageView imgIcon = view.FindViewById<ImageView>(Resource.Id.imageIcon);
                    TextView txtName = view.FindViewById<TextView>(Resource.Id.textDescr);
                    imgIcon.SetImageResource(Resource.Drawable.poi_background);

                    var imageArrow2 = view.FindViewById<ImageView>(Resource.Id.imageArrow);
                    imageArrow2.Visibility = m_showArrow ? ViewStates.Visible : ViewStates.Invisible;

                    txtName.Text = item.myCustomPoi.Title;

                    // Brand is used as a drawable resource name; an unknown name returns 0.
                    int Idx = item.myCustomPoi.Brand != null ? m_context.ApplicationContext.Resources.GetIdentifier(item.myCustomPoi.Brand, "drawable", m_context.PackageName) : 0;

                    // With Brand "bus", for example, the lookup of drawable "bus" is used as is,
                    // even when it returns 0. Only a null Brand gets ic_generica.
                    var iconImageId = item.myCustomPoi.Brand != null ? Idx : Resource.Drawable.ic_generica;
                    imgIcon.SetImageResource(iconImageId);

                    view.SetBackgroundResource(Resource.Drawable.lorradex_list_selector);
                    break;
                case TypeRow.Details:

                    // Details rows reuse item_buslive views and refill every field, so nothing
                    // carries over from an earlier row.
                    if (view == null || (int)view.Tag != Resource.Layout.item_buslive)
                    {
                        view = m_context.LayoutInflater.Inflate(Resource.Layout.item_buslive, parent, false);
                        view.Tag = Resource.Layout.item_buslive;
                    }

                    ImageView alertImageView = view.FindViewById<ImageView>(Resource.Id.imageViewAlert);
                    TextView titleBus = view.FindViewById<TextView>(Resource.Id.textViewDescr);
                    TextView realTimeBus = view.FindViewById<TextView>(Resource.Id.textViewTime);

                    // Alert is nullable; null counts as no alert.
                    if (item.myStatus.Alert != null && (bool)item.myStatus.Alert == true)
                    {
                        alertImageView.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        alertImageView.Visibility = ViewStates.Invisible;
                    }


                    titleBus.Text = item.myStatus.Title;
                    realTimeBus.Text = item.myStatus.RealTime;

                    break;
            }

			// This is either the view inflated above or the recycled convertView.
			return view;
        }
    }
}
