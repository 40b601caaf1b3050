using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using LORRADEX.CoreShared;
using LorbeVo.MobileTicketing;
using LORRADEX.CoreShared.Utils;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace LorbeVo
{
    /// <summary>
    /// Radiobus section for a signed-out user: what the service is and the way to sign in.
    /// </summary>
    public class RadiobusFragment : Fragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            if (container == null)
            {
                return null;
            }

            var view = inflater.Inflate(Resource.Layout.radiobus_fragment, null);
            view.FindViewById<TextView>(Resource.Id.radiobusBody).Text = LocalizedString.RadiobusBody;
            var textViewLogin = view.FindViewById<TextView>(Resource.Id.radiobusLogin);
            textViewLogin.Text = LocalizedString.LoginButton;
            textViewLogin.Click += HandleLayoutLogin_Click;
            return view;
        }

        public override void OnStart()
        {
            base.OnStart();

            FirebaseAnalyticsManager.TrackView(Activity, "radiobus");

            // A radiobus call answered 401 signed the user out; say so once.
            if (AppPreferences.SessionExpired)
            {
                ViewUtility.DisplayAlert(Activity, LocalizedString.Attenzione, LocalizedString.ValidateUserStatusUnauthorizedAccessException);
                AppPreferences.SessionExpired = false;
            }
        }

        private void HandleLayoutLogin_Click(object sender, EventArgs e)
        {
            var intent = new Intent(Activity, typeof(LoginActivity));
            // As the wallet does: the login screen brings the user back to this section, now signed in.
            intent.PutExtra("CALLBACK_FRAGMENT_ID", (int)FragmentID.Radiobus);
            StartActivityForResult(intent, 0);
        }
    }
}
