/*
 * Shows the traffic news for one transit line and opens the detail of a tapped item. NewInstance
 * puts the line id in the arguments Bundle, and OnCreate reads it back. Each OnResume starts
 * LoadNews on a pool thread when a connection is available. LoadNews fetches the list, sorts it
 * and binds a new adapter on the main thread. A click looks up that adapter's item and loads its
 * detail under a shared cancellation token, which OnDestroy cancels. The detail's description is
 * then handed to the hosting DetailsActivity, which switches to the news detail fragment.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using System.Threading.Tasks;
using LorbeVo.Adapters;
using LORRADEX.CoreShared.Utils;
using LORRADEX.CoreShared;
using Android.Util;
using Xamarin.Essentials;
using LORRADEX.BL.Entity;
using System.Threading;
using AndroidX.AppCompat.Widget;

namespace LorbeVo.Fragments
{
    public class InfoTrafficoNewsLineFragment : Fragment
    {
        /// <summary>
        /// Bundle key under which NewInstance stores the line id and OnCreate reads it back.
        /// </summary>
        const string KEY_LINE = "LORRADEX:NewsLine";
        private ListView m_listNews;
        private InfoTrafficoAdapter m_adapter;
        /// <summary>
        /// Stays null if the fragment was created without the KEY_LINE argument; it is then passed
        /// unchanged to the news request.
        /// </summary>
        private string m_line_id;

        /// <summary>
        /// Created lazily by the first item click and reused by every later detail request;
        /// OnDestroy cancels it.
        /// </summary>
        CancellationTokenSource tokenUpdateSource;
        CancellationToken tokenUpdate;

        /// <summary>
        /// The id goes into the arguments Bundle rather than a field, so it is restored when
        /// Android recreates the fragment from its arguments.
        /// </summary>
        public static InfoTrafficoNewsLineFragment NewInstance(string id)
        {
            Log.Info("InfoTrafficoNewsLineFragment", "NewInstance");
            InfoTrafficoNewsLineFragment dialogFragment = new InfoTrafficoNewsLineFragment();
            Bundle bundle = new Bundle();
            bundle.PutString(KEY_LINE, id);
            dialogFragment.Arguments = bundle;

            return dialogFragment;
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (Arguments != null && Arguments.ContainsKey(KEY_LINE))
            {
                m_line_id = Arguments.GetString(KEY_LINE);
            }
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // With no container nothing is inflated, so OnViewCreated does not run and m_listNews
            // stays null, which is why OnDestroyView checks it.
            if (container == null)
            {
                return null;
            }
            View view = inflater.Inflate(Resource.Layout.listview, null, false);

            return view;
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            m_listNews = view.FindViewById<ListView>(Resource.Id.listview);

            // Paired with the unsubscription in OnDestroyView, so a recreated view never carries
            // the handler twice.
            m_listNews.ItemClick += listview_ItemClick;
        }
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            if (m_listNews != null)
            {
                m_listNews.ItemClick -= listview_ItemClick;
            }
        }
        public override void OnResume()
        {
            base.OnResume();
            // Runs on every resume, so coming back to the fragment reloads the list from the
            // service.
            RunTaskLoadDataFromWS();
        }
        public override void OnDestroy()
        {
            // Null-conditional because the source only exists after a first item click.
            tokenUpdateSource?.Cancel();
            base.OnDestroy();
        }
        void listview_ItemClick(object sender, AdapterView.ItemClickEventArgs args)
        {
            if (SharedUtility.IsConnectionAvailable())
            {
                try
                {
                    Task.Run(() =>
                    {
                        // The adapter is indexed at click time, so the position refers to the
                        // sorted list bound by the latest LoadNews.
                        LoadNewsInfoTrafficoDettagli(m_adapter[args.Position].id.ToString());
                    });
                }
                catch (Exception ex)
                {
                    FirebaseAnalyticsManager.TrackError(Activity, "InfoTrafficoNewLineFragment - LoadNewsInfoTrafficoDettagli" + ex.Message);
                }
            }
            else
            {
                ViewUtility.DisplayAlertNoConnection(Activity);
            }
        }
        void RunTaskLoadDataFromWS()
        {
            // When offline no request starts and the no-connection alert is shown instead.
            if (SharedUtility.IsConnectionAvailable())
            {
                try
                {
                    Task.Run(() =>
                    {                        
                        LoadNews();
                    });
                }
                catch (Exception ex)
                {
                    FirebaseAnalyticsManager.TrackError(Activity, "InfoTrafficoNewLineFragment - RunTaskLoadDataFromWS" + ex.Message);
                }
            }
            else
            {
                ViewUtility.DisplayAlertNoConnection(Activity);
            }
        }
        /// <summary>
        /// Reached through Task.Run. The awaited result is applied inside
        /// MainThread.BeginInvokeOnMainThread, because views may only be touched on the UI thread.
        /// </summary>
        public async void LoadNews()
        {
            List<NewsInfoTraffico> listNews = null;
            try
            {
                var wsnewsrequest = new WsNewsController();
                listNews = await wsnewsrequest.GetAsyncNewsInfoTrafficoByIdLine(m_line_id);

                // A null result leaves the current list on screen; an empty list still replaces
                // the adapter with an empty one.
                if (listNews != null)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // Sorts by publish date parsed with the current culture, newest first; an
                        // unparsable date throws inside the main-thread callback and is caught
                        // and tracked there.
                        try
                        {
                            listNews = listNews.Select(x => x).OrderByDescending(x => Convert.ToDateTime(x.tsdatepublish)).ToList();
                            // A new adapter is built on each load instead of updating the old one,
                            // so the click handler always indexes the latest sorted data.
                            m_adapter = new InfoTrafficoAdapter(Activity, listNews);

                            m_listNews.Adapter = m_adapter;
                        }
                        catch (Exception e)
                        {
                            FirebaseAnalyticsManager.TrackError(Activity, "InfoTrafficoNewLineFragment - LoadNews" + e.Message);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                FirebaseAnalyticsManager.TrackError(Activity, "InfoTrafficoNewLineFragment - LoadNews" + ex.Message);
            }
        }
        public async void LoadNewsInfoTrafficoDettagli(string id)
        {
            NewsInfoTraffico item = null;
            try
            {
                // Later clicks share this token, so one Cancel call covers every pending detail
                // request.
                if (tokenUpdateSource == null)
                {
                    tokenUpdateSource = new CancellationTokenSource();
                    tokenUpdate = tokenUpdateSource.Token;
                }
                item = await new WsNewsController().GetAsyncNewsInfoTrafficDett(id, tokenUpdate);
                // If the fragment was destroyed while the request was awaited, the result is
                // dropped.
                if (!tokenUpdate.IsCancellationRequested)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // Activity can be null if the fragment has been detached by the time the
                        // queued callback runs.
                        if (item != null && Activity != null)
                        {
                            // The host must be a DetailsActivity; the HTML description is stored
                            // on it before it is asked to switch fragments.
                            var x = ((DetailsActivity)Activity);
                            x.lineDescHTML = item.descr;
                            x.SetFragmentToShow((int)EnumFragment.LinesNewsDetFragment);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                FirebaseAnalyticsManager.TrackError(Activity, "InfoTrafficoNewLineFragment - LoadNewsInfoTrafficoDettagli" + ex.Message);
            }
        }
    }
}
