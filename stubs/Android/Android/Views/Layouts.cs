// Stand-in for Android's layout inflation (Mono.Android): builds view trees from Resources/layout/NAME.xml.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Widget;

namespace Android.Views
{
    /// <summary>
    /// The tag picks the view class (Android short names, full names of AndroidX, Material and library
    /// views, the app's own views); android:id maps to the app's Resource.Id; text, hint, visibility,
    /// enabled, checked and src are read; include, merge and fragment work.
    /// </summary>
    public static class Layouts
    {
        static readonly XNamespace Tools = "http://schemas.android.com/tools";

        public static string Attr(XElement e, string name) =>
            e.Attributes().FirstOrDefault(a => a.Name.LocalName == name && a.Name.Namespace != Tools)?.Value;

        /// <summary>The int of a resource reference such as @+id/x, @drawable/y or @android:id/list (0 if unknown).</summary>
        public static int Ref(string v)
        {
            if (string.IsNullOrEmpty(v) || v[0] != '@' && v[0] != '?') return 0;
            var s = v.TrimStart('@', '?', '+');
            bool platform = s.StartsWith("android:");
            if (platform) s = s.Substring(8);
            var parts = s.Split('/');
            if (parts.Length != 2) return 0;
            if (!platform) return Device.ResourceId(parts[0], parts[1]);
            var kind = typeof(Android.Resource).GetNestedTypes().FirstOrDefault(t => string.Equals(t.Name, parts[0], StringComparison.OrdinalIgnoreCase));
            var name = parts[1].Replace("_", "");
            var f = kind?.GetFields().FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            return f != null ? (int)f.GetValue(null) : 0;
        }

        public static int Id(XElement e, string attr) => Attr(e, attr) is string v ? Ref(v) : 0;

        /// <summary>A text attribute, with @string/ references read from Resources/values.</summary>
        public static string Text(XElement e, string attr)
        {
            var v = Attr(e, attr);
            if (v == null || !v.StartsWith("@string/")) return v?.Replace("\\n", "\n").Replace("\\'", "'");
            return Android.Content.Res.Resources.Instance.Value("string", v.Substring(8)) ?? v.Substring(8);
        }

        static readonly Dictionary<string, Type> types = new(StringComparer.OrdinalIgnoreCase);
        static string Norm(string n) => n.Replace(".", "").ToLowerInvariant();

        /// <summary>The view class a layout tag names.</summary>
        public static Type Type(string tag)
        {
            lock (types)
            {
                if (types.TryGetValue(tag, out var t)) return t;
                var all = typeof(View).Assembly.GetTypes().Concat(Device.App?.GetTypes() ?? Array.Empty<Type>())
                    .Where(x => typeof(View).IsAssignableFrom(x) && !x.IsAbstract && (x.IsPublic || x.IsNestedPublic)).ToList();
                var n = Norm(tag);
                var n2 = n.StartsWith("com") && !n.StartsWith("comairbnb") ? n.Substring(3) : n;
                var last = tag.Split('.').Last();
                t = all.FirstOrDefault(x => Norm(x.FullName) == n || Norm(x.FullName) == n2)
                    ?? (tag.Contains('.') ? null : all.FirstOrDefault(x => x.Namespace is "Android.Widget" or "Android.Views" or "Android.Webkit" && x.Name == tag))
                    ?? all.FirstOrDefault(x => x.Name == last);
                return types[tag] = t;
            }
        }

        public static View Create(string tag, Context context)
        {
            var t = Type(tag);
            // A tag that names no known class gives null in this stub, and Build then falls back
            // to a FrameLayout or a plain View, where Android's inflater throws an
            // InflateException.
            if (t == null) return null;
            var c2 = t.GetConstructor(new[] { typeof(Context), typeof(Android.Util.IAttributeSet) });
            return (View)(c2 != null ? c2.Invoke(new object[] { context, null }) : Activator.CreateInstance(t, context));
        }

        public static View Inflate(Context context, int layout, ViewGroup root, bool attach)
        {
            if (layout >= 17367040 && layout < 17367296)
            {
                // A platform row layout: one text view (two for the two-line one).
                var row = new LinearLayout(context) { Orientation = Orientation.Vertical };
                row.AddView(new TextView(context) { Id = Android.Resource.Id.Text1 });
                if (layout == Android.Resource.Layout.SimpleListItem2) row.AddView(new TextView(context) { Id = Android.Resource.Id.Text2 });
                View v = layout == Android.Resource.Layout.SimpleListItem2 ? row : row.GetChildAt(0);
                if (v != row) row.RemoveView(v);
                if (attach && root != null) { root.AddView(v); return root; }
                return v;
            }
            var name = Device.ResourceName(layout).name;
            var file = Path.Combine(Device.ResourcesDir, "layout", name + ".xml");
            // A layout that cannot be found is recorded and inflates as an empty FrameLayout,
            // where Android throws a Resources.NotFoundException.
            if (name == null || !File.Exists(file))
            {
                Device.Record("Missing layout " + (name ?? layout.ToString()));
                var empty = new FrameLayout(context);
                if (attach && root != null) { root.AddView(empty); return root; }
                return empty;
            }
            var xml = XDocument.Load(file).Root;
            if (xml.Name.LocalName == "merge")
            {
                // A merge layout with no root is built into a new FrameLayout, and attach is
                // ignored, where Android throws an InflateException unless there is a root and
                // attachToRoot is true.
                var target = root ?? new FrameLayout(context);
                Children(context, xml, target);
                return target;
            }
            var view = Build(context, xml, root);
            if (attach && root != null) { root.AddView(view); return root; }
            return view;
        }

        static void Children(Context context, XElement xml, ViewGroup parent)
        {
            foreach (var e in xml.Elements())
            {
                var tag = e.Name.LocalName;
                if (tag == "include")
                {
                    var inc = Inflate(context, Ref(Attr(e, "layout")), parent, false);
                    if (inc != parent)
                    {
                        if (Id(e, "id") is int id && id != 0) inc.Id = id;
                        if (Attr(e, "visibility") is string vis) inc.Visibility = Visibility(vis);
                        parent.AddView(inc);
                    }
                }
                else if (tag == "fragment" || tag == "androidx.fragment.app.FragmentContainerView" && Attr(e, "name") != null)
                {
                    var box = new FrameLayout(context) { Id = Id(e, "id") is int i && i != 0 ? i : View.NoId };
                    parent.AddView(box);
                    AndroidX.Fragment.App.FragmentManager.Inflated(context, Attr(e, "name") ?? Attr(e, "class"), box, Attr(e, "tag"));
                }
                else if (tag is "requestFocus" or "tag") { }
                else parent.AddView(Build(context, e, parent));
            }
        }

        static ViewStates Visibility(string v) => v switch { "gone" => ViewStates.Gone, "invisible" => ViewStates.Invisible, _ => ViewStates.Visible };

        /// <summary>
        /// Every unit but px is scaled by Density alone, so sp, pt, in and mm are all read as dp,
        /// unlike Android, which converts each by its own factor.
        /// </summary>
        static int Size(string v) => v switch
        {
            null => -2, "match_parent" or "fill_parent" => -1, "wrap_content" => -2,
            _ => float.TryParse(new string(v.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray()), NumberStyles.Float, CultureInfo.InvariantCulture, out var f)
                ? (int)(v.EndsWith("px") ? f : f * Android.Content.Res.Resources.Instance.DisplayMetrics.Density) : -2
        };

        static View Build(Context context, XElement e, ViewGroup parent)
        {
            var view = Create(e.Name.LocalName == "view" ? Attr(e, "class") : e.Name.LocalName, context)
                ?? (e.HasElements ? new FrameLayout(context) : new View(context));
            view.LayoutParameters = (parent ?? view as ViewGroup ?? new FrameLayout(context)).NewLayoutParams(Size(Attr(e, "layout_width")), Size(Attr(e, "layout_height")));
            if (Id(e, "id") is int id && id != 0) view.Id = id;
            if (Attr(e, "visibility") is string vis) view.Visibility = Visibility(vis);
            if (Attr(e, "enabled") == "false") view.Enabled = false;
            if (Attr(e, "tag") is string tag) view.Tag = new Java.Lang.String(tag);
            if (Attr(e, "contentDescription") != null) view.ContentDescription = Text(e, "contentDescription");
            view.Apply(e);
            if (view is ViewGroup g) Children(context, e, g);
            view.OnFinishInflate();
            return view;
        }
    }

    public partial class View
    {
        /// <summary>Reads the attributes of the view's own kind from its layout element.</summary>
        protected internal virtual void Apply(XElement e) { }
        protected internal virtual void OnFinishInflate() { }
        public string ContentDescription { get; set; }
    }

    public partial class ViewGroup
    {
        protected internal virtual LayoutParams NewLayoutParams(int width, int height) => new MarginLayoutParams(width, height);

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public int LeftMargin, TopMargin, RightMargin, BottomMargin;
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
            /// <summary>
            /// MarginStart and MarginEnd stand for the left and right margins here, as in a
            /// left-to-right layout, while Android keeps them apart and resolves them by layout
            /// direction.
            /// </summary>
            public int MarginStart { get => LeftMargin; set => LeftMargin = value; }
            public int MarginEnd { get => RightMargin; set => RightMargin = value; }
        }
    }
}
