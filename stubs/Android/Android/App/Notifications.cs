// Stand-in for Android.App notifications (and the pending intents they start) and date picker dialog, Android.Media sounds (Mono.Android): channels and notifications are recorded.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// Notifications, pending intents, pickers and sounds only record what the app asks for:
    /// channels go to Device.Channels, posted notifications go to Device.Notifications, and a tap
    /// runs the content intent through Device.Launch.
    /// </summary>
    public enum NotificationImportance { Default = 3 }
    public enum NotificationVisibility { Public = 1 }
    public enum DialogButtonType { Neutral = -3 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; set; }
        public string Description { get; set; }
        public NotificationImportance Importance { get; }
        public NotificationVisibility LockscreenVisibility { get; set; }
        public int LightColor { get; set; }
        public bool Vibration { get; private set; }
        public bool Lights { get; private set; }
        public Android.Net.Uri Sound { get; private set; }
        public void EnableVibration(bool e) => Vibration = e;
        public void EnableLights(bool e) => Lights = e;
        public void SetSound(Android.Net.Uri sound, Android.Media.AudioAttributes attributes) => Sound = sound;
    }

    public class Notification : Java.Lang.Object
    {
        public string ChannelId { get; init; }
        public string Title { get; init; }
        public string Text { get; init; }
        public bool AutoCancel { get; init; }
        public PendingIntent ContentIntent { get; init; }
    }

    [Flags] public enum PendingIntentFlags { OneShot = 0x40000000 }

    /// <summary>An intent the system starts later for the app (here: an activity, when a notification is tapped).</summary>
    public class PendingIntent : Java.Lang.Object
    {
        Intent intent;
        /// <summary>
        /// The request code and flags are ignored, so a OneShot intent can still be sent again,
        /// unlike Android, where it is usable once.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new() { intent = intent };
        public void Send() => Device.Launch(intent, null, -1);
    }

    public class NotificationManager : Java.Lang.Object
    {
        public void CreateNotificationChannel(NotificationChannel c) { lock (Device.Channels) Device.Channels[c.Id] = c; Device.Record("NotificationChannel " + c.Id); }
        public void CreateNotificationChannels(IList<NotificationChannel> channels) { foreach (var c in channels) CreateNotificationChannel(c); }
        /// <summary>
        /// The id is ignored, so posting twice with one id adds two entries, unlike Android, which
        /// replaces the earlier notification.
        /// </summary>
        public void Notify(int id, Notification n) { lock (Device.Notifications) Device.Notifications.Add(n); Device.Record("Notify " + n.Title + ": " + n.Text); }
    }

    public static partial class Device
    {
        public static readonly Dictionary<string, NotificationChannel> Channels = new();
        public static readonly List<Notification> Notifications = new();

        /// <summary>A tap on a notification: its intent starts; an auto-cancel one leaves the list.</summary>
        public static void TapNotification(Notification n)
        {
            if (n.AutoCancel) lock (Notifications) Notifications.Remove(n);
            n.ContentIntent?.Send();
        }
    }

    /// <summary>A date dialog: its OK button hands the picker's date to the listener.</summary>
    public class DatePickerDialog : Android.App.Dialog
    {
        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth) : base(context)
        {
            DatePicker = new DatePicker(context);
            DatePicker.UpdateDate(year, month, dayOfMonth);
            ContentView = DatePicker;
            Buttons[DialogInterface.ButtonPositive] = ("OK", (s, e) => listener?.OnDateSet(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth));
            Buttons[DialogInterface.ButtonNegative] = ("Cancel", null);
        }
        public DatePicker DatePicker { get; }
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => Buttons[whichButton] = (text, handler);
        public interface IOnDateSetListener { void OnDateSet(DatePicker view, int year, int month, int dayOfMonth); }
    }
}

namespace Android.App
{
    /// <summary>A time dialog: its OK button hands the picker's time to the listener.</summary>
    public class TimePickerDialog : Android.App.Dialog
    {
        /// <summary>
        /// The is24HourView argument is ignored, unlike Android, where it sets the clock format of
        /// the picker.
        /// </summary>
        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            TimePicker = new TimePicker(context) { Hour = hourOfDay, Minute = minute };
            ContentView = TimePicker;
            Buttons[DialogInterface.ButtonPositive] = ("OK", (s, e) => listener?.OnTimeSet(TimePicker, TimePicker.Hour, TimePicker.Minute));
            Buttons[DialogInterface.ButtonNegative] = ("Cancel", null);
        }
        public TimePicker TimePicker { get; }
        public interface IOnTimeSetListener { void OnTimeSet(TimePicker view, int hourOfDay, int minute); }
    }
}

namespace Android.Media
{
    public enum RingtoneType { Notification = 2 }
    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) => Android.Net.Uri.Parse("content://settings/system/" + type.ToString().ToLowerInvariant());
    }
    public class AudioAttributes : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public AudioAttributes Build() => new AudioAttributes();
        }
    }
}

namespace Android.Annotation
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class TargetApiAttribute : Attribute { public int Value { get; set; } }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public static class Images { public static class Media { public static Android.Net.Uri InternalContentUri => Android.Net.Uri.Parse("content://media/internal/images/media"); } }
    }
}
