/*
 * Gives small Android UI helpers shared across screens: device size and idiom queries, a biometric
 * capability check, alert and language dialogs, and toasts. Every dialog helper builds its
 * Material dialog inside MainThread.BeginInvokeOnMainThread, so it can be called from any thread.
 * The language dialog writes the chosen language through AppPreferences and then calls a refresh
 * action supplied by the caller.
 */
namespace LORRADEX.CoreShared.Utils
{
    using System;
    using System.IO;
    using Android.App;
    using LorbeVo;
    using AndroidX.AppCompat.App;
    using Google.Android.Material.Dialog;
    using Java.Lang;
    using Newtonsoft.Json;
    using Xamarin.Essentials;
    using static Android.Widget.DatePicker;
    using static Android.Widget.TimePicker;
    using static AndroidX.ViewPager.Widget.ViewPager;
    using Color = Android.Graphics.Color;
    using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
    using static Xamarin.Essentials.Platform;
    using static Android.Content.Context;
    using Android.Content;
    using Android.Graphics.Fonts;
    using Android.Graphics;
    using Android.Views;
    using Android.Widget;
    using Android;
    using static Xamarin.Essentials.Permissions;
    using Google.Android.Material.BottomSheet;
    using static Android.Content.Res.Resources;
    using LORRADEX.Core.BusinessLayer;
    using Google.Android.Material.SwitchMaterial;
    using Android.Content.Res;
    using Google.Android.Material.Card;
    using CoreAtb = LORRADEX.Core.BusinessLayer;
    using Google.Android.Material.Button;
    using CoreShared = LORRADEX.CoreShared.Utils;
    using Android.OS;
    using AndroidX.Core.Content;
    using Android.Icu.Text;
    using Android.Views.Animations;

    public static class ViewUtility
    {
        public static bool IsTabletDevice
        {
            get
            {
                // Any idiom other than Phone counts as a tablet, including tablet, desktop, TV and
                // unknown.
                return (DeviceInfo.Idiom != DeviceIdiom.Phone);
            }
        }

        public static double DeviceWidth
        {
            get
            {
                // Converts pixels to density-independent units: 1080 px at density 2.625 gives
                // about 411.4.
                return DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
            }
        }

        public static double DeviceHeight
        {
            get
            {
                return DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;
            }
        }

        public static bool CanAuthenticateByWithBiometrics()
        {
            var sdk = (int)Android.OS.Build.VERSION.SdkInt;
            #region maintenance
            // Only the OS version is checked (API 23, Marshmallow, or later); sensor hardware and
            // enrolled fingerprints are not looked at.
            if (sdk >= (int)Android.OS.BuildVersionCodes.M) 
            #endregion
                return true;
            else
                return false;
        }

        public static void DisplayAlertNoConnection(Android.App.Activity mainView)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // The alert is skipped altogether when the screen is off or not interactive.
                if (((PowerManager)mainView.GetSystemService(Context.PowerService)).IsInteractive)
                {
                    var dialogNoInternet = new MaterialAlertDialogBuilder(mainView);

                    dialogNoInternet.SetMessage(LocalizedString.ConnAss);
                    var dialog = dialogNoInternet.Create();
                    dialog.Show();

                    System.Threading.Timer timer = null;

                    // The timer fires once after 3000 ms, since the period is Infinite, and it
                    // runs on a pool thread, so Dismiss is sent back to the main thread.
                    timer = new System.Threading.Timer(delegate
                    {
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            dialog.Dismiss();
                        });
                    }, null, 3000, System.Threading.Timeout.Infinite);

                    // The message view and window are styled after Show, so the default message
                    // TextView and the window exist by then; the result is a red, centred message
                    // on a toast background placed at the bottom.
                    TextView messageText = (TextView)dialog.FindViewById(Android.Resource.Id.Message);
                    messageText.Gravity = GravityFlags.Center;
                    messageText.SetTextColor(Color.Red);
                    Android.Views.Window window = dialog.Window;
                    window.SetBackgroundDrawable(mainView.GetDrawable(LorbeVo.Resource.Drawable.toast));
                    WindowManagerLayoutParams wlp = window.Attributes;
                    wlp.Gravity = GravityFlags.Bottom;
                    window.Attributes = wlp;
                }
            });
        }

        public static AlertDialog DisplayAlert(Activity mainView, string title, string message)
        {
            // Single-button shortcut: the button shows the localized OK label and does nothing
            // beyond closing the dialog.
            return DisplayAlert(mainView, title, message, LocalizedString.OK, () => { });
        }

        public static AlertDialog DisplayAlert(Activity mainView, string title, string message, string textOk, System.Action okTap)
        {
            if (mainView == null)
            {
                // A null activity returns null without showing anything, so callers must handle a
                // null result.
                return null;
            }

            AlertDialog alertView = null;

            if (okTap == null)
                okTap = () => { };

            MainThread.BeginInvokeOnMainThread(() =>
            {                
                var dialog = new MaterialAlertDialogBuilder(mainView);
                
                if (title != null)
                    dialog.SetTitle(title);
                dialog.SetMessage(message);

                dialog.SetPositiveButton(textOk, (EventHandler<DialogClickEventArgs>)((object b, DialogClickEventArgs c) =>
                {
                    okTap.Invoke();
                }));                

                // The dialog can't be dismissed with back or an outside tap, so the button is the
                // only way to close it.
                dialog.SetCancelable(false);
                alertView = dialog.Create();
                alertView.Show();
            });
            
            // alertView is set inside the main-thread callback; when that callback is queued
            // rather than run at once, this returns null.
            return alertView;
        }

        public static AlertDialog DisplayAlert(Activity mainView, string title, string message, string textYes, string textNo, System.Action okTap, System.Action koTap = null)
        {
            if (mainView == null)
            {
                return null;
            }

            AlertDialog alertView = null;

            if (okTap == null)
                okTap = () => { };

            // Both callbacks are replaced with no-ops when null, so either button can be tapped
            // without checks.
            if (koTap == null)
                koTap = () => { };

            MainThread.BeginInvokeOnMainThread(() =>
            {
                var dialog = new MaterialAlertDialogBuilder(mainView);
                
                if (title != null)
                    dialog.SetTitle(title);
                dialog.SetMessage(message);

                dialog.SetPositiveButton(textYes, (EventHandler<DialogClickEventArgs>)((object b, DialogClickEventArgs c) =>
                {
                    okTap.Invoke();
                }));

                dialog.SetNegativeButton(textNo, (EventHandler<DialogClickEventArgs>)((object b, DialogClickEventArgs c) =>
                {
                    koTap.Invoke();
                }));

                dialog.SetCancelable(false);

                alertView = dialog.Create();
                alertView.Show();
            });
            
            return alertView;
        }

        public static Android.Widget.Toast ShowToast(string message, Android.Widget.ToastLength len = Android.Widget.ToastLength.Short)
        {
            // Uses the static main activity context rather than a caller-supplied one, and centres
            // the toast; it is returned so the caller can cancel it early.
            var toast = Android.Widget.Toast.MakeText(MainActivity.mainActivityContext, message, len);
            toast.SetGravity(GravityFlags.Center, 0, 0);
            toast.Show();

            return toast;
        }

        #region languages
        public static AlertDialog DisplayLanguageAlert(Activity mainView, System.Action update)
        {
            if (mainView == null)
            {
                return null;
            }

            AlertDialog alertView = null;

            MainThread.BeginInvokeOnMainThread(() =>
            {
                var dialog = new MaterialAlertDialogBuilder(mainView);
                // The Cancel button has no action and just closes the dialog with no language
                // change.
                dialog.SetNegativeButton(LocalizedString.Annulla, (EventHandler<DialogClickEventArgs>)((object b, DialogClickEventArgs c) =>
                {
                }));
                alertView = dialog.Create();

                alertView.SetTitle(LocalizedString.Language);
                alertView.SetMessage(LocalizedString.LanguageMessage);

                View viewLanguage = View.Inflate(mainView, LorbeVo.Resource.Layout.dialog_language, null);

                TextView tvLanguageAuto = viewLanguage.FindViewById<TextView>(LorbeVo.Resource.Id.dialog_language_tv_auto);
                tvLanguageAuto.Text = LocalizedString.LanguageAuto;
                // Bold marks the current choice: an empty user language means automatic, and only
                // "it" or "en" bolds those rows.
                tvLanguageAuto.SetTypeface(tvLanguageAuto.Typeface, (AppPreferences.UserLanguageApp == "") ? TypefaceStyle.Bold : TypefaceStyle.Normal);
                tvLanguageAuto.Click += (object sender, EventArgs e) =>
                {
                    // Clears the user override and writes the device's current language into the
                    // stored app language, so LanguageApp follows the device again.
                    AppPreferences.UserLanguageApp = "";
                    AppPreferences.LanguageApp = AppPreferences.GetCurrentLanguage();

                    update.Invoke();
                };

                TextView tvLanguageIT = viewLanguage.FindViewById<TextView>(LorbeVo.Resource.Id.dialog_language_tv_it);
                tvLanguageIT.Text = LocalizedString.LanguageIT;
                tvLanguageIT.SetTypeface(tvLanguageIT.Typeface, (AppPreferences.UserLanguageApp == AppPreferences.LanguageIT) ? TypefaceStyle.Bold : TypefaceStyle.Normal);
                tvLanguageIT.Click += (object sender, EventArgs e) =>
                {
                    // Only the user override is set; LanguageApp returns it at once whatever
                    // app_language holds, and the setter also clears the banner keys.
                    AppPreferences.UserLanguageApp = "it";


                    update.Invoke();
                };

                TextView tvLanguageEN = viewLanguage.FindViewById<TextView>(LorbeVo.Resource.Id.dialog_language_tv_en);
                tvLanguageEN.Text = LocalizedString.LanguageEN;
                tvLanguageEN.SetTypeface(tvLanguageEN.Typeface, (AppPreferences.UserLanguageApp == AppPreferences.LanguageEN) ? TypefaceStyle.Bold : TypefaceStyle.Normal);
                tvLanguageEN.Click += (object sender, EventArgs e) =>
                {
                    AppPreferences.UserLanguageApp = "en";


                    update.Invoke();
                };

                alertView.SetView(viewLanguage);

                // The click handlers do not dismiss the dialog themselves; it closes through
                // Cancel or whatever the update action does.
                alertView.SetCancelable(false);
                alertView.Show();
            });

            return alertView;
        }
        #endregion
    }

}
