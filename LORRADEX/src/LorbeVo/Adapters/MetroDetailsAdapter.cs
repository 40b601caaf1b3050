/*
 * Shows a station's status rows in an Android list, built from Status objects whose Title decides
 * the cell. AddItem and AddListData append plain status rows. AddSpecialItem appends rows whose
 * Title is a fixed marker string (TIMETABLE, ASCENSORE, MONTASCALE, TORNELLO). GetView switches on
 * that Title to pick a layout, and draws any other Title as a status row with an alert icon.
 * RemoveAllData and ReplaceListData empty or swap the backing list, which the two-argument
 * constructor shares with the caller.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using LORRADEX.CoreShared;

namespace LorbeVo.Adapters
{
    public class MetroDetailsAdapter : BaseAdapter<Status>
    {

        /// <summary>
        /// Backing list; the two-argument constructor keeps the caller's list itself, so changes
        /// made by either side show in the adapter.
        /// </summary>
        List<Status> m_items;
        Activity m_context;
        string m_header;

        public MetroDetailsAdapter(Activity context)
        {
            m_context = context;
            m_items = new List<Status>();
        }
        public MetroDetailsAdapter(Activity context, List<Status> items)
        {
            m_context = context;
            m_items = items;
        }

        public void AddHeader(string header)
        {
            m_header = header;
        }
        public void AddItem(Status item)
        {
            m_items.Add(item);
        }

        public void AddListData(List<Status> items)
        {
            foreach (Status item in items)
            {
                m_items.Add(item);
            }
        }

        /// <summary>
        /// Each TypeRow maps to one marker Title, and any other TypeRow value adds nothing.
        /// Example: Ascensore with text "2 out of service" adds a Status titled ASCENSORE whose
        /// RealTime carries that text, which GetView later shows as the lift row's secondary text.
        /// </summary>
        public void AddSpecialItem(String text, int imageId, TypeRow row, EntryPoint tornello = null)
        {
            if (row == TypeRow.TimeTable)
            {
                m_items.Add(new Status { Title = "TIMETABLE", Alert = false, RealTime = null });
            }
            else if (row == TypeRow.Ascensore)
            {
                m_items.Add(new Status { Title = "ASCENSORE", Alert = false, RealTime = text });
            }
            else if (row == TypeRow.Montascale)
            {
                m_items.Add(new Status { Title = "MONTASCALE", Alert = false, RealTime = text });
            }
            else if (row == TypeRow.Tornello)
            {
                // The tornello is wrapped in a one-element list, and GetView reads element 0 of
                // it.
                var list = new List<EntryPoint>();
                list.Add(tornello);

                m_items.Add(new Status { Title = "TORNELLO", EntryPoints = list });
            }
        }

        /// <summary>
        /// Clears in place, so a list that a caller supplied is emptied as well.
        /// </summary>
        public void RemoveAllData()
        {
            if (m_items != null)
            {
                m_items.Clear();
            }
        }

        /// <summary>
        /// This clears the old list before replacing it, unless it is the new one. If that list
        /// was passed in by a caller, the caller's list is emptied as well.
        /// </summary>
        public void ReplaceListData(List<Status> items)
        {
            if (m_items != items)
            {
                RemoveAllData();
            }
            this.m_items = items;
        }

        #region implement method

        public override long GetItemId(int position)
        {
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

        /// <summary>
        /// A new cell is inflated on every call and convertView is never consulted, so no state
        /// carries over from a recycled row.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Status item = m_items[position];
            View view;

            // A plain status whose Title happens to equal one of the marker strings is drawn as
            // that special row.
            switch (item.Title)
            {
                case "TIMETABLE":
                    view = m_context.LayoutInflater.Inflate(Resource.Layout.cell_more_item_button, null);
                    // The timetable row shows only the localized label and reads no fields of the
                    // item.
                    view.FindViewById<TextView>(Resource.Id.mainTextView).Text = LocalizedString.Orario;
                    break;
                case "ASCENSORE":
                    view = m_context.LayoutInflater.Inflate(Resource.Layout.cell_more_item_lift, null);

                    view.FindViewById<ImageView>(Resource.Id.actionImageView).SetImageResource(Resource.Drawable.more_lifts);
                    // For lift and stair-lift rows, RealTime carries the text that was passed to
                    // AddSpecialItem.
                    view.FindViewById<TextView>(Resource.Id.secondaryTextView).Text = item.RealTime;
                    break;
                case "MONTASCALE":
                    view = m_context.LayoutInflater.Inflate(Resource.Layout.cell_more_item_lift, null);

                    view.FindViewById<ImageView>(Resource.Id.actionImageView).SetImageResource(Resource.Drawable.more_escalators);
                    view.FindViewById<TextView>(Resource.Id.secondaryTextView).Text = item.RealTime;
                    break;
                case "TORNELLO":
                    view = m_context.LayoutInflater.Inflate(Resource.Layout.cell_more_line_status_tornello, null);

                    ImageView icona_accesso = view.FindViewById<ImageView>(Resource.Id.tornelloLogoImageView);
                    TextView nome_accesso = view.FindViewById<TextView>(Resource.Id.tornelloTitleTextView);
                    TextView desc_accesso = view.FindViewById<TextView>(Resource.Id.tornelloDescTextView);
                    TextView button_accesso = view.FindViewById<TextView>(Resource.Id.mainTextView);

                    var tornello = item.EntryPoints[0];
                    // An empty description hides the title view (Gone) instead of leaving a blank
                    // line.
                    if (string.IsNullOrEmpty(tornello.EntryPointDesc))
                    {
                        nome_accesso.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        nome_accesso.Text = tornello.EntryPointDesc;
                    }
                    desc_accesso.Text = tornello.Text;
                    button_accesso.Text = LocalizedString.OrarioPerViaggiareButton;

                    // tornello.Svg holds SVG markup, which is loaded as a string and rendered
                    // through FFImageLoading's SVG resolver at 20 by 20 into the logo view.
                    FFImageLoading.ImageService.Instance.LoadString(tornello.Svg)
                                                .WithCustomDataResolver(new FFImageLoading.Svg.Platform.SvgDataResolver(20, 20, true))
                                                .Into(icona_accesso);

                    break;
                default:
                    view = m_context.LayoutInflater.Inflate(Resource.Layout.cell_more_item_with_switch, null);

                    ImageView alert_image = view.FindViewById<ImageView>(Resource.Id.alert_imageView);
                    ImageView actionArrow = view.FindViewById<ImageView>(Resource.Id.actionArrow);
                    TextView mainTextView = view.FindViewById<TextView>(Resource.Id.mainTextView);
                    TextView secondaryTextView = view.FindViewById<TextView>(Resource.Id.secondaryTextView);

                    // Alert is read with .Value, so a status reaching this branch needs a non-null
                    // Alert. False uses Invisible, which keeps the icon's space so the titles stay
                    // aligned.
                    if (item.Alert.Value == true)
                    {
                        alert_image.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        alert_image.Visibility = ViewStates.Invisible;
                    }
                    mainTextView.Text = item.Title;
                    secondaryTextView.Text = item.RealTime;
                    // The arrow is hidden on every status row.
                    actionArrow.Visibility = ViewStates.Invisible;
                    break;
            }

            return view;
        }
        #endregion
    }
}
