// Stand-in for Android.App.Dialog (Mono.Android): an open dialog is listed on the device; its buttons work.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Dialog(Context context) { Context = context; }
        public Context Context { get; }
        public Window Window { get; } = new Window();
        public string Title { get; set; }
        public string Message { get => messageView?.Text ?? message; set { message = value; if (messageView != null) messageView.Text = value; } }
        string message;
        TextView messageView;
        public View ContentView { get; set; }
        public bool Cancelable { get; set; } = true;
        public bool IsShowing { get; private set; }
        /// <summary>The buttons by which (DialogButtonPositive/Negative/Neutral): text and handler.</summary>
        public readonly SortedDictionary<int, (string text, EventHandler<DialogClickEventArgs> click)> Buttons = new();
        /// <summary>List items of the dialog, when it has any, and what a tap on one does.</summary>
        public string[] Items;
        public EventHandler<DialogClickEventArgs> ItemClick;
        /// <summary>For a multi-choice list: which items are ticked (a tap toggles and leaves the dialog open).</summary>
        public bool[] MultiChoice;
        public event EventHandler DismissEvent, CancelEvent;

        public void SetTitle(string title) => Title = title;
        public void SetMessage(string message) => Message = message;
        public void SetView(View view) => ContentView = view;
        public void SetContentView(View view) => ContentView = view;
        public void SetCancelable(bool cancelable) => Cancelable = cancelable;

        public View FindViewById(int id)
        {
            if (id == Android.Resource.Id.Message) return messageView ??= new TextView(Context) { Id = id, Text = message ?? "" };
            return ContentView?.FindViewById(id);
        }

        public virtual void Show()
        {
            if (IsShowing) return;
            IsShowing = true;
            lock (Device.Dialogs) Device.Dialogs.Add(this);
            Device.Record("Dialog " + Title + ": " + Message);
            OnStart();
        }
        protected virtual void OnStart() { }
        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            lock (Device.Dialogs) Device.Dialogs.Remove(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Hide here dismisses the dialog: it raises DismissEvent and takes the dialog off the
        /// device's list. Android's hide differs: it only makes the window invisible and keeps the
        /// dialog for a later show, without calling the dismiss listener.
        /// </summary>
        public void Hide() => Dismiss();
        public void Cancel() { CancelEvent?.Invoke(this, EventArgs.Empty); Dismiss(); }

        /// <summary>Taps the button with this text (or which), as the user would; the dialog closes.</summary>
        public bool Press(string text)
        {
            foreach (var b in Buttons)
                if (string.Equals(b.Value.text, text, StringComparison.OrdinalIgnoreCase)) return Press(b.Key);
            int i = Items == null ? -1 : Array.FindIndex(Items, s => string.Equals(s, text, StringComparison.OrdinalIgnoreCase));
            if (i < 0) return false;
            ItemClick?.Invoke(this, new DialogClickEventArgs(i));
            if (MultiChoice == null || Buttons.Count == 0) Dismiss();
            return true;
        }
        public bool Press(int which)
        {
            if (!Buttons.TryGetValue(which, out var b)) return false;
            b.click?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
            return true;
        }
    }
}

namespace Android.Content
{
    public interface IDialogInterface
    {
    }
    public static class DialogInterface
    {
        public const int ButtonPositive = -1, ButtonNegative = -2;
    }
}
