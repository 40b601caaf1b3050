// Stand-in for Android.Text (Mono.Android): text events, spans (kept as plain text), input types.
using System;
using System.Collections.Generic;

namespace Android.Text
{
    [Flags]
    public enum InputTypes { Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, TextVariationPassword = 128, TextVariationEmailAddress = 32, TextFlagMultiLine = 131072 }
    public enum SpanTypes { ExclusiveExclusive = 33, ExclusiveInclusive = 34, InclusiveExclusive = 17, InclusiveInclusive = 18 }
    [Flags]
    public enum FromHtmlOptions { ModeLegacy = 0, ModeCompact = 63 }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(Java.Lang.ICharSequence text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
        public Java.Lang.ICharSequence Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }

    public interface IEditable : Java.Lang.ICharSequence { }
    public interface ISpanned : Java.Lang.ICharSequence { }

    /// <summary>Text with spans: the text is kept, the spans are listed.</summary>
    public class SpannableString : Java.Lang.Object, ISpanned
    {
        public SpannableString(string text) { Value = text ?? ""; }
        public SpannableString(Java.Lang.ICharSequence text) : this(text?.ToString()) { }
        public readonly List<(Java.Lang.Object span, int start, int end)> Spans = new();
        public void SetSpan(Java.Lang.Object span, int start, int end, SpanTypes flags) => Spans.Add((span, start, end));
        public int Length() => ((string)Value).Length;
    }

    public class SpannableStringBuilder : SpannableString, IEditable
    {
        public SpannableStringBuilder(string text) : base(text) { }
        public SpannableStringBuilder Append(string s) { Value = (string)Value + s; return this; }
    }

    public class Layout : Java.Lang.Object
    {
        public enum Alignment { AlignNormal, AlignOpposite, AlignCenter }
    }

    public static class TextUtils
    {
        public static bool IsEmpty(string s) => string.IsNullOrEmpty(s);
        public static bool IsEmpty(Java.Lang.ICharSequence s) => string.IsNullOrEmpty(s?.ToString());
    }

    public static class Html
    {
        /// <summary>Text of the HTML with its tags left out.</summary>
        public static ISpanned FromHtml(string source, FromHtmlOptions flags = FromHtmlOptions.ModeLegacy) =>
            new SpannableString(System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(source ?? "", "<br\\s*/?>", "\n"), "<[^>]+>", "")));
    }
}

namespace Android.Text.Style
{
    public class StyleSpan : Java.Lang.Object { public StyleSpan(Android.Graphics.TypefaceStyle style) { Style = style; } public Android.Graphics.TypefaceStyle Style { get; } }
    public class ForegroundColorSpan : Java.Lang.Object { public ForegroundColorSpan(Android.Graphics.Color color) { ForegroundColor = color.ToArgb(); } public int ForegroundColor { get; } }
    public class UnderlineSpan : Java.Lang.Object { }
    public abstract class ClickableSpan : Java.Lang.Object { public abstract void OnClick(Android.Views.View widget); }
    public class AlignmentSpanStandard : Java.Lang.Object { public AlignmentSpanStandard(Android.Text.Layout.Alignment a) { } }
    public class URLSpan : Java.Lang.Object { public URLSpan(string url) { URL = url; } public string URL { get; } }
}

namespace Android.Text.Method
{
    public interface IMovementMethod { }
    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod { public static IMovementMethod Instance { get; } = new LinkMovementMethod(); }
}

namespace Android.Text.Format
{
    public static class DateFormat { public static bool Is24HourFormat(Android.Content.Context c) => true; }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3 }
    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics m) => unit == ComplexUnitType.Px ? value : value * m.Density;
    }
}
