/*
 * Binds a list of route search results to list rows, where each element is either a section header
 * or a journey entry. GetView asks the element IsHeader. A header inflates the section layout and
 * shows its header text. An entry inflates the journey layout, fills up to five transport icon and
 * line slots from the journey's TransportMean sequence, then fills walking distance, time and
 * ticket price. The constructor keeps the caller's list by reference, so Count and the rows
 * reflect whatever that list holds when the list view asks.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using LORRADEX.CoreShared;

namespace LorbeVo.Adapters
{
    /// <summary>
    /// Elements must be ListPathItemHeader when IsHeader is true and ListPathItemEntry otherwise,
    /// because GetView casts each element according to that flag.
    /// </summary>
    class ResultPathAdapter : BaseAdapter<IListPathItemInterface>
    {
        /// <summary>
        /// Same list object the caller passed in; changes made to it elsewhere appear on the next
        /// Count or GetView call, but nothing in this class calls NotifyDataSetChanged.
        /// </summary>
        List<IListPathItemInterface> m_items;
        /// <summary>
        /// Activity whose LayoutInflater builds every row.
        /// </summary>
        Activity m_context;

        public ResultPathAdapter(Activity context, List<IListPathItemInterface> items) : base()
        {
            this.m_context = context;
            this.m_items = items;
        }

        /// <summary>
        /// The id is just the position, so an id names a slot in the list rather than a particular
        /// route.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override IListPathItemInterface this[int position]
        {
            get { return m_items[position]; }
        }

        public override int Count
        {
            get { return m_items.Count; }
        }

        /// <summary>
        /// A null element leaves convertView as the result, and that may itself be null. Any other
        /// element gets a newly inflated view, and convertView is not reused, so every row starts
        /// from its layout's own defaults.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            var temp = m_items[position];
            if (temp != null)
            {
                if (temp.IsHeader())
                {
                    view = m_context.LayoutInflater.Inflate(Resource.Layout.itemResultPathSection, null);
                    // A clickable header view handles its own touches, so taps on a section header
                    // do not reach the list's item-click handling.
                    view.Clickable = true;
                    view.FindViewById<TextView>(Resource.Id.sectionHeaderItem).Text = ((ListPathItemHeader)temp).GetHeader();
                }
                else
                {
                    // Entry rows read every value from the element's percorso.Journey.
                    view = m_context.LayoutInflater.Inflate(Resource.Layout.itemResultPath, null);
                    // The index counts transports in order, and slots exist only for indexes 0 to
                    // 4. A journey with seven transports shows the first five, and the last two
                    // match no case. A journey with two transports makes only slots 1 and 2
                    // visible.
                    int index = 0;
                    foreach (TransportMean transport in ((ListPathItemEntry)m_items[position]).percorso.Journey.TransportMean)
                    {
                        // Each case fills one slot pair the same way (iconPointN and
                        // typeTransportSmallN, with N one above the index): make both visible,
                        // pick the icon from Type, then show Line as text.
                        switch (index)
                        {
                            case 0:
                                ImageView firstIconSmall = view.FindViewById<ImageView>(Resource.Id.iconPoint1);
                                firstIconSmall.Visibility = ViewStates.Visible;
                                // Type is compared exactly and case-sensitively. Any other value
                                // falls to the bus icon, including null, which a C# string switch
                                // sends to default. For example, "Metro" with a capital letter
                                // gets the bus icon.
                                switch (transport.Type)
                                {
                                    case "metro":
                                        firstIconSmall.SetImageResource(Resource.Drawable.metro);
                                        break;
                                    case "tram":
                                        firstIconSmall.SetImageResource(Resource.Drawable.tram);
                                        break;
                                    case "train":
                                        firstIconSmall.SetImageResource(Resource.Drawable.treno);
                                        break;
                                    default:
                                        firstIconSmall.SetImageResource(Resource.Drawable.bus);
                                        break;
                                }
                                TextView firstTypeTransportSmall = view.FindViewById<TextView>(Resource.Id.typeTransportSmall1);
                                firstTypeTransportSmall.Visibility = ViewStates.Visible;
                                firstTypeTransportSmall.Text = transport.Line;
                                break;
                            case 1:
                                ImageView secondIconSmall = view.FindViewById<ImageView>(Resource.Id.iconPoint2);
                                secondIconSmall.Visibility = ViewStates.Visible;
                                switch (transport.Type)
                                {
                                    case "metro":
                                        secondIconSmall.SetImageResource(Resource.Drawable.metro);
                                        break;
                                    case "tram":
                                        secondIconSmall.SetImageResource(Resource.Drawable.tram);
                                        break;
                                    case "train":
                                        secondIconSmall.SetImageResource(Resource.Drawable.treno);
                                        break;
                                    default:
                                        secondIconSmall.SetImageResource(Resource.Drawable.bus);
                                        break;
                                }
                                TextView secondTypeTransportSmall = view.FindViewById<TextView>(Resource.Id.typeTransportSmall2);
                                secondTypeTransportSmall.Visibility = ViewStates.Visible;
                                secondTypeTransportSmall.Text = transport.Line;
                                break;
                            case 2:
                                ImageView thirdIconSmall = view.FindViewById<ImageView>(Resource.Id.iconPoint3);
                                thirdIconSmall.Visibility = ViewStates.Visible;
                                switch (transport.Type)
                                {
                                    case "metro":
                                        thirdIconSmall.SetImageResource(Resource.Drawable.metro);
                                        break;
                                    case "tram":
                                        thirdIconSmall.SetImageResource(Resource.Drawable.tram);
                                        break;
                                    case "train":
                                        thirdIconSmall.SetImageResource(Resource.Drawable.treno);
                                        break;
                                    default:
                                        thirdIconSmall.SetImageResource(Resource.Drawable.bus);
                                        break;
                                }
                                TextView thirdTypeTransportSmall = view.FindViewById<TextView>(Resource.Id.typeTransportSmall3);
                                thirdTypeTransportSmall.Visibility = ViewStates.Visible;
                                thirdTypeTransportSmall.Text = transport.Line;
                                break;
                            case 3:
                                ImageView fourthIconSmall = view.FindViewById<ImageView>(Resource.Id.iconPoint4);
                                fourthIconSmall.Visibility = ViewStates.Visible;
                                switch (transport.Type)
                                {
                                    case "metro":
                                        fourthIconSmall.SetImageResource(Resource.Drawable.metro);
                                        break;
                                    case "tram":
                                        fourthIconSmall.SetImageResource(Resource.Drawable.tram);
                                        break;
                                    case "train":
                                        fourthIconSmall.SetImageResource(Resource.Drawable.treno);
                                        break;
                                    default:
                                        fourthIconSmall.SetImageResource(Resource.Drawable.bus);
                                        break;
                                }
                                TextView fourthTypeTransportSmall = view.FindViewById<TextView>(Resource.Id.typeTransportSmall4);
                                fourthTypeTransportSmall.Visibility = ViewStates.Visible;
                                fourthTypeTransportSmall.Text = transport.Line;
                                break;
                            case 4:
                                ImageView fifthIconSmall = view.FindViewById<ImageView>(Resource.Id.iconPoint5);
                                fifthIconSmall.Visibility = ViewStates.Visible;
                                switch (transport.Type)
                                {
                                    case "metro":
                                        fifthIconSmall.SetImageResource(Resource.Drawable.metro);
                                        break;
                                    case "tram":
                                        fifthIconSmall.SetImageResource(Resource.Drawable.tram);
                                        break;
                                    case "train":
                                        fifthIconSmall.SetImageResource(Resource.Drawable.treno);
                                        break;
                                    default:
                                        fifthIconSmall.SetImageResource(Resource.Drawable.bus);
                                        break;
                                }
                                TextView fifthTypeTransportSmall = view.FindViewById<TextView>(Resource.Id.typeTransportSmall5);
                                fifthTypeTransportSmall.Visibility = ViewStates.Visible;
                                fifthTypeTransportSmall.Text = transport.Line;
                                break;
                        }
                        index++;
                    }

                    // The same element's Journey supplies the summary fields below the transport
                    // slots.
                    Journey journey = ((ListPathItemEntry)m_items[position]).percorso.Journey;
                    // TotalWalkMeters and Time are shown as the strings they already are, with no
                    // formatting here.
                    view.FindViewById<TextView>(Resource.Id.distanceWalk).Text = journey.TotalWalkMeters;
                    view.FindViewById<TextView>(Resource.Id.time).Text = journey.Time;
                    var typeTx = view.FindViewById<TextView>(Resource.Id.txtTypeTx);
                    var txtTxPrice = view.FindViewById<TextView>(Resource.Id.txtTxPrice);
                    var txRela = view.FindViewById<RelativeLayout>(Resource.Id.txRela);

                    // The price block shows only when a price string is present. For example,
                    // Price "1.50" shows "€ 1.50" next to the ticket description. A null or empty
                    // price sets the whole txRela group to Gone, so it takes no space.
                    if (!string.IsNullOrEmpty(journey.TicketInfo.Price))
                    {
                        txtTxPrice.Text = "€ " + journey.TicketInfo.Price;
                        typeTx.Text = journey.TicketInfo.Description;
                    }
                    else
                        txRela.Visibility = ViewStates.Gone;
                }
            }
            return view;
        }
    }
}
