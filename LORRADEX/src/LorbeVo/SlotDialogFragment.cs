/*
 * Non-cancelable number-picker dialog that lists strings, either dates or times, for the caller to
 * choose from. The caller subscribes to ValueChanged and reads SelectedRow and IsSelectingDate
 * each time it fires. It fires on every wheel change and again when either button is pressed, just
 * before the dialog is hidden. The items and mode are also written to the arguments bundle, so an
 * instance recreated through the parameterless constructor can rebuild its list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using Google.Android.Material.Dialog;
using LORRADEX.CoreShared;

namespace LorbeVo
{
    public class SlotDialogFragment : AppCompatDialogFragment
    {
        readonly List<string> Items;
        public bool IsSelectingDate;
        public const string TAG = "SlotDialogFragment";
        /// <summary>
        /// Stays -1 until the wheel moves; the picker starts at row 0, so callers treat -1 as row
        /// 0.
        /// </summary>
        public int SelectedRow = -1;
        /// <summary>
        /// Invoked with null sender and null event args; subscribers must read this dialog's public
        /// fields instead.
        /// </summary>
        public EventHandler ValueChanged;

        /// <summary>
        /// Used when the system recreates the fragment; Items then stays null and OnCreateDialog
        /// falls back to the bundle.
        /// </summary>
        public SlotDialogFragment()
        {
        }

        public SlotDialogFragment(List<string> Items, bool IsSelectingDate)
        {
            this.Items = Items;
            this.IsSelectingDate = IsSelectingDate;
            var args = new Bundle();
            args.PutStringArrayList("items", Items);
            args.PutBoolean("isSelectingDate", IsSelectingDate);
            Arguments = args;
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            base.OnCreateDialog(savedInstanceState);
            var items = Items;
            // An instance built with items uses the field. A recreated one reads the bundle, and
            // missing items become an empty list.
            if (items == null && Arguments != null)
            {
                items = Arguments.GetStringArrayList("items")?.ToList() ?? new List<string>();
                IsSelectingDate = Arguments.GetBoolean("isSelectingDate");
            }

            MaterialAlertDialogBuilder alert = new MaterialAlertDialogBuilder(Activity);
            alert.SetCancelable(false);
            alert.SetTitle(LocalizedString.Quando + "?");
            // The title asks "when" in the app language whether dates or times are listed.
            alert.SetView(InitializeDialog(LayoutInflater.From(Activity).Inflate(Resource.Layout.timepicker_fragment, null, false), items));
            return alert.Create();
        }

        protected View InitializeDialog(View view, List<string> Items)
        {
            var numberPicker = (NumberPicker)view.FindViewById(Resource.Id.numberPicker);
            view.FindViewById(Resource.Id.ini).Visibility = ViewStates.Gone;
            view.FindViewById(Resource.Id.separator).Visibility = ViewStates.Gone;
            view.FindViewById(Resource.Id.textView1).Visibility = ViewStates.Gone;
            numberPicker.SetDisplayedValues(Items.ToArray());
            numberPicker.MinValue = 0;
            // Example: five items give a picker range of 0 to 4, indexing the same list the caller
            // built.
            numberPicker.MaxValue = Items.Count() - 1;
            numberPicker.WrapSelectorWheel = false;
            numberPicker.DescendantFocusability = DescendantFocusability.BlockDescendants;
            numberPicker.ValueChanged += new EventHandler<NumberPicker.ValueChangeEventArgs>((object sender, NumberPicker.ValueChangeEventArgs args) =>
            {
                // NewVal is the list index of the highlighted entry, which the caller uses
                // directly with ElementAt.
                SelectedRow = args.NewVal;
                ValueChanged?.Invoke(null, null);
            });
            var buttonNo = (Button)view.FindViewById(Resource.Id.button1);
            buttonNo.Text = LocalizedString.OK;
            // button1 is labelled OK and button2 Annulla, but both use the same handler, so either
            // button reports the current SelectedRow.
            buttonNo.Click += HandleButtonClick;
            var buttonYes = (Button)view.FindViewById(Resource.Id.button2);
            buttonYes.Text = LocalizedString.Annulla;
            buttonYes.Click += HandleButtonClick;
            return view;
        }
        protected void HandleButtonClick(object sender, EventArgs e)
        {
            ValueChanged?.Invoke(null, null);
            // Hide leaves the fragment attached under its tag, which is why the booking screen
            // dismisses leftover SlotDialogFragments on resume.
            Dialog.Hide();
        }
    }
}
