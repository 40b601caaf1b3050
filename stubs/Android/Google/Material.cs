// Stand-in for Google.Android.Material widgets (Material binding): navigation drawer, tabs, bottom sheets, buttons, cards.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.Navigation
{
    /// <summary>A drawer menu inflated from Resources/menu; Select(id) taps an item.</summary>
    public class NavigationView : FrameLayout
    {
        public NavigationView(Context context) : base(context) { }
        /// <summary>
        /// The attribute set is ignored here and nothing is read from XML, unlike the Material
        /// view, which applies its styled attributes.
        /// </summary>
        public NavigationView(Context context, global::Android.Util.IAttributeSet attrs) : base(context) { }
        readonly MenuBuilder menu;
        readonly LinearLayout headers;
        public IMenu Menu => menu ?? (menuField ??= new MenuBuilder(Context));
        MenuBuilder menuField;
        public global::Android.Content.Res.ColorStateList ItemIconTintList { get; set; }
        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;
        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, Menu);
        public View InflateHeaderView(int layout)
        {
            var h = LayoutInflater.From(Context).Inflate(layout, this, false);
            // Headers become direct children of this view, at the next header index, while the
            // Material view puts them in the header area of its menu list.
            AddView(h, HeaderCount++);
            return h;
        }
        public int HeaderCount { get; private set; }
        public bool Select(int id)
        {
            var item = Menu.FindItem(id);
            if (item == null || !item.IsVisible) return false;
            NavigationItemSelected?.Invoke(this, new NavigationItemSelectedEventArgs(true, item));
            return true;
        }
        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem item) { Handled = handled; MenuItem = item; }
            public bool Handled { get; set; }
            public IMenuItem MenuItem { get; }
        }
    }
}

namespace Google.Android.Material.Tabs
{
    /// <summary>Tabs that follow a ViewPager: one tab per page, titled by the pager adapter.</summary>
    public class TabLayout : LinearLayout
    {
        public TabLayout(Context context) : base(context) { }
        /// <summary>
        /// The attribute set is ignored here, as in the other Material constructors below, where
        /// the library reads the styled attributes.
        /// </summary>
        public TabLayout(Context context, global::Android.Util.IAttributeSet attrs) : base(context) { }
        readonly List<Tab> tabs = new();
        AndroidX.ViewPager.Widget.ViewPager pager;
        public int TabCount => tabs.Count;
        public Tab GetTabAt(int i) => i >= 0 && i < tabs.Count ? tabs[i] : null;
        /// <summary>
        /// With no pager attached this gives 0, where the Material TabLayout gives -1 when no tab
        /// is selected.
        /// </summary>
        public int SelectedTabPosition => pager?.CurrentItem ?? 0;
        /// <summary>
        /// The tabs are built once from the adapter as it is now, and no listener is put on the
        /// pager or adapter, so swiping pages or changing the adapter later does not update the
        /// tabs or raise TabSelected, as the library would.
        /// </summary>
        public void SetupWithViewPager(AndroidX.ViewPager.Widget.ViewPager p)
        {
            pager = p;
            tabs.Clear();
            RemoveAllViews();
            for (int i = 0; i < (p.Adapter?.Count ?? 0); i++)
            {
                var t = new Tab(this, i) { Text = p.Adapter.GetPageTitle(i) };
                tabs.Add(t);
                AddView(new TextView(Context) { Text = t.Text });
            }
        }
        public event EventHandler<TabSelectedEventArgs> TabSelected;
        public class Tab : Java.Lang.Object
        {
            readonly TabLayout parent;
            internal Tab(TabLayout p, int position) { parent = p; Position = position; }
            public int Position { get; }
            public string Text { get; set; }
            public bool IsSelected => parent.SelectedTabPosition == Position;
            public void Select()
            {
                if (parent.pager != null) parent.pager.CurrentItem = Position;
                // This fires TabSelected even when the tab is already selected, where the library
                // reports a reselection instead.
                parent.TabSelected?.Invoke(parent, new TabSelectedEventArgs(this));
            }
        }
        public class TabSelectedEventArgs : EventArgs { public TabSelectedEventArgs(Tab t) { Tab = t; } public Tab Tab { get; } }
    }
}

namespace Google.Android.Material.AppBar
{
    public class AppBarLayout : LinearLayout
    {
        public AppBarLayout(Context context) : base(context) { }
        public AppBarLayout(Context context, global::Android.Util.IAttributeSet attrs) : base(context) { }
    }
}

namespace Google.Android.Material.BottomSheet
{
    public class BottomSheetDialog : AndroidX.AppCompat.App.AppCompatDialog
    {
        public BottomSheetDialog(Context context) : base(context) { }
    }
}

namespace Google.Android.Material.Button
{
    public class MaterialButton : global::Android.Widget.Button
    {
        public MaterialButton(Context context) : base(context) { }
        public MaterialButton(Context context, global::Android.Util.IAttributeSet attrs) : base(context) { }
    }
}

namespace Google.Android.Material.Card
{
    public class MaterialCardView : AndroidX.CardView.Widget.CardView
    {
        public MaterialCardView(Context context) : base(context) { }
        public MaterialCardView(Context context, global::Android.Util.IAttributeSet attrs) : base(context) { }
    }
}

namespace Google.Android.Material.SwitchMaterial
{
    public class SwitchMaterial : AndroidX.AppCompat.Widget.SwitchCompat
    {
        public SwitchMaterial(Context context) : base(context) { }
        public SwitchMaterial(Context context, global::Android.Util.IAttributeSet attrs) : base(context) { }
    }
}
