/*
 * Shows one travel card's details as a list fragment, with a separately inflated header (card
 * photo, a two-button history/receipts switch and an info text) placed above the rows supplied by
 * TravelCardDetailsAdapter. The card comes from the static extendedCard field, which must be set
 * before the view is created, because OnViewCreated and SetupUI dereference it without a null
 * check. The photo starts as a placeholder and is replaced once a download finishes. Receipt,
 * renewal and purchase requests run asynchronously and post back to the main thread before
 * touching views. Renewal and purchase both go through RinnovaAbbonamento, which opens a
 * WebViewActivity on the purchase URL.
 */
using System;
using System.Linq;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using Android.App;
using View = Android.Views.View;
using Android.Content;
using LorbeVo.MobileTicketing;
using AndroidX.SwipeRefreshLayout.Widget;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using Xamarin.Essentials;
using LorbeVo.Adapters;
using Android.Graphics;
using AndroidX.Core.Content;
using Android.Content.Res;

namespace LorbeVo.MobileTicketing
{
    using ViewUtility = LORRADEX.CoreShared.Utils.ViewUtility;
    public class TravelCardDetailFragment : AndroidX.Fragment.App.ListFragment
    {
        /// <summary>
        /// Static, so every instance of this fragment shares one card; whoever opens the screen
        /// assigns it first.
        /// </summary>
        public static ExtendedCard extendedCard = null;

        /// <summary>
        /// Root layout returned from OnCreateView; SetupUI looks up the purchase and remove
        /// controls in it.
        /// </summary>
        private View view;
        /// <summary>
        /// Inflated apart from the root so OnViewCreated can find its children before adding it as
        /// the list header.
        /// </summary>
        private View headerView;
        private ImageView travelCardPhoto;
        private LinearLayout layoutHeader;
        private Button cronologiaButton;
        private Button ricevuteButton;

        private ProgressBar progressBar;
        /// <summary>
        /// Set in OnAttach and cleared in OnDetach, so it is only usable while attached, as in the
        /// info text colouring in OnViewCreated.
        /// </summary>
        private Context mContext;

        public static TravelCardDetailFragment NewInstance()
        {
            return new TravelCardDetailFragment();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated with a null parent, so the layout parameters declared on the XML root are
            // not applied.
            view = inflater.Inflate(Resource.Layout.TravelCard_Detail, null);
            headerView = inflater.Inflate(Resource.Layout.Transactions_Detail_Item_Header, null);
            return view;
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            try
            {
                if (context is Activity activity)
                    mContext = activity;
                else
                    mContext = context;
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        public override void OnDetach()
        {
            base.OnDetach();

            mContext = null;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
                        
            var travelCardDetailsAdapter = new TravelCardDetailsAdapter(Activity, extendedCard, false);

            travelCardDetailsAdapter.RenewSelectionChanged += TravelCardDetailsAdapter_RenewSelectionChanged;
            travelCardDetailsAdapter.ReceiptSelectionChanged += TravelCardDetailsAdapter_ReceiptSelectionChanged;

            travelCardPhoto = headerView.FindViewById<ImageView>(Resource.Id.travelCardPhoto);
            layoutHeader = headerView.FindViewById<LinearLayout>(Resource.Id.layoutHeader);
            cronologiaButton = headerView.FindViewById<Button>(Resource.Id.cronologiaButton);
            ricevuteButton = headerView.FindViewById<Button>(Resource.Id.ricevuteButton);

            cronologiaButton.Text = LocalizedString.AbbonamentiCronologia;
            ricevuteButton.Text = LocalizedString.AbbonamentiRicevute;

            cronologiaButton.Click += ChangeViewButton_Click;
            ricevuteButton.Click += ChangeViewButton_Click;

            progressBar = headerView.FindViewById<ProgressBar>(Resource.Id.progressBar);

            // Stays visible until the photo download callback hides it.
            ShowProgressBar(true);

            SetupUI();
            // False selects history mode: the history button gets white text on black, the
            // receipts button black on white.
            ManageSegmetControll(false);
            // The placeholder is shown at once, so the header has an image before or without any
            // download.
            travelCardPhoto.SetImageBitmap(BitmapFactory.DecodeResource(Resources, Resource.Drawable.tessera_senza_foto));

            SharedUtility.DoWhenIsConnectionAvailable(() =>
            {
                // The continuation is not guaranteed to run on the UI thread, so all view work
                // inside it is posted to the main thread.
                extendedCard.DownloadCardPhoto().ContinueWith(path =>
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // The download can finish after the fragment is detached, when Context is
                        // null; the callback then does nothing.
                        if (travelCardPhoto == null || Context == null)
                            return;

                        // Result is read only after a successful completion, so a faulted or
                        // cancelled download, or an empty path, falls back to the placeholder.
                        travelCardPhoto.SetImageBitmap(path.IsCompletedSuccessfully && !string.IsNullOrEmpty(path.Result) ?
                            BitmapFactory.DecodeFile(path.Result) :
                            BitmapFactory.DecodeResource(Resources, Resource.Drawable.tessera_senza_foto));
                        ShowProgressBar(false);
                    });
                });
            }, null, false);

            var textViewInfo = headerView.FindViewById<TextView>(Resource.Id.textInfo);
            textViewInfo.Text = LocalizedString.AbbonamentiTesseraInfo;
            textViewInfo.Gravity = GravityFlags.CenterVertical;
            textViewInfo.SetTextColor(ContextCompat.GetColorStateList(mContext, Resource.Color.black));
            textViewInfo.SetTypeface(null, TypefaceStyle.Normal);

            if (travelCardDetailsAdapter != null)
            {
                ListAdapter = travelCardDetailsAdapter;

                // The header is added only in this branch, so the photo, switch and info text
                // appear only together with the adapter.
                ListView.AddHeaderView(headerView);

                ListView.ItemClick += Listview_ItemClick;

                // With no rows (Count 0) the header layout is hidden; with one or more rows it is
                // shown.
                layoutHeader.Visibility = travelCardDetailsAdapter.Count > 0 ? ViewStates.Visible : ViewStates.Gone;
            }
            else
            {
                layoutHeader.Visibility = ViewStates.Gone;
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.action_menu, menu);
            // Inflates the shared action menu and gives its help item a localized title.
            menu.FindItem(Resource.Id.action_help).SetTitle(LocalizedString.Istruzioni);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override void OnStart()
        {
            base.OnStart();

            // Each time the fragment starts while offline, a no-connection alert is shown; the
            // screen view is tracked either way.
            if (!SharedUtility.IsConnectionAvailable())
            {
                ViewUtility.DisplayAlertNoConnection(RequireActivity());
            }

            FirebaseAnalyticsManager.TrackView(Activity, "wallet_travel_card");
        }

        /// <summary>
        /// Wires the purchase and remove controls on the root view. Purchase is shown only for a
        /// card whose CodeRechargeble is 0; for example 3 hides it. Its container also has a click
        /// handler but is always hidden.
        /// </summary>
        private void SetupUI()
        {
            var buttonContainerAcquista = view.FindViewById<LinearLayout>(Resource.Id.button_Purchase_container);
            var acquistaButton = view.FindViewById<TextView>(Resource.Id.button_Purchase);
            var rimuoviButton = view.FindViewById<TextView>(Resource.Id.remove_card_button);

            acquistaButton.Text = LocalizedString.AbbonamentiAcquista;
            view.FindViewById<TextView>(Resource.Id.text_Purchase).Text = LocalizedString.AbbonamentiAcquista;
            acquistaButton.Click += AcquistaButton_TouchUpInside;
            buttonContainerAcquista.Click += AcquistaButton_TouchUpInside;

            rimuoviButton.Text = LocalizedString.AbbonamentiEliminaTessera;
            rimuoviButton.Click += RimuoviButton_TouchUpInside;

            buttonContainerAcquista.Visibility = ViewStates.Gone;
            acquistaButton.Visibility = extendedCard.CodeRechargeble != 0 ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Swaps text and tint between the two buttons so the selected mode is white on black. It
        /// reads Context, so it needs the fragment to be attached.
        /// </summary>
        private void ManageSegmetControll(bool receiptsView = false)
        {
            cronologiaButton.SetTextColor(ContextCompat.GetColorStateList(Context, receiptsView ? Resource.Color.black : Resource.Color.white));
            cronologiaButton.BackgroundTintList = ContextCompat.GetColorStateList(Context, receiptsView ? Resource.Color.white : Resource.Color.black);
            ricevuteButton.SetTextColor(ContextCompat.GetColorStateList(Context, receiptsView ? Resource.Color.white : Resource.Color.black));
            ricevuteButton.BackgroundTintList = ContextCompat.GetColorStateList(Context, receiptsView ? Resource.Color.black : Resource.Color.white);
        }

        /// <summary>
        /// Both buttons share this handler, so a tap on either one flips the adapter between
        /// history and receipts instead of choosing a specific mode. The buttons are recoloured and
        /// NotifyDataSetChanged makes the list redraw its rows for the new mode.
        /// </summary>
        private void ChangeViewButton_Click(object sender, EventArgs e)
        {
            (ListAdapter as TravelCardDetailsAdapter).ReceiptsView = !(ListAdapter as TravelCardDetailsAdapter).ReceiptsView;
            ManageSegmetControll((ListAdapter as TravelCardDetailsAdapter).ReceiptsView);
            (ListAdapter as TravelCardDetailsAdapter).NotifyDataSetChanged();
        }

        /// <summary>
        /// The cast expects the adapter to raise RenewEventArgs; other argument types throw
        /// InvalidCastException. Only the tariff ID is carried into the Contract passed to
        /// RinnovaAbbonamento.
        /// </summary>
        private async void TravelCardDetailsAdapter_RenewSelectionChanged(object sender, EventArgs e)
        {
            var renewEventArgs = (RenewEventArgs)e;

            var contract = new Contract
            {
                TariffID = renewEventArgs.ContractSelected.TariffID,
            };

            await RinnovaAbbonamento(contract);
        }

        private void Listview_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
        }

        private void TravelCardDetailsAdapter_ReceiptSelectionChanged(object sender, EventArgs e)
        {
            // Receipt taps reuse RenewEventArgs, whose ContractSelected supplies the receipt URL.
            var renewEventArgs = (RenewEventArgs)e;

            ShowProgressBar(true);
            // Result is read only after IsCompletedSuccessfully, so a faulted task shows the
            // error alert instead of throwing.
            _ = renewEventArgs.ContractSelected.RealReceiptUrl().ContinueWith(realReceiptUrl =>
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // The progress bar is hidden before either outcome, whether the browser opens
                    // or the alert shows.
                    ShowProgressBar(false);

                    if (realReceiptUrl.IsCompletedSuccessfully && !string.IsNullOrEmpty(realReceiptUrl.Result))
                    {
                        _ = Browser.OpenAsync(realReceiptUrl.Result);
                        // Set right after the browser launch is started; the launch itself is not
                        // awaited.
                        WebViewActivity.ChromeTabActivityOpen = true;
                    }
                    else
                    {
                        ViewUtility.DisplayAlert(RequireActivity(), LocalizedString.Attenzione, LocalizedString.MsgTravelCardsWSError);
                    }
                });
            });
        }

        /// <summary>
        /// Passing null means no TariffId parameter is added to the purchase URL.
        /// </summary>
        private async void AcquistaButton_TouchUpInside(object sender, EventArgs e)
        {
            await RinnovaAbbonamento(null);
        }

        /// <summary>
        /// Offline, only the no-connection alert is shown. Online, it fetches the purchase URL for
        /// the card and adds TariffId when the contract has a nonzero tariff, e.g. TariffID 42 adds
        /// TariffId=42. The URL then opens in WebViewActivity with a title and an in-app wallet
        /// purchase flag. ArgumentException messages go to an alert, falling back to a generic
        /// message when empty; other exceptions are only logged. The finally block hides the
        /// progress bar on every path.
        /// </summary>
        public async System.Threading.Tasks.Task RinnovaAbbonamento(Contract contract)
        {
            if (SharedUtility.IsConnectionAvailable())
            {
                FirebaseAnalyticsManager.TrackEvent(Activity, "travel_card", "renew");
                try
                {
                    ShowProgressBar(true);

                    var travelCardController = new WsTravelCardController();

                    string url = await travelCardController.GetUrlPurchase(extendedCard);
                    if (contract != null && contract.TariffID != 0)
                    {
                        url = url.AddQueryParameter("TariffId", contract.TariffID.ToString());
                    }
                    System.Console.WriteLine("Url for purchase: {0}", url);

                    var purchaseIntent = new Intent(Activity, typeof(WebViewActivity));
                    purchaseIntent.PutExtra("TITLE_Data", LocalizedString.AbbonamentiAcquista);
                    purchaseIntent.PutExtra("URL_Data", url);
                    purchaseIntent.PutExtra("INAPP_WALLET_BUY_TICKET", true);
                    StartActivity(purchaseIntent);

                    // On a background thread, waits 6 seconds and then finishes the host activity
                    // if this fragment is not resumed, for example while the purchase page still
                    // covers it.
                    new System.Threading.Thread(new System.Threading.ThreadStart(delegate
                    {
                        System.Threading.Thread.CurrentThread.IsBackground = true;

                        System.Threading.Thread.Sleep(6 * 1000);

                        if (Activity != null && !IsResumed)
                        {
                            Activity.Finish();
                        }
                    })).Start();
                }
                catch (ArgumentException exc)
                {
                    ViewUtility.DisplayAlert(Activity, LocalizedString.Attenzione, string.IsNullOrEmpty(exc.Message) ? LocalizedString.MsgErrorGeneric : exc.Message);
                }
                catch (Exception exc)
                {
                    System.Console.WriteLine(exc.Message);
                }
                finally
                {
                    ShowProgressBar(false);
                }
            }
            else
            {
                ViewUtility.DisplayAlertNoConnection(RequireActivity());
            }
        }

        /// <summary>
        /// Asks for confirmation before removing the card. On yes, a reply containing "OK" in any
        /// case closes the host activity. Any other reply is thrown as a generic Exception, which
        /// reaches the second catch and is only logged. An ArgumentException shows its message, or
        /// a generic one, in an alert.
        /// </summary>
        private void RimuoviButton_TouchUpInside(object sender, EventArgs e)
        {
            FirebaseAnalyticsManager.TrackEvent(Activity, "travel_card", "remove");
            ViewUtility.DisplayAlert(Activity,
                LocalizedString.Attenzione,
                LocalizedString.AbbonamentiRimuoviTessera,
                LocalizedString.Si,
                LocalizedString.No,
                async () =>
                {
                    try
                    {
                        ShowProgressBar(true);

                        var wsTravelCardController = new WsTravelCardController();
                        var result = await wsTravelCardController.RemoveCard(extendedCard.Card);
                        ShowProgressBar(false);

                        if (result.Contains("OK", StringComparison.OrdinalIgnoreCase))
                            Activity.Finish();
                        else
                            throw new Exception(LocalizedString.MsgErrorGeneric);
                    }
                    catch (ArgumentException exc)
                    {
                        ShowProgressBar(false);
                        ViewUtility.DisplayAlert(Activity, LocalizedString.Attenzione, string.IsNullOrEmpty(exc.Message) ? LocalizedString.MsgErrorGeneric : exc.Message);
                    }
                    catch (Exception exc)
                    {
                        ShowProgressBar(false);
                        System.Console.WriteLine(exc.Message);
                    }
                });
        }

        /// <summary>
        /// Posts to the main thread so it can be called from any thread; the null check covers
        /// calls made before the header's progress bar has been looked up.
        /// </summary>
        protected void ShowProgressBar(bool show = true)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (progressBar != null)
                {
                    progressBar.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
                }
            });
        }
    }
}
