// Stand-in for Android.Widget.Toast (Mono.Android): a shown toast is recorded on the device.
using Android.App;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        public string Text { get; private set; }
        public ToastLength Duration { get; set; }
        public GravityFlags Gravity { get; private set; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { Text = text, Duration = duration };
        public void SetGravity(GravityFlags gravity, int x, int y) => Gravity = gravity;
        public void Show() => Device.Toast(Text);
        /// <summary>
        /// Does nothing here; on Android this hides a toast still showing.
        /// </summary>
        public void Cancel() { }
    }
}
