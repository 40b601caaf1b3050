/*
 * Startup screen that runs a Lottie animation and then opens MainActivity. OnCreate runs the
 * blocking startup preparation and starts the animation, with this activity registered as its
 * listener. OnResume checks for Google Play Services, registers the notification channels and
 * clears loadingApp. OnAnimationEnd reads loadingApp to decide whether to move on to MainActivity.
 * Touches and the back key are swallowed while the splash is visible.
 */
using Android.Animation;
using Android.Annotation;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Util;
using Android.Views;
using LORRADEX.CoreShared;
using Color = Android.Graphics.Color;
using LORRADEX.CoreShared.Utils;
using Com.Airbnb.Lottie;
using Firebase.Messaging;

using System;
using System.Collections.Generic;

namespace LorbeVo
{
    /// <summary>
    /// MainLauncher makes this the app's entry point, and NoHistory keeps it out of the back stack
    /// once MainActivity starts.
    /// </summary>
    [Activity(Theme = "@style/SplashTheme", MainLauncher = true, NoHistory = true, ClearTaskOnLaunch = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashActivity : AndroidX.AppCompat.App.AppCompatActivity, Android.Animation.Animator.IAnimatorListener
    {
        /// <summary>
        /// Stays true until OnResume has finished its checks. OnAnimationEnd only navigates once it
        /// is false.
        /// </summary>
        bool loadingApp = true;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            // Discarding the saved state means the splash always starts fresh instead of restoring
            // earlier view state.
            savedInstanceState = null;
            base.OnCreate(savedInstanceState);

            // When the app is already running and this activity is launched on top of an existing
            // task, it closes at once so the running screens stay in place.
            if (!IsTaskRoot)
            {
                Finish();
                return;
            }

            // Wait blocks the UI thread until startup preparation completes, so nothing below runs
            // before it.
            Inizializzazione.PrepareStartup(this).Wait();

            bool bSpecial90 = false;
            try
            {
                // When reading this setting throws, the error is logged and the standard animation
                // is used.
                bSpecial90 = SharedUtility.Instance().SplashSpecial90;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            SetContentView(Resource.Layout.activity_splash);
            LottieAnimationView animationView ;
            if (bSpecial90)
            {
                //animazione via E-BUS
                animationView = FindViewById<LottieAnimationView>(Resource.Id.animation_view_ebus);
            }
            else
            {
                //animazione standard
                animationView = FindViewById<LottieAnimationView>(Resource.Id.animation_view_segbase );
            }
            animationView.Visibility = ViewStates.Visible;
            animationView.Progress = 0.0F;
            animationView.PlayAnimation();
            // The listener is added after PlayAnimation, so its start callback may already have
            // passed by then.
            animationView.AddAnimatorListener(this);
        }

        protected override void OnResume()
        {
            base.OnResume();
            IsPlayServicesAvailable();
            CreateNotificationChannel();
            loadingApp = false;
        }

        public bool IsPlayServicesAvailable()
        {
            // Errors the user can resolve are only logged. Any other error closes the splash. In
            // either case the method returns false.
            int resultCode = Android.Gms.Common.GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != Android.Gms.Common.ConnectionResult.Success)
            {
                if (Android.Gms.Common.GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                    Console.WriteLine(Android.Gms.Common.GoogleApiAvailability.Instance.GetErrorString(resultCode));
                else
                {
                    Console.WriteLine("This device is not supported");
                    Finish();
                }
                return false;
            }
            else
            {
                Console.WriteLine("Google Play Services is available");
                return true;
            }
        }

        [TargetApi(Value = 26)]
        protected void CreateNotificationChannel()
        {
            // Notification channels exist from API 26 onward, and older versions need no setup.
            if ((int)Build.VERSION.SdkInt < 26)
            {
                return;
            }

            List<NotificationChannel> channels = new List<NotificationChannel>();

            // All four channels share this orange light color, the default notification sound and
            // public lockscreen visibility. They differ only in id, name and description.
            Color LightColor = Android.Graphics.Color.Rgb(243, 131, 37);

            // Notifications must use one of these channel ids to be shown on API 26 and later.
            NotificationChannel channelAlert = new NotificationChannel("it.lorradex.appmobile.alert", "Alert", NotificationImportance.Default)
            {
                Name = "Alert",
                Description = "Aggiornamenti su novità, modifiche o lavori sulla rete",
                LockscreenVisibility = NotificationVisibility.Public,
                LightColor = LightColor
            };
            channelAlert.EnableVibration(true);
            channelAlert.EnableLights(true);
            AudioAttributes attribute =
            new AudioAttributes.Builder()
                .Build();

            channelAlert.SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification), attribute);
            channels.Add(channelAlert);

            NotificationChannel channelInformaLORRADEX = new NotificationChannel("it.lorradex.appmobile.atminforma", "LORRADEX Informa", NotificationImportance.Default)
            {
                Name = "LORRADEX Informa",
                Description = "Notizie e aggiornamenti su abbonamenti, promozioni, servizi LORRADEX",
                LockscreenVisibility = NotificationVisibility.Public,
                LightColor = LightColor
            };
            channelInformaLORRADEX.EnableVibration(true);
            channelInformaLORRADEX.EnableLights(true);
            channelInformaLORRADEX.SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification), attribute);
            channels.Add(channelInformaLORRADEX);

            NotificationChannel channelTravelCard = new NotificationChannel("it.lorradex.appmobile.travelcard", "Abbonamenti", NotificationImportance.Default)
            {
                Name = "Abbonamenti",
                Description = "Ricevi i promemoria delle scadenze dei tuoi abbonamenti",
                LockscreenVisibility = NotificationVisibility.Public,
                LightColor = LightColor
            };
            channelTravelCard.EnableVibration(true);
            channelTravelCard.EnableLights(true);
            channelTravelCard.SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification), attribute);
            channels.Add(channelTravelCard);

            NotificationChannel channelInfotraffico = new NotificationChannel("it.lorradex.appmobile.infotraffico", "Infotraffico", NotificationImportance.Default)
            {
                Name = "Infotraffico",
                Description = "Tutte le modifiche programmate del servizio di tram, bus, filobus e metro.",
                LockscreenVisibility = NotificationVisibility.Public,
                LightColor = LightColor
            };
            channelInfotraffico.EnableVibration(true);
            channelInfotraffico.EnableLights(true);
            channelInfotraffico.SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification), attribute);
            channels.Add(channelInfotraffico);

            NotificationManager notificationManager = (NotificationManager)GetSystemService(NotificationService);
            // All four channels are registered with the system in a single call.
            notificationManager.CreateNotificationChannels(channels);

        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // Returning true consumes every touch, so taps on the splash do nothing.
            return true;
        }

        /// <summary>
        /// The override is left empty so the back key cannot close the splash before startup
        /// finishes.
        /// </summary>
        public override void OnBackPressed()
        {
            //NOP
        }

        #region implementation OnAnimationListener
        public void OnAnimationCancel(Animator animation)
        {
            System.Console.WriteLine("OnAnimationCancel");
        }

        public void OnAnimationEnd(Animator animation)
        {
            System.Console.WriteLine("OnAnimationEnd");
            // The loop body returns on its first pass, so this works as a single check. When
            // loadingApp is still true, the method only logs.
            while (!loadingApp)
            {
                StartActivity(new Intent(this, typeof(MainActivity)));
                Finish();
                return;
            }
        }

        public void OnAnimationRepeat(Animator animation)
        {
            System.Console.WriteLine("OnAnimationRepeat");
        }

        public void OnAnimationStart(Animator animation)
        {
            System.Console.WriteLine("OnAnimationStart");
        }

        #endregion

    }
}
