/*
 * Binds a list of favourite rows of three kinds to list views: a place or stop name, an entry
 * point with an SVG icon, and a line status for a stop. Each item's myTypeRow picks the row layout
 * and how it is filled. Name rows and some status rows get an arrow that opens a popup menu. Menu
 * item 100 deletes the favourite and 200 toggles whether it shows on the home screen; both write
 * through the favourite controllers. A delete raises OnRemoveFavourite so the owner can reload the
 * list. Status rows keep their arrow click handler in m_arrowClickHandlers so a reused row drops
 * the old handler before it gets a new one.
 */
using System;
using System.Collections.Generic;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using AndroidX.Core.Content;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using FFImageLoading;
using FFImageLoading.Svg.Platform;
using Android.Graphics;

namespace LorbeVo
{
    public class FavouritesItemsFermataAdapter : BaseAdapter<Adapters.CustomStatusPoi>
    {

        /// <summary>
        /// Mixed rows in display order. Which of myPoi, myEntryPoint and myStatus a row reads
        /// depends on its myTypeRow.
        /// </summary>
        protected List<Adapters.CustomStatusPoi> m_items;
        protected Activity m_context;
        /// <summary>
        /// When true, name rows show a home icon on a gray background and get no popup menu. It is
        /// false unless the three-argument constructor sets it.
        /// </summary>
        protected bool m_showArrow = false;
        /// <summary>
        /// Keyed by the arrow ImageView of a reused status row. The stored handler is removed
        /// before a new one is added, so a recycled row opens the menu for the item it now shows
        /// and not the earlier ones.
        /// </summary>
        private readonly Dictionary<ImageView, EventHandler> m_arrowClickHandlers = new Dictionary<ImageView, EventHandler>();

        /// <summary>
        /// Raised after a delete from either popup menu, passing on the sender and arguments of the
        /// arrow click that opened the menu.
        /// </summary>
        public event EventHandler OnRemoveFavourite;

        public FavouritesItemsFermataAdapter(Activity context, List<Adapters.CustomStatusPoi> items)
        {
            this.m_context = context;
            // The caller's list is stored by reference, so later changes to it are what Count, the
            // indexer and GetView read.
            this.m_items = items;
        }

        public FavouritesItemsFermataAdapter(Activity context, List<Adapters.CustomStatusPoi> items, bool showArrow)
        {
            this.m_context = context;
            this.m_items = items;
            this.m_showArrow = showArrow;
        }

        public override Adapters.CustomStatusPoi this[int index] => m_items[index];

        public override int Count => m_items.Count;

        /// <summary>
        /// The position is the id, so an id follows the slot and not the favourite once the list
        /// changes.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public List<Adapters.CustomStatusPoi> GetListRecentiFermate()
        {
            // Returns the same list instance the adapter reads, not a copy.
            return m_items;
        }

        /// <summary>
        /// A reused row's Tag holds the layout resource id it was inflated from. That decides
        /// whether convertView can be refilled or a new row must be inflated. A row type not
        /// handled below returns convertView unchanged.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            try
            {
                var item = m_items[position];
                switch (item.myTypeRow)
                {
                    case Adapters.TypeRow.PoiName:
                        {
                            // The Tag is cast to int, so any reused view must have had an int Tag
                            // set by this adapter.
                            if (view == null || (int)view.Tag != Resource.Layout.TrovaViaggiadapterrow)
                            {
                                view = m_context.LayoutInflater.Inflate(Resource.Layout.start_row, parent, false);
                                view.Tag = Resource.Layout.start_row;
                            }

                            var img = view.FindViewById<ImageView>(Resource.Id.imageView1);
                            var txtStop = view.FindViewById<TextView>(Resource.Id.txtStop);

                            // Placeholder only; the lookup by poi type further down always
                            // replaces it.
                            img.SetImageResource(Resource.Drawable.cellapp);


                            var imgArrow = view.FindViewById<ImageView>(Resource.Id.imageViewArrow);

                            // In this mode the arrow is only decoration: it gets a home icon and a
                            // 30 dp width, and no click handler.
                            if (m_showArrow)
                            {
                                imgArrow.SetImageResource(Resource.Drawable.home);
                                imgArrow.LayoutParameters.Width = Utility.DpToPixelsInt(30);

                                view.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(m_context, Resource.Color.grayatmTDismissable)));
                            }
                            else
                            {
                                // The menu is built at click time, so the home on/off label
                                // reflects the stored state each time it opens.
                                imgArrow.Click += (sender, e) =>
                                {
                                    // Display menu.
                                    var popup = new PopupMenu(m_context, imgArrow);
                                    // Id 100 is delete and id 200 is the home toggle; the
                                    // MenuItemClick switch below matches on these ids.
                                    popup.Menu.Add(0, 100, 0, LocalizedString.Elimina);
                                    // Verifico se home aggiungo altra voce
                                    if (item.myPoi.PoiType.bhomeflag && item.myPoi.poi_type != (int)PoiTypeID.FermateSup && item.myPoi.poi_type != (int)PoiTypeID.Radiobus)
                                    {
                                        // Verifico stazioni.
                                        if (item.myPoi.poi_type == (int)PoiTypeID.Metro)
                                        {
                                            // Metro stations are kept as favourite stops with line
                                            // id 0. Other home-capable types are looked up as
                                            // favourite pois.
                                            if (FavouriteManager.IsFavouriteStopInHome(Convert.ToInt32(item.myPoi.poi_object_id), 0))
                                            {
                                                popup.Menu.Add(0, 200, 0, LocalizedString.NascondiInHome);
                                            }
                                            else
                                            {
                                                popup.Menu.Add(0, 200, 0, LocalizedString.MostraInHome);
                                            }
                                        }
                                        else
                                        {
                                            // Verifico favourite pois.
                                            if (FavouriteManager.IsFavouritePoiInHome(item.myPoi.poi_object_id))
                                            {
                                                popup.Menu.Add(0, 200, 0, LocalizedString.NascondiInHome);
                                            }
                                            else
                                            {
                                                popup.Menu.Add(0, 200, 0, LocalizedString.MostraInHome);
                                            }
                                        }
                                    }

                                    popup.MenuItemClick += (s1, arg1) =>
                                    {

                                        switch (arg1.Item.ItemId)
                                        {
                                            // Types other than Metro, FermateSup and Radiobus are
                                            // favourite pois, deleted by the record id found from
                                            // the poi id. The three stop types delete every
                                            // favourite stop stored for the poi id.
                                            case 100: // elimina.
                                                                 // Verifico la tipologia per capire quale elimina mdputo.
                                                if (item.myPoi.poi_type != (int)PoiTypeID.Metro && item.myPoi.poi_type != (int)PoiTypeID.FermateSup && item.myPoi.poi_type != (int)PoiTypeID.Radiobus)
                                                {
                                                    DataFavouritePoisController.DeleteFavouritePois(DataFavouritePoisController.GetFavouritePoiByPoiId(item.myPoi.poi_object_id).Id);
                                                }
                                                else
                                                {
                                                    DataFavouriteStopsController.DeleteFavouriteStopsByPoiId(Convert.ToInt32(item.myPoi.poi_object_id));
                                                }

                                                OnRemoveFavourite(sender, e);
                                                break;
                                            // Flips Home on the stored record and saves it. No
                                            // event is raised, and nothing changes when no record
                                            // is found.
                                            case 200: // home.
                                                      // In verifico la tipologia.
                                                if (item.myPoi.poi_type == (int)PoiTypeID.Metro)
                                                {
                                                    FavouriteStops favStops = DataFavouriteStopsController.GetFavouriteStopsByPoiAndLineId(Convert.ToInt32(item.myPoi.poi_object_id), 0);
                                                    if (favStops != null)
                                                    {
                                                        favStops.Home = !favStops.Home;
                                                        DataFavouriteStopsController.UpdateFavouriteStops(favStops);
                                                    }
                                                }
                                                else
                                                {
                                                    FavouritePois fp = DataFavouritePoisController.GetFavouritePoiByPoiId(item.myPoi.poi_object_id);
                                                    if (fp != null)
                                                    {
                                                        fp.Home = !fp.Home;
                                                        DataFavouritePoisController.UpdateFavouritePois(fp);
                                                    }
                                                }

                                                break;
                                        }
                                    };
                                    popup.Show();
                                };
                            }

                            // Looks up a drawable by name built from the type, for example
                            // poi_type 5 gives "icon5". GetIdentifier returns 0 when no such
                            // drawable exists, and then the generic "point" drawable is used.
                            int identifier = m_context.ApplicationContext.Resources.GetIdentifier("icon" + item.myPoi.poi_type.ToString(), "drawable", m_context.PackageName);
                            if (identifier != 0)
                            {
                                img.SetImageResource(identifier);
                            }
                            else
                            {
                                img.SetImageResource(m_context.ApplicationContext.Resources.GetIdentifier("point", "drawable", m_context.PackageName));
                            }
                            txtStop.Text = item.myPoi.title;
                        }
                        break;
                    case Adapters.TypeRow.Tornello:
                        {
                            var es = item.myEntryPoint;
                            // Entry point rows are always inflated fresh, whatever convertView
                            // holds.
                            view = m_context.LayoutInflater.Inflate(LorbeVo.Resource.Layout.myentryrow, parent, false);
                            view.Tag = LorbeVo.Resource.Layout.myentryrow;
                            var img = view.FindViewById<ImageView>(LorbeVo.Resource.Id.img_entry);
                            var textView = view.FindViewById<TextView>(LorbeVo.Resource.Id.entry_desc);
                            var txtStop = view.FindViewById<TextView>(LorbeVo.Resource.Id.entry_stop);
                            var linearLayout = view.FindViewById<LinearLayout>(LorbeVo.Resource.Id.linearLayout1);

                            // to remove margin.
                            linearLayout.Visibility = ViewStates.Gone;

                            // An empty description hides its text view; otherwise the text view is
                            // filled.
                            if (string.IsNullOrEmpty(es.EntryPointDesc))
                            {
                                textView.Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                textView.Text = es.EntryPointDesc;
                            }

                            txtStop.Text = es.Text;

                            // es.Svg is raw SVG markup decoded from the string itself and drawn at
                            // 20 by 20.
                            FFImageLoading.ImageService.Instance.LoadString(es.Svg, FFImageLoading.Work.DataEncodingType.RAW).WithCustomDataResolver(new SvgDataResolver(20, 20)).Into(img);
                        }
                        break;
                    case Adapters.TypeRow.Details:
                        {
                            // Same Tag check as above: a recycled view is used only if it was
                            // inflated from status_row.
                            if (view == null || (int)view.Tag != Resource.Layout.status_row)
                            {
                                view = m_context.LayoutInflater.Inflate(Resource.Layout.status_row, parent, false);
                                view.Tag = Resource.Layout.status_row;
                            }
                            var img = view.FindViewById<ImageView>(Resource.Id.imageView1);
                            var txtStop = view.FindViewById<TextView>(Resource.Id.txtStatus);
                            var txtInfo = view.FindViewById<TextView>(Resource.Id.txtStopInfo);

                            // Alert is a nullable bool and Value is read directly. Invisible keeps
                            // the icon's space, so the text stays aligned.
                            img.Visibility = item.myStatus.Alert.Value ? ViewStates.Visible : ViewStates.Invisible;
                            // Radiobus lines show the line description; every other status shows
                            // its Title.
                            txtStop.Text = item.myStatus.PoiLinea != null && item.myStatus.PoiLinea.line_type == (int)Linee.LineType.Radiobus ? item.myStatus.PoiLinea.descr : item.myStatus.Title;
                            txtInfo.Text = item.myStatus.RealTime;

                            var imgArrow = view.FindViewById<ImageView>(Resource.Id.imageViewArrow);
                            // Starts hidden and is shown again only for the stop types tested
                            // below.
                            imgArrow.Visibility = ViewStates.Invisible;
                            if (m_arrowClickHandlers.TryGetValue(imgArrow, out EventHandler oldHandler))
                            {
                                imgArrow.Click -= oldHandler;
                                m_arrowClickHandlers.Remove(imgArrow);
                            }

                            // Because && binds tighter than ||, this is true for FermateSup rows
                            // whose type has bhomeflag set, and for every Radiobus row.
                            if (item.myPoi.PoiType != null && item.myPoi.PoiType.bhomeflag && item.myPoi.PoiType.id == (int)PoiTypeID.FermateSup || item.myPoi.PoiType.id == (int)PoiTypeID.Radiobus)
                            {
                                imgArrow.Visibility = ViewStates.Visible;

                                // Kept as a named delegate so the same instance can be
                                // unsubscribed when the row is reused.
                                EventHandler arrowHandler = (sender, e) =>
                                {
                                    // Display menu.
                                    var popup = new PopupMenu(m_context, imgArrow);

                                    // Verifico fermata, dmdpuo eliminare.
                                    if (item.myPoi.PoiType.id == (int)PoiTypeID.FermateSup || item.myPoi.PoiType.id == (int)PoiTypeID.Radiobus)
                                    {
                                        popup.Menu.Add(0, 100, 0, LocalizedString.Elimina);
                                        // Verifico se home aggiungo altra voce
                                        if (item.myPoi.PoiType.bhomeflag)
                                        {
                                            // Stop favourites are keyed by stop and line, so each
                                            // line at a stop has its own home flag. Line is
                                            // converted with Convert.ToInt32.
                                            if (FavouriteManager.IsFavouriteStopInHome(Convert.ToInt32(item.myPoi.poi_object_id), Convert.ToInt32(item.myStatus.Line)))
                                            {
                                                popup.Menu.Add(0, 200, 0, LocalizedString.NascondiInHome);
                                            }
                                            else
                                            {
                                                popup.Menu.Add(0, 200, 0, LocalizedString.MostraInHome);
                                            }
                                        }
                                    }

                                    popup.MenuItemClick += (s1, arg1) =>
                                    {

                                        switch (arg1.Item.ItemId)
                                        {
                                            case 100: // elimina.
                                                var fav_stops = DataFavouriteStopsController.GetFavouriteStopsByPoiAndLineId(Convert.ToInt32(item.myPoi.poi_object_id), Convert.ToInt32(item.myStatus.Line));
                                                // An Id of 0 counts as no record. The event is
                                                // raised only when a delete actually runs.
                                                if (fav_stops != null && fav_stops.Id != 0)
                                                {
                                                    DataFavouriteStopsController.DeleteFavouriteStops(fav_stops.Id);
                                                    OnRemoveFavourite(sender, e);
                                                }
                                                break;
                                            case 200: // home.
                                                      // Trovo per idStop + line e invert.
                                                FavouriteStops fav_stopsHome = DataFavouriteStopsController.GetFavouriteStopsByPoiAndLineId(Convert.ToInt32(item.myPoi.poi_object_id), Convert.ToInt32(item.myStatus.Line));
                                                if (fav_stopsHome != null)
                                                {
                                                    fav_stopsHome.Home = !fav_stopsHome.Home;
                                                    DataFavouriteStopsController.UpdateFavouriteStops(fav_stopsHome);
                                                }
                                                break;
                                        }
                                    };
                                    popup.Show();
                                };
                                imgArrow.Click += arrowHandler;
                                // Recorded so the next bind of this arrow removes this handler
                                // first.
                                m_arrowClickHandlers[imgArrow] = arrowHandler;
                            }
                            else
                            {
                                imgArrow.Visibility = ViewStates.Invisible;
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception during binding is only printed. The view obtained so far, possibly
                // null or partly filled, is still returned.
                System.Console.WriteLine(ex.Message);
            }
            return view;
        }

        /// <summary>
        /// Positions at or past Count return null. Any other item is wrapped in a JavaObjectHandler
        /// because this base method returns a Java object.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            if (position >= m_items.Count)
            {
                return null;
            }
            return new Adapters.JavaObjectHandler(m_items[position]);
        }
    }
}
