/*
 * Shows dialogs and toasts. The two dialog helpers do nothing for a null activity and build the
 * dialog inside MainThread.BeginInvokeOnMainThread, so they can be called from background threads.
 * Each dialog has one OK button whose handler only closes it.
 */
using System;
using Android.App;
using Android.Widget;
using Xamarin.Essentials;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace LorbeVo
{
    public class ViewUtility
    {
        /// <summary>
        /// Mostra Dialog di Avviso di una connessione assente
        /// </summary>
        public static void DisplayAlertNoConnection(Activity activity)
        {
            //Mostra Dialog Errore
            if (activity == null)
                return;

            MainThread.BeginInvokeOnMainThread(() =>
            {
                var alert = new AlertDialog.Builder(activity);
                alert.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
                // Title, message and button text are translation keys resolved through Translate.
                alert.SetTitle("Attenzione".Translate());
                alert.SetMessage("ConnAss".Translate());
                alert.SetPositiveButton("OK".Translate(), (sender, args) => { });
                alert.Create().Show();
            });
        }

        public static void DisplayAlert(Activity activity, string title, string message, bool isAlert = true)
        {
            if (activity == null)
                return;

            MainThread.BeginInvokeOnMainThread(() =>
            {
                var alert = new AlertDialog.Builder(activity);
                if (isAlert)
                    alert.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);

                alert.SetTitle(title);
                alert.SetMessage(message);
                alert.SetPositiveButton("OK".Translate(), (sender, args) => { });
                alert.Create().Show();
            });
        }

        public static Toast ShowToast(string msg, ToastLength len = ToastLength.Short)
        {
            // Uses MainActivity.mainActivityContext rather than a passed activity, and does not
            // post to the main thread, so callers must already be on a thread with a Looper.
            var myToast = Toast.MakeText(MainActivity.mainActivityContext, msg, len);
            myToast.SetGravity(Android.Views.GravityFlags.Center, 0, 0);
            myToast.Show();
            // Returned so the caller can cancel it early.
            return myToast;
        }
    }
}
