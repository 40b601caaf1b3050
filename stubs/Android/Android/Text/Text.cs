// Stand-in for Android.Text (Mono.Android): text events, spans (kept as plain text), input types.
using System;
using System.Collections.Generic;

namespace Android.Text
{
    /// <summary>
    /// Text types keep plain strings, with spans only listed and HTML reduced to its text.
    /// </summary>
    public enum SpanTypes { ExclusiveExclusive = 33 }
    [Flags]
    public enum FromHtmlOptions { ModeLegacy = 0 }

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
        public readonly List<(Java.Lang.Object span, int start, int end)> Spans = new();
        public void SetSpan(Java.Lang.Object span, int start, int end, SpanTypes flags) => Spans.Add((span, start, end));
        public int Length() => ((string)Value).Length;
    }

    public class SpannableStringBuilder : SpannableString, IEditable
    {
        public SpannableStringBuilder(string text) : base(text) { }
    }

    public class Layout : Java.Lang.Object
    {
        public enum Alignment { AlignNormal, AlignOpposite }
    }

    public static class TextUtils
    {
        public static bool IsEmpty(string s) => string.IsNullOrEmpty(s);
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
    public class AlignmentSpanStandard : Java.Lang.Object { public AlignmentSpanStandard(Android.Text.Layout.Alignment a) { } }
}

namespace Android.Text.Method
{
    public interface IMovementMethod { }
    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod { }
}

namespace Android.Text.Format
{
    /// <summary>
    /// This always answers true, unlike Android, which follows the user's clock setting.
    /// </summary>
    public static class DateFormat { public static bool Is24HourFormat(Android.Content.Context c) => true; }
}

namespace Android.Util
{
}
