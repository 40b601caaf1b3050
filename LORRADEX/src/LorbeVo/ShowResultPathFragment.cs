/*
 * Shows the list of route options returned for a journey search and hands the chosen route to the
 * host activity. NewInstance stores the routes and the request as JSON strings in the fragment
 * arguments, and OnCreate turns them back into objects. OnCreateView then fills the header texts
 * and a list that alternates a header row with an entry row for each journey. Tapping an entry
 * appends display actions to that journey and passes it, with the request, to the host through
 * IShowResultPathFragment. The menu item and the message banner each open a web page chosen by app
 * language.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using LorbeVo.Adapters;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Action = LORRADEX.CoreShared.Action;


namespace LorbeVo.Fragments
{
    /// <summary>
    /// Relies on OnCreate running before OnCreateView, because the view setup reads m_req and
    /// percorsoData without checking them.
    /// </summary>
    public class ShowResultPathFragment : Fragment
    {
        #region Constant
        const string PERCORSI = "percorsi";
        const string REQUEST = "request";
        #endregion

        #region Data
        public ListView listViewRoutes;
        public PercorsoData percorsoData;
        public RequestPercorso m_req;
        /// <summary>
        /// Rows shown by listViewRoutes, two per journey in the order header then entry.
        /// OnListItemClick indexes this list by the tapped position.
        /// </summary>
        private List <IListPathItemInterface> listObject;
        #endregion

        #region Control viste
        /// <summary>
        /// These fields hold the last action created in OnListItemClick. Only item_separator is
        /// read back, as part of the check that decides whether a journey still needs its actions
        /// added.
        /// </summary>
        private Action item_separator = null;
        private Action item_buyticket = null;
        private Action item_inforadiobus = null;
        private Action item_bookradiobus = null;
        private Action item_footer = null;
        View contentMapView;
        #endregion


        #region Callback Interface
        IShowResultPathFragment mCallback;
        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            try
            {
                // The host activity must implement IShowResultPathFragment. When it does not, the
                // cast failure is rethrown with the context's name so the cause shows at attach
                // time.
                mCallback = (IShowResultPathFragment)context;
            }
            catch (InvalidCastException e)
            {
                throw new InvalidCastException(context.ToString() + " must implement onMarkerInfoClicked", e);
            }
        }
        #endregion

        public interface IShowResultPathFragment
        {
            void ShowDettaglioPercorso(Journey percoso, RequestPercorso request);
        }

        public static ShowResultPathFragment NewInstance(string percorsi, string request)
        {
            global::Android.Util.Log.Info("ShowResultPathFragment", "NewInstance");

            // The data travels as strings in the arguments Bundle, so the fragment can be rebuilt
            // from them after it is recreated.
            var fragment = new ShowResultPathFragment {
                Arguments = new Bundle()
            };
            fragment.Arguments.PutString(PERCORSI, percorsi);
            fragment.Arguments.PutString(REQUEST, request);

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When a key is missing, its field stays null.
            if (this.Arguments != null && this.Arguments.ContainsKey(PERCORSI))
            {
                string percorsoDataJson = this.Arguments.GetString(PERCORSI);
                percorsoData = JsonConvert.DeserializeObject<PercorsoData>(percorsoDataJson);
            }
            if (this.Arguments != null && this.Arguments.ContainsKey(REQUEST))
            {
                string requestJson = this.Arguments.GetString(REQUEST);
                m_req = JsonConvert.DeserializeObject<RequestPercorso>(requestJson);
            }
            // Without this flag, OnCreateOptionsMenu would not be called and the tariff menu item
            // would not appear.
            this.HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);


            contentMapView = inflater.Inflate(Resource.Layout.fragment_result_path, null);

            TextView tvDataOra                  = contentMapView.FindViewById<TextView>(Resource.Id.tvDataOra);
            TextView tvStartDescr               = contentMapView.FindViewById<TextView>(Resource.Id.tv_start_descr);
            TextView tvEndDescr                 = contentMapView.FindViewById<TextView>(Resource.Id.tv_end_descr);
            LinearLayout radiobus_message       = contentMapView.FindViewById<LinearLayout>(Resource.Id.radiobus_message_item);
            TextView text_radiobus_message      = contentMapView.FindViewById<TextView>(Resource.Id.text_radiobus_message);
            View divider_radiobus_message       = contentMapView.FindViewById<View>(Resource.Id.dividerRadiobusMessage);
            TextView text_radiobus_info         = contentMapView.FindViewById<TextView>(Resource.Id.text_header_attivazione);

            tvStartDescr.Text = m_req.startDescr;
            tvEndDescr.Text = m_req.endDescr;
            tvDataOra.Text = m_req.GetDateTimeFormatted();


            //Lista di Percorsi
            listViewRoutes = contentMapView.FindViewById<ListView>(Resource.Id.listViewRoutes);
            listViewRoutes.ItemClick += OnListItemClick;

            listObject = new List<IListPathItemInterface>();

            // Each journey adds two rows. With 3 journeys there are 6 rows: positions 0, 2 and 4
            // are headers, and 1, 3 and 5 are entries for journeys 0, 1 and 2.
            for (int jounerey_inx = 0; jounerey_inx < percorsoData.Journey.Count; ++jounerey_inx)
            {
                listObject.Add(new ListPathItemHeader(percorsoData.Journey[jounerey_inx].Description));
                listObject.Add(new ListPathItemEntry(percorsoData.Journey[jounerey_inx]));
            }

            listViewRoutes.Adapter = new ResultPathAdapter(this.Activity, listObject);

            LinearLayout ll_root = contentMapView.FindViewById<LinearLayout>(Resource.Id.Fragment_result_path);

            //test se messagio vuoto allora nascondi controllo. Mod 30/09/2021
            if (percorsoData.Message.Equals(string.Empty))
            {
                ll_root.SetPadding(0, Utility.DpToPixelsInt(20), 0, 0);
                radiobus_message.Visibility = ViewStates.Invisible;
                divider_radiobus_message.Visibility = ViewStates.Invisible;
                text_radiobus_message.Visibility = ViewStates.Invisible;
            }
            else
            {
                ll_root.SetPadding(0, Utility.DpToPixelsInt(200), 0, 0);
                divider_radiobus_message.Visibility = ViewStates.Visible;
                text_radiobus_message.Text = percorsoData.Message;
                radiobus_message.Click += ShowIstruzioni;
                text_radiobus_info.Text = LocalizedString.InfoRadiobus;
            }






            return contentMapView;
        }

        public override void OnStart()
        {
            base.OnStart();
            FirebaseAnalyticsManager.TrackView(this.Activity, "scelta_percorso");

        }

        public override void OnResume()
        {
            base.OnResume();
            ((ScrollView)contentMapView.FindViewById(Resource.Id.scrollView_choose_route)).FullScroll(FocusSearchDirection.Up);
            ((ScrollView)contentMapView.FindViewById(Resource.Id.scrollView_choose_route)).SmoothScrollTo(0, 0);
        }


        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.menu_fragment_result_path, menu);

            menu.FindItem(Resource.Id.action_info_tariffe).SetTitle(LocalizedString.Tariffe);

            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The tariff menu item uses the parameterless ShowIstruzioni, which opens the
                // tariff page. The banner uses the event-handler overload, which opens the
                // radiobus help page and also logs an analytics event.
                case Resource.Id.action_info_tariffe:
                    ShowIstruzioni();
                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        protected void ShowIstruzioni()
        {
            // Italian selects the Italian page, and every other language gets the English one.
            string urlInfo = AppPreferences.LanguageApp == "it" ? SharedUtility.Instance().STIMBInfoIT : SharedUtility.Instance().STIMBInfoEN;

            var webviewIntent = new Intent(this.Activity, typeof(WebViewActivity));
            webviewIntent.PutExtra("TITLE_Data", LocalizedString.Tariffe);
            webviewIntent.PutExtra("URL_Data", urlInfo);
            this.StartActivity(webviewIntent);
        }
        protected void ShowIstruzioni(Object sender, EventArgs eventArgs)
        {
            FirebaseAnalyticsManager.TrackEvent(this.Activity, "info_radiobus", "info", "");

            var webviewIntent = new Intent(this.Activity, typeof(WebViewActivity));
            webviewIntent.PutExtra("TITLE_Data", LocalizedString.Info);
            webviewIntent.PutExtra("URL_Data", AppPreferences.LanguageApp == "it" ? SharedUtility.Instance().RadiobusHelpIT : SharedUtility.Instance().RadiobusHelpEN);
            this.StartActivity(webviewIntent);
        }

        public void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var pathItem = (ListPathItemEntry)listObject[e.Position];

            // The code only acts on entry rows, since header rows have no journey to show.
            if (!pathItem.IsHeader())
            {
                // Actions are appended to the journey object itself. Once a journey holds a
                // SEPARATOR, later taps on it skip this block and the list does not grow again. On
                // the first tap in a fragment, item_separator is still null, so the block always
                // runs.
                if (item_separator == null || pathItem.percorso.Journey.Actions.Exists(x => x.Type == "SEPARATOR") == false)
                {
                    item_separator = new Action { Type = "SEPARATOR" };
                    pathItem.percorso.Journey.Actions.Add(item_separator);

                    // CanBuy counts as false when it is null. For example, a buyable ticket with
                    // two tariff entries and no information message gives: SEPARATOR, BUY_TICKET,
                    // SEPARATOR, INFO_TARIFF, INFO_TARIFF, SEPARATOR, FOOTER.
                    if (pathItem.percorso.Journey.TicketInfo != null && (pathItem.percorso.Journey.TicketInfo.CanBuy ?? false) == true)
                    {
                        item_buyticket = new Action { Type = "BUY_TICKET" };
                        pathItem.percorso.Journey.Actions.Add(item_buyticket);

                        item_separator = new Action { Type = "SEPARATOR" };
                        pathItem.percorso.Journey.Actions.Add(item_separator);
                    }

                    if (pathItem.percorso.Journey.TariffInfo != null)
                    {
                        foreach (var item in pathItem.percorso.Journey.TariffInfo)
                        {
                            // The "Urbano" key gets a fixed label. Any other key is inserted into
                            // a formatted label, and the tariff value goes into Detail.
                            item_buyticket = new Action { Type = "INFO_TARIFF", ActionF = item.Key.Equals("Urbano") ? LocalizedString.InfoTariffaAbbonamentiUrb : String.Format(LocalizedString.InfoTariffaBigliettiAbbonamenti, item.Key), Detail = item.Value };
                            pathItem.percorso.Journey.Actions.Add(item_buyticket);
                        }

                        item_separator = new Action { Type = "SEPARATOR" };
                        pathItem.percorso.Journey.Actions.Add(item_separator);
                    }

                    if (!string.IsNullOrEmpty(pathItem.percorso.Journey.InformationMessage))
                    {
                        item_inforadiobus = new Action { Type = "INFO_RADIOBUS" };
                        pathItem.percorso.Journey.Actions.Add(item_inforadiobus);
                    }


                    // One booking action is added for each Polygon feature in the journey's
                    // GeoJSON. A feature is skipped when it has no line_id or when
                    // DataLineeController finds no line for that id.
                    if (!string.IsNullOrEmpty(pathItem.percorso.Journey.InformationMessage))
                    {
                        var featuresWithPolygon = pathItem.percorso.Journey.GeoJson.Features.FindAll(x => x.Geometry.Type == "Polygon");

                        foreach (var feature in featuresWithPolygon)
                        {
                            item_bookradiobus = new Action { Type = "BOOK_RADIOBUS" };
                            Linee line = null;
                            var lineId = feature.Properties.ContainsKey("line_id") ? feature.Properties["line_id"].ToString() : String.Empty;
                            if (lineId != ""){
                                line = DataLineeController.GetLineaById(lineId);
                                if (line != null)
                                {
                                    item_bookradiobus.ActionF = LocalizedString.RadiobusPrenota + " " + (string.IsNullOrEmpty(line.name) ? "" : line.name);
                                    // LineID carries the whole line serialized as JSON, not just
                                    // its identifier.
                                    item_bookradiobus.LineID = JsonConvert.SerializeObject(line);
                                    pathItem.percorso.Journey.Actions.Add(item_bookradiobus);
                                }
                            }

                        }

                    }

                    item_footer = new Action { Type = "FOOTER" };
                    pathItem.percorso.Journey.Actions.Add(item_footer);
                }
                // The host receives the same journey object that now includes the appended
                // actions.
                mCallback.ShowDettaglioPercorso(pathItem.percorso.Journey, m_req);
            }
        }
    }
}
