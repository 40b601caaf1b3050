// Stand-in for AndroidX.AppCompat.App.AlertDialog (AndroidX binding): the builder fills a recorded Dialog.
using System;
using System.Linq;
using Android.Content;
using Android.Views;

namespace AndroidX.AppCompat.App
{
    public class AppCompatDialog : Android.App.Dialog
    {
        public AppCompatDialog(Context context) : base(context) { }
    }

    public class AlertDialog : AppCompatDialog
    {
        protected internal AlertDialog(Context context) : base(context) { }

        public class Builder : Java.Lang.Object
        {
            protected readonly AlertDialog dialog;
            public Builder(Context context) { dialog = new AlertDialog(context); }
            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetView(View view) { dialog.ContentView = view; return this; }
            public Builder SetCancelable(bool c) { dialog.Cancelable = c; return this; }
            /// <summary>
            /// This stub ignores the attribute, so the dialog gets no icon; AlertDialog.Builder
            /// resolves it to a drawable shown beside the title.
            /// </summary>
            public Builder SetIconAttribute(int attrId) => this;
            public Builder SetMultiChoiceItems(string[] items, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> click)
            {
                dialog.Items = items;
                dialog.ItemClick = (s, e) => { checkedItems[e.Which] = !checkedItems[e.Which]; click?.Invoke(s, new DialogMultiChoiceClickEventArgs(e.Which, checkedItems[e.Which])); };
                dialog.MultiChoice = checkedItems;
                return this;
            }
            Builder Button(int which, string text, EventHandler<DialogClickEventArgs> click) { dialog.Buttons[which] = (text, click); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> click) => Button(DialogInterface.ButtonPositive, text, click);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> click) => Button(DialogInterface.ButtonNegative, text, click);
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> click) { dialog.Items = items; dialog.ItemClick = click; return this; }
            public AlertDialog Create() => dialog;
            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
    }
}

namespace Android.Content
{
    public class DialogMultiChoiceClickEventArgs : DialogClickEventArgs
    {
        public DialogMultiChoiceClickEventArgs(int which, bool isChecked) : base(which) { IsChecked = isChecked; }
        public bool IsChecked { get; }
    }
}

namespace Google.Android.Material.Dialog
{
    public class MaterialAlertDialogBuilder : AndroidX.AppCompat.App.AlertDialog.Builder
    {
        public MaterialAlertDialogBuilder(Context context) : base(context) { }
    }
}
