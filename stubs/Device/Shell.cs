// Stand-in for the phone's screen and finger: runs shell commands on the device stand-in and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Navigation;
using Google.Android.Material.Tabs;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace StandIn
{
    /// <summary>
    /// The device shell: Start() runs the app's launcher activity, Run(command) does what a finger
    /// would (tap, type, menu, back, ...), waits until the device is idle and returns the screen.
    /// </summary>
    public class Shell
    {
        public const string Help = "commands: screen | tap ID|TEXT [N] | longtap ID | type ID TEXT | item LISTID N | menu ITEMID | link URL | back | dialog BUTTONTEXT | marker N [info] | location LAT LON | push TYPE ID | pull ID | wait | quit";
        readonly Assembly app;
        int toasts, external, calls;
        public Shell(Assembly app) { this.app = app; }

        public string Start()
        {
            Device.Start(app);
            return Screen();
        }

        /// <summary>Runs one command line, waits until the device is idle and returns the screen (after an error line, if any).</summary>
        public string Run(string command)
        {
            var parts = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string verb = parts.Length > 0 ? parts[0].ToLowerInvariant() : "", rest = parts.Length > 1 ? parts[1].Trim() : "";
            string error = null;
            int working = Device.Working();
            // Unlike a real device, where an exception the app does not catch ends its process, an
            // exception thrown while a command runs is caught here, written to standard error and
            // recorded with Device.Record as a CRASH entry, which the screen returned by this call
            // shows as a crash line.
            try { error = Do(verb, rest); }
            catch (Exception e) { Device.Record("CRASH " + e); Console.Error.WriteLine("Shell: " + e); }
            if (verb == "wait") Device.RunUntilIdle(30000, 60000, working); else Device.RunUntilIdle(baseline: working);
            return (error == null ? "" : "! " + error + "\n") + Screen();
        }

        string Do(string verb, string rest)
        {
            var args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (verb)
            {
                case "screen": case "wait": return null;
                case "back": Device.Back(); return null;
                case "tap":
                    if (Device.TopDialog is Dialog d && d.Press(rest)) return null;
                    if (Find(rest) is View v) { Tap(v); return null; }
                    if (args.Length == 2 && int.TryParse(args[1], out int nth) && Find(args[0], nth) is View nv) { Tap(nv); return null; }
                    return Menu(rest) ? null : "nothing to tap named '" + rest + "' on the screen";
                case "longtap":
                    if (Find(rest) is not View lv) return "no view '" + rest + "' on the screen";
                    for (var x = lv; x != null; x = x.Parent)
                        if (x.Parent is AbsListView l && RowOf(l, x) is int p) { l.PerformItemLongClick(x, p + l.HeaderViewsCount, l.GetItemIdAtPosition(p + l.HeaderViewsCount)); return null; }
                    lv.PerformLongClick();
                    return null;
                case "type":
                    if (args.Length == 0) return "type ID TEXT";
                    var text = rest.Substring(args[0].Length).Trim();
                    var t = Find(args[0]) ?? MenuItems().Where(m => m.item.ItemId == Id(args[0])).Select(m => m.item.ActionView).FirstOrDefault(x => x != null)
                        ?? MenuItems().Select(m => m.item.ActionView).FirstOrDefault(x => x != null && (x.Id == Id(args[0]) || x.FindViewById(Id(args[0])) != null));
                    // The whole value is set in one step, replacing what the field held, rather
                    // than entered through key presses as on a real device; SetQuery with false
                    // puts the text into a SearchView without submitting it.
                    if (t is SearchView sv) sv.SetQuery(text, false);
                    else if (t is TextView tv) tv.Text = text;
                    else if (t is DatePicker dp && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)) dp.UpdateDate(date.Year, date.Month - 1, date.Day);
                    else if (t is TimePicker tp && TimeSpan.TryParse(text, CultureInfo.InvariantCulture, out var time)) { tp.Hour = time.Hours; tp.Minute = time.Minutes; }
                    else if (t is NumberPicker np && (np.DisplayedValues == null ? int.TryParse(text, out int number) ? number : -1 : Array.FindIndex(np.DisplayedValues, x => string.Equals(x, text, StringComparison.OrdinalIgnoreCase)) + np.MinValue) is int value && value >= np.MinValue && value <= np.MaxValue) np.Value = value;
                    else if (t is DatePicker || t is TimePicker || t is NumberPicker) return "'" + text + "' is no value of " + args[0] + " (a date yyyy-mm-dd, a time HH:MM, a value the picker shows)";
                    else return "no text field '" + args[0] + "' on the screen";
                    return null;
                case "item":
                    if (args.Length < 2 || !int.TryParse(args[1], out int n)) return "item LISTID N";
                    switch (Find(args[0]))
                    {
                        case Spinner s: s.SetSelection(n); return null;
                        case AbsListView l: return l.TapRow(n) ? null : "no row " + n + " in " + args[0];
                        case RecyclerView r: return r.GetChildAt(n)?.PerformClick() == true ? null : "no row " + n + " in " + args[0];
                        case AndroidX.ViewPager.Widget.ViewPager p: p.CurrentItem = n; return null;
                        case TabLayout tl: tl.GetTabAt(n)?.Select(); return null;
                        case null: return "no list '" + args[0] + "' on the screen";
                        default: return args[0] + " is no list";
                    }
                case "link":
                    // A tap on a link in the web page on the screen: the page's client may take it over.
                    var pages = new List<View>();
                    Walk(Root, pages.Add);
                    if (pages.OfType<WebView>().FirstOrDefault() is not WebView page) return "no web page on the screen";
                    page.Navigate(rest);
                    return null;
                case "menu": return Menu(rest) ? null : "no menu item '" + rest + "'";
                case "pull":
                    if (Find(rest) is not AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout sr) return "no list to pull '" + rest + "' on the screen";
                    sr.Pull();
                    return null;
                case "dialog": return Device.TopDialog is Dialog dd ? (dd.Press(rest) ? null : "the dialog has no button '" + rest + "'") : "no dialog is open";
                case "marker":
                    var map = Fragments().OfType<SupportMapFragment>().FirstOrDefault(f => f.IsVisible)?.Map;
                    if (map == null) return "no map on the screen";
                    if (args.Length == 0 || !int.TryParse(args[0], out int m) || m < 0 || m >= map.Markers.Count) return "marker 0.." + (map.Markers.Count - 1) + " [info]";
                    if (args.Length > 1 && args[1] == "info") map.TapInfoWindow(map.Markers[m]); else map.TapMarker(map.Markers[m]);
                    return null;
                case "location":
                    if (args.Length < 2 || !double.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double lat)
                        || !double.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double lon)) return "location LAT LON";
                    Device.SetLocation(lat, lon);
                    return null;
                case "push":
                    // Firebase delivers a message to the app's messaging service, then a tap on the notification it showed.
                    if (args.Length < 2) return "push TYPE ID";
                    int shown = Device.Notifications.Count;
                    Device.DeliverPush(new Firebase.Messaging.RemoteMessage(new Dictionary<string, string> { ["PUSH_Data_Type"] = args[0], ["PUSH_Data_Id"] = args[1] }, args[0], "push " + args[1]));
                    Notification note;
                    lock (Device.Notifications) note = Device.Notifications.Skip(shown).LastOrDefault();
                    if (note == null) return "the app showed no notification";
                    Device.TapNotification(note);
                    return null;
                default: return "unknown command '" + verb + "'; " + Help;
            }
        }

        // ---- finding what is on the screen ----

        /// <summary>The view root that takes the finger: an open dialog's, else the activity's.</summary>
        static View Root => Device.TopDialog is Dialog d ? d.ContentView : Device.Current?.Content;

        static int Id(string name)
        {
            int id = Device.ResourceId("id", name);
            return id != 0 ? id : Layouts.Ref("@android:id/" + name);
        }

        /// <summary>A visible view by id name, else by its text, else one with no id by its type (a dialog's DatePicker; the nth such view, counting from 0).</summary>
        static View Find(string key, int nth = 0)
        {
            var all = new List<View>();
            Walk(Root, all.Add);
            int id = Id(key);
            return all.Where(v => id != 0 && v.Id == id).Skip(nth).FirstOrDefault()
                ?? all.Where(v => string.Equals(Text(v)?.Trim(), key, StringComparison.OrdinalIgnoreCase)).Skip(nth).FirstOrDefault()
                ?? all.Where(v => v.Id == View.NoId && v.GetType().Name.Equals(key, StringComparison.OrdinalIgnoreCase)).Skip(nth).FirstOrDefault();
        }

        static int? RowOf(AbsListView l, View row) => l.Rows.Where(r => r.Value == row).Select(r => (int?)r.Key).FirstOrDefault();

        /// <summary>A tap: the nearest view that takes clicks, a list row, or a tab.</summary>
        static bool Tap(View v)
        {
            for (var x = v; x != null; x = x.Parent)
            {
                if (x.HasOnClickListeners || x is CompoundButton) return x.PerformClick();
                if (x.Parent is TabLayout t) { t.GetTabAt(t.IndexOfChild(x))?.Select(); return true; }
                if (x.Parent is AbsListView l && RowOf(l, x) is int p) return l.TapRow(p);
                if (x.Parent is RecyclerView) return x.PerformClick();
            }
            return v.PerformClick();
        }

        /// <summary>The items of the drawer, of the options menu and of toolbars, with what taps each.</summary>
        static IEnumerable<(MenuItemImpl item, Func<bool> tap)> MenuItems()
        {
            var a = Device.Current;
            if (a?.Content == null) yield break;
            var views = new List<View>();
            All(a.Content, views);
            foreach (var n in views.OfType<NavigationView>())
                foreach (var i in Items(n.Menu)) yield return (i, () => n.Select(i.ItemId));
            foreach (var i in Items(a.OptionsMenu)) yield return (i, () => Device.TapMenu(i.ItemId));
            foreach (var t in views.OfType<Toolbar>().Where(t => t.Menu != a.OptionsMenu))
                foreach (var i in Items(t.Menu)) yield return (i, () => t.TapItem(i.ItemId));
        }
        static IEnumerable<MenuItemImpl> Items(IMenu m) => (m as MenuBuilder)?.Items.SelectMany(i => new[] { i }.Concat(Items(i.SubMenu))) ?? Enumerable.Empty<MenuItemImpl>();

        static bool Menu(string key)
        {
            int id = Id(key);
            var items = MenuItems().Where(m => m.item.IsVisible).ToList();
            var hit = items.FirstOrDefault(m => id != 0 && m.item.ItemId == id);
            if (hit.item == null && id != 0 && Device.TapMenu(id)) return true;
            if (hit.item == null) hit = items.FirstOrDefault(m => string.Equals(m.item.Title, key, StringComparison.OrdinalIgnoreCase));
            if (hit.item == null) return false;
            hit.tap();
            return true;
        }

        static void All(View v, List<View> into)
        {
            into.Add(v);
            if (v is ViewGroup g) foreach (var c in g.Children.ToArray()) All(c, into);
        }

        /// <summary>The fragments of the activity on top, children after their parent.</summary>
        static IEnumerable<Fragment> Fragments() => Device.Current is AndroidX.Fragment.App.FragmentActivity fa ? Of(fa.SupportFragmentManager) : Enumerable.Empty<Fragment>();
        static IEnumerable<Fragment> Of(AndroidX.Fragment.App.FragmentManager m) => m.Fragments.SelectMany(f => new[] { f }.Concat(Of(f.ChildFragmentManager)));

        /// <summary>Visits the views a user sees: visible ones, the content of a drawer only when it is open.</summary>
        static void Walk(View v, Action<View> visit)
        {
            if (v == null || v.Visibility != ViewStates.Visible) return;
            visit(v);
            if (v is not ViewGroup g) return;
            for (int i = 0; i < g.ChildCount; i++)
            {
                var c = g.GetChildAt(i);
                if (g is DrawerLayout dl && i > 0 && !dl.IsDrawerOpen(c)) continue;
                Walk(c, visit);
            }
        }

        static string Text(View v) => v switch
        {
            SearchView s => s.Query,
            Toolbar t => t.Title,
            TextView t => t.Text,
            DatePicker d => d.DateTime.ToString("yyyy-MM-dd"),
            TimePicker t => $"{t.Hour:00}:{t.Minute:00}",
            NumberPicker n => n.DisplayedValues is string[] shown && n.Value - n.MinValue is int i && i >= 0 && i < shown.Length ? shown[i] : n.Value.ToString(),
            _ => null
        };

        static string Clip(string s)
        {
            s = string.Join(" / ", (s ?? "").Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
            return s.Length > 100 ? s.Substring(0, 99) + "…" : s;
        }

        static string Name(int id) => id == View.NoId ? null : Device.ResourceName(id).name;

        static string Line(View v)
        {
            var sb = new StringBuilder(v.GetType().Name);
            if (Name(v.Id) is string n) sb.Append('#').Append(n);
            if (Text(v) is string t && t.Length > 0) sb.Append(" \"").Append(Clip(t)).Append('"');
            else if ((v as TextView)?.Hint is string h) sb.Append(" (hint: ").Append(Clip(h)).Append(')');
            else if ((v as SearchView)?.QueryHint is string qh) sb.Append(" (hint: ").Append(Clip(qh)).Append(')');
            if (v is CompoundButton cb) sb.Append(cb.Checked ? " [x]" : " [ ]");
            if (Image(v) is string img) sb.Append(' ').Append(img);
            if (!v.Enabled) sb.Append(" (disabled)");
            if (v is WebView w) sb.Append(' ').Append(w.Data != null ? "html \"" + Clip(Regex.Replace(Regex.Replace(w.Data, "<[^>]*>", " "), @"\s+", " ").Trim()) + "\"" : w.Url ?? "(nothing loaded)");
            if (v is NumberPicker np && np.DisplayedValues != null) sb.Append(" (values: ").Append(Clip(string.Join(" | ", np.DisplayedValues))).Append(')');
            if (v is TabLayout tl) for (int i = 0; i < tl.TabCount; i++) sb.Append(tl.GetTabAt(i).IsSelected ? " [" + tl.GetTabAt(i).Text + "]" : " " + tl.GetTabAt(i).Text);
            return sb.ToString();
        }

        static string Image(View v) => (v as ImageView)?.Drawable?.ResourceId is int r && r != 0 && Device.ResourceName(r).name is string n ? "<" + n + ">" : null;

        /// <summary>A list row in one line: its visible texts and check boxes.</summary>
        static string Row(View row)
        {
            var bits = new List<string>();
            Walk(row, v =>
            {
                if (Text(v) is string t && t.Trim().Length > 0) bits.Add("\"" + Clip(t) + "\"");
                if (v is CompoundButton c) bits.Add((c.Checked ? "[x]" : "[ ]") + (c.Enabled ? "" : " (disabled)"));
                if (Image(v) is string img) bits.Add(img);
            });
            return string.Join(" ", bits);
        }

        static void Tree(StringBuilder sb, View root, Dictionary<View, Fragment> frags, int depth)
        {
            if (root == null || root.Visibility != ViewStates.Visible) return;
            string pad = new string(' ', 2 * depth);
            if (frags.TryGetValue(root, out var f))
            {
                sb.Append(pad).Append('<').Append(f).Append(">\n");
                if (f is SupportMapFragment mf) Markers(sb, mf.Map, pad + "  ");
                depth++; pad += "  ";
            }
            bool named = Name(root.Id) != null, texty = !string.IsNullOrEmpty(Text(root));
            if (root is not ViewGroup g || g is SearchView)
            {
                if (named || texty || root is CompoundButton || root is EditText || root is WebView) sb.Append(pad).Append(Line(root)).Append('\n');
                return;
            }
            bool list = g is AbsListView || g is RecyclerView;
            if (named || texty || list || g is TabLayout) { sb.Append(pad).Append(Line(root)); depth++; }
            if (g is Spinner sp)
            {
                sb.Append(" = ").Append(sp.SelectedItemPosition >= 0 ? Row(sp.Row(sp.SelectedItemPosition)) : "(nothing)").Append(" (").Append(sp.Count).Append(" items)\n");
                return;
            }
            if (list) sb.Append(" (").Append(g is AbsListView al ? al.Count : g.ChildCount).Append(" rows)");
            if (named || texty || list || g is TabLayout) sb.Append('\n');
            if (g is TabLayout) return;
            for (int i = 0; i < g.ChildCount; i++)
            {
                var c = g.GetChildAt(i);
                if (g is DrawerLayout dl && i > 0 && !dl.IsDrawerOpen(c)) continue;
                int? row = g is AbsListView l ? RowOf(l, c) : g is RecyclerView ? i : null;
                if (row != null && c.Visibility == ViewStates.Visible) sb.Append(new string(' ', 2 * depth)).Append('[').Append(row).Append("] ").Append(Row(c)).Append('\n');
                else Tree(sb, c, frags, depth);
            }
            if (g is AbsListView al2 && al2.Count > al2.Rows.Count) sb.Append(new string(' ', 2 * depth)).Append("(").Append(al2.Count - al2.Rows.Count).Append(" more rows not built)\n");
        }

        static void Markers(StringBuilder sb, GoogleMap map, string pad)
        {
            sb.Append(pad).Append("map: ").Append(map.Markers.Count).Append(" markers, ").Append(map.Polylines.Count).Append(" lines\n");
            for (int i = 0; i < map.Markers.Count; i++)
                sb.Append(pad).Append("  marker ").Append(i).Append(": ").Append(map.Markers[i].Title).Append(map.Markers[i].Snippet is string s ? " - " + s : "")
                  .Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.#####},{1:0.#####})", map.Markers[i].Position?.Latitude, map.Markers[i].Position?.Longitude))
                  .Append(map.Markers[i].Visible ? "" : " (hidden)").Append(map.Markers[i].IsInfoWindowShown ? " (info shown)" : "").Append('\n');
        }

        static string MenuLine(string title, IEnumerable<MenuItemImpl> items)
        {
            var shown = items.Where(i => i.IsVisible).Select(i => (Name(i.ItemId) ?? "?") + " \"" + i.Title + "\"" + (i.IsChecked ? " [x]" : "")).ToList();
            return shown.Count == 0 ? "" : title + ": " + string.Join(" | ", shown) + "\n";
        }

        /// <summary>What the screen shows now, and what happened since the last screen (toasts, outside intents, crashes).</summary>
        public string Screen()
        {
            var sb = new StringBuilder();
            var a = Device.Current;
            if (a == null) sb.Append("== (no activity: the app is closed)\n");
            else
            {
                sb.Append("== ").Append(a.GetType().Name).Append(string.IsNullOrEmpty(a.Title) ? "" : " \"" + a.Title + "\"");
                if (Device.Activities.Count > 1) sb.Append("  (below: ").Append(string.Join(" < ", Device.Activities.Take(Device.Activities.Count - 1).Reverse().Select(x => x.GetType().Name))).Append(')');
                sb.Append('\n');
                var frags = Fragments().ToList();
                if (frags.Count > 0) sb.Append("fragments: ").Append(string.Join(", ", frags.Select(f => f + (f.IsHidden ? " (hidden)" : "")))).Append('\n');
                var views = new List<View>();
                if (a.Content != null) All(a.Content, views);
                foreach (var n in views.OfType<NavigationView>()) sb.Append(MenuLine("drawer", Items(n.Menu)));
                sb.Append(MenuLine("menu", Items(a.OptionsMenu)));
                foreach (var t in views.OfType<Toolbar>().Where(t => t.Menu != a.OptionsMenu)) sb.Append(MenuLine("toolbar " + Name(t.Id), Items(t.Menu)));
                var roots = frags.Where(f => f.View != null).GroupBy(f => f.View).ToDictionary(x => x.Key, x => x.First());
                foreach (var v in a.Content?.Children.ToArray() ?? Array.Empty<View>()) Tree(sb, v, roots, 0);
            }
            if (Device.TopDialog is Dialog d)
            {
                sb.Append("-- dialog").Append(d.Title is string ti ? " \"" + ti + "\"" : "").Append(Device.Dialogs.Count > 1 ? " (" + Device.Dialogs.Count + " open)" : "").Append('\n');
                if (!string.IsNullOrEmpty(d.Message)) sb.Append("  ").Append(Clip(d.Message)).Append('\n');
                Tree(sb, d.ContentView, new(), 1);
                for (int i = 0; i < (d.Items?.Length ?? 0); i++)
                    sb.Append("  item ").Append(i).Append(": ").Append(d.Items[i]).Append(d.MultiChoice == null ? "" : d.MultiChoice[i] ? " [x]" : " [ ]").Append('\n');
                if (d.Buttons.Count > 0) sb.Append("  buttons: ").Append(string.Join(" ", d.Buttons.Values.Select(b => "[" + b.text + "]"))).Append('\n');
            }
            lock (Device.Toasts) { foreach (var t in Device.Toasts.Skip(toasts)) sb.Append("toast: ").Append(t).Append('\n'); toasts = Device.Toasts.Count; }
            lock (Device.External) { foreach (var e in Device.External.Skip(external)) sb.Append("opened outside the app: ").Append(e).Append('\n'); external = Device.External.Count; }
            lock (Device.Calls)
            {
                foreach (var c in Device.Calls.Skip(calls).Where(c => c.StartsWith("CRASH "))) sb.Append("crash: ").Append(c.Substring(6).Split('\n')[0]).Append('\n');
                calls = Device.Calls.Count;
            }
            return sb.ToString();
        }
    }
}
