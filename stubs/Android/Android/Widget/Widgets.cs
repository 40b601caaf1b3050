// Stand-in for Android.Widget views (Mono.Android): layouts, text, buttons, images, progress and pickers keep their state.
using System;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation { Vertical = 1 }
    public enum LayoutRules { AlignParentTop = 10, AlignParentBottom = 12 }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        protected internal override ViewGroup.LayoutParams NewLayoutParams(int w, int h) => new LayoutParams(w, h);
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public Orientation Orientation { get; set; }
        protected internal override void Apply(XElement e) { if (Layouts.Attr(e, "orientation") == "vertical") Orientation = Orientation.Vertical; }
        protected internal override ViewGroup.LayoutParams NewLayoutParams(int w, int h) => new LayoutParams(w, h);
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }
            public LayoutParams(int w, int h, float weight) : base(w, h) { Weight = weight; }
            public float Weight { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        protected internal override ViewGroup.LayoutParams NewLayoutParams(int w, int h) => new LayoutParams(w, h);
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }
            /// <summary>
            /// Both overloads drop the rule here; on Android rules place the view against its
            /// parent or the anchor view.
            /// </summary>
            public void AddRule(LayoutRules verb) { }
            public void AddRule(LayoutRules verb, int anchor) { }
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        /// <summary>
        /// Jumps at once; Android animates the scroll.
        /// </summary>
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
        /// <summary>
        /// Does not scroll and always returns true; on Android it scrolls to the top or bottom
        /// edge.
        /// </summary>
        public bool FullScroll(FocusSearchDirection d) => true;
    }
    public enum FocusSearchDirection { Up = 33 }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public enum AutoSizeTextType { Uniform = 1 }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public TextView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        string text = "";
        public virtual string Text
        {
            get => text;
            set
            {
                var old = text;
                text = value ?? "";
                // Android notifies text watchers on every SetText, even with unchanged text; here
                // TextChanged fires only when the text differs, and a plain TextView never raises
                // AfterTextChanged.
                if (old != text) TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(new Java.Lang.String(text), 0, old.Length, text.Length));
            }
        }
        public Java.Lang.ICharSequence TextFormatted { get => new Java.Lang.String(text); set => Text = value?.ToString(); }
        public string Hint { get; set; }
        public GravityFlags Gravity { get; set; }
        public Typeface Typeface { get; set; } = Typeface.Default;
        public Color TextColor { get; private set; } = Color.Black;
        public float TextSize { get; set; } = 14;
        public bool AllCaps { get; private set; }
        public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;
        public event EventHandler<Android.Text.AfterTextChangedEventArgs> AfterTextChanged;
        public enum BufferType { Normal, Spannable }
        public void SetText(Java.Lang.ICharSequence t, BufferType type) => Text = t?.ToString();
        public void SetTextColor(Color color) => TextColor = color;
        public void SetTextColor(Android.Content.Res.ColorStateList colors) => TextColor = new Color(colors.DefaultColor);
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = Typeface.Create(tf, style);
        public void SetAllCaps(bool caps) => AllCaps = caps;
        /// <summary>
        /// These three do nothing here; on Android they set drawables beside the text and turn on
        /// autosizing of the text.
        /// </summary>
        public void SetCompoundDrawablesWithIntrinsicBounds(int l, int t, int r, int b) { }
        public void SetAutoSizeTextTypeWithDefaults(AutoSizeTextType type) { }
        public void SetAutoSizeTextTypeUniformWithConfiguration(int min, int max, int step, int unit) { }
        public void Append(Java.Lang.ICharSequence s) => Text += s?.ToString();

        internal void RaiseAfterTextChanged() => AfterTextChanged?.Invoke(this, new Android.Text.AfterTextChangedEventArgs(null));

        protected internal override void Apply(XElement e)
        {
            if (Layouts.Text(e, "text") is string t) text = t;
            if (Layouts.Text(e, "hint") is string h) Hint = h;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public override string Text { get => base.Text; set { base.Text = value; RaiseAfterTextChanged(); } }
        /// <summary>
        /// Empty here; Android moves the cursor to this index.
        /// </summary>
        public void SetSelection(int index) { }
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context) { }
        public AutoCompleteTextView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class CompoundButton : Button
    {
        public CompoundButton(Context context) : base(context) { }
        public CompoundButton(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        bool isChecked;
        public bool Checked
        {
            get => isChecked;
            set { if (isChecked == value) return; isChecked = value; CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value)); listener?.OnCheckedChanged(this, value); }
        }
        public void Toggle() => Checked = !Checked;
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        IOnCheckedChangeListener listener;
        protected override void OnClick() => Toggle();
        protected internal override void Apply(XElement e) { base.Apply(e); isChecked = Layouts.Attr(e, "checked") == "true"; }
        public interface IOnCheckedChangeListener { void OnCheckedChanged(CompoundButton button, bool isChecked); }
        public class CheckedChangeEventArgs : EventArgs { public CheckedChangeEventArgs(bool c) { IsChecked = c; } public bool IsChecked { get; } }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context) { }
        public ToggleButton(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    /// <summary>
    /// Checking one radio button here leaves the others checked; Android's RadioGroup unchecks
    /// them.
    /// </summary>
    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }
        public RadioGroup(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        /// <summary>What the image shows: a drawable resource, a drawable, or a bitmap.</summary>
        public Drawable Drawable { get; private set; }
        public Bitmap Bitmap { get; private set; }
        public void SetImageResource(int resId) { Drawable = new Drawable(resId); Bitmap = null; }
        public void SetImageDrawable(Drawable d) { Drawable = d; Bitmap = null; }
        /// <summary>
        /// Android wraps the bitmap in a drawable, so Drawable is not null there; here it becomes
        /// null.
        /// </summary>
        public void SetImageBitmap(Bitmap b) { Bitmap = b; Drawable = null; }
        protected internal override void Apply(XElement e) { if (Layouts.Attr(e, "src") is string s) Drawable = new Drawable(Layouts.Ref(s)); }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class ViewAnimator : FrameLayout
    {
        public ViewAnimator(Context context) : base(context) { }
        public ViewAnimator(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        int displayed;
        // As on Android, only the displayed child is shown; the others are gone.
        public int DisplayedChild { get => displayed; set { displayed = value; for (int i = 0; i < ChildCount; i++) GetChildAt(i).Visibility = i == value ? ViewStates.Visible : ViewStates.Gone; } }
        public override void AddView(View child, int index) { base.AddView(child, index); child.Visibility = ChildCount == 1 ? ViewStates.Visible : ViewStates.Gone; }
    }

    public class ViewSwitcher : ViewAnimator
    {
        public ViewSwitcher(Context context) : base(context) { }
        public ViewSwitcher(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class NumberPicker : LinearLayout
    {
        public NumberPicker(Context context) : base(context) { }
        public NumberPicker(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        int value;
        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        public bool WrapSelectorWheel { get; set; }
        public int Value
        {
            get => value;
            // Fires ValueChanged on any change and does not clamp; Android's setValue keeps the
            // value within MinValue and MaxValue and does not call the listener.
            set { var old = this.value; this.value = value; if (old != value) ValueChanged?.Invoke(this, new ValueChangeEventArgs(this, old, value)); }
        }
        public string[] DisplayedValues { get; private set; }
        public void SetDisplayedValues(string[] values) => DisplayedValues = values;
        public event EventHandler<ValueChangeEventArgs> ValueChanged;
        public class ValueChangeEventArgs : EventArgs
        {
            public ValueChangeEventArgs(NumberPicker picker, int oldVal, int newVal) { Picker = picker; OldVal = oldVal; NewVal = newVal; }
            public NumberPicker Picker { get; }
            public int OldVal { get; }
            public int NewVal { get; }
        }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }
        public DatePicker(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public int Year { get; private set; } = DateTime.Now.Year;
        public int Month { get; private set; } = DateTime.Now.Month - 1;
        public int DayOfMonth { get; private set; } = DateTime.Now.Day;
        /// <summary>
        /// MinDate and MaxDate are only stored here; Android keeps the shown date between them.
        /// </summary>
        public long MinDate { get; set; }
        public long MaxDate { get; set; }
        public DateTime DateTime { get => new DateTime(Year, Month + 1, DayOfMonth); set { Year = value.Year; Month = value.Month - 1; DayOfMonth = value.Day; } }
        public void UpdateDate(int year, int month, int day) { Year = year; Month = month; DayOfMonth = day; }
    }

    public class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context) { }
        public TimePicker(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public int Hour { get; set; } = DateTime.Now.Hour;
        public int Minute { get; set; } = DateTime.Now.Minute;
    }

    public class TableLayout : LinearLayout
    {
        public TableLayout(Context context) : base(context) { }
        public TableLayout(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class TableRow : LinearLayout
    {
        public TableRow(Context context) : base(context) { }
        public TableRow(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class Space : View
    {
        public Space(Context context) : base(context) { }
        public Space(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }
}
