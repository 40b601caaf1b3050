// Stand-in for AndroidX layout libraries (AndroidX bindings): drawer, swipe refresh, constraint, card, nested scroll, pager, recycler.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace AndroidX.DrawerLayout.Widget
{
    /// <summary>A drawer that opens and closes (at once) and says so.</summary>
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context) { }
        public DrawerLayout(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        readonly HashSet<View> open = new();
        public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;
        public event EventHandler<DrawerClosedEventArgs> DrawerClosed;
        /// <summary>
        /// The gravity is ignored: with two or more children the last child is the drawer,
        /// otherwise null, so OpenDrawer(gravity) does nothing where the real DrawerLayout throws
        /// for a gravity with no drawer.
        /// </summary>
        View Drawer(int gravity) { for (int i = ChildCount - 1; i > 0; i--) return GetChildAt(i); return null; }
        public bool IsDrawerOpen(View drawer) => open.Contains(drawer);
        /// <summary>
        /// The drawer opens at once and DrawerOpened fires before the call returns; the real drawer
        /// slides open and fires when it settles.
        /// </summary>
        public void OpenDrawer(View drawer) { if (drawer != null && open.Add(drawer)) DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs(drawer)); }
        public void OpenDrawer(int gravity) => OpenDrawer(Drawer(gravity));
        public void CloseDrawer(View drawer) { if (drawer != null && open.Remove(drawer)) DrawerClosed?.Invoke(this, new DrawerClosedEventArgs(drawer)); }
        /// <summary>
        /// Every open drawer closes whatever the gravity, unlike the real class, which closes only
        /// the drawer on that side.
        /// </summary>
        public void CloseDrawer(int gravity) { foreach (var d in new List<View>(open)) CloseDrawer(d); }
        public void CloseDrawers() => CloseDrawer(0);

        public class DrawerOpenedEventArgs : EventArgs { public DrawerOpenedEventArgs(View v) { DrawerView = v; } public View DrawerView { get; } }
        public class DrawerClosedEventArgs : EventArgs { public DrawerClosedEventArgs(View v) { DrawerView = v; } public View DrawerView { get; } }
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    /// <summary>Pull to refresh: Pull() sets Refreshing and raises Refresh, as the user's gesture does.</summary>
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }
        public SwipeRefreshLayout(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public bool Refreshing { get; set; }
        public event EventHandler Refresh;
        IOnRefreshListener listener;
        public void SetColorSchemeResources(params int[] colors) { }
        public void Pull()
        {
            if (!Enabled) return;
            Refreshing = true;
            listener?.OnRefresh();
            Refresh?.Invoke(this, EventArgs.Empty);
        }
        public interface IOnRefreshListener { void OnRefresh(); }
    }
}

namespace AndroidX.ConstraintLayout.Widget
{
    public class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context) : base(context) { }
        public ConstraintLayout(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        protected internal override ViewGroup.LayoutParams NewLayoutParams(int w, int h) => new LayoutParams(w, h);
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }
        }
    }
}

namespace AndroidX.CardView.Widget
{
    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context) { }
        public CardView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }
}

namespace AndroidX.Core.Widget
{
    public class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context) : base(context) { }
        public NestedScrollView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }
}

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        public string GetPageTitle(int position) => GetPageTitleFormatted(position)?.ToString();
        internal readonly List<ViewPager> pagers = new();
        internal virtual void Build(ViewPager pager) { }
        internal virtual void Select(ViewPager pager, int position) { }
    }

    /// <summary>All pages are built when the adapter is set; CurrentItem picks the one shown.</summary>
    public class ViewPager : ViewGroup
    {
        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        PagerAdapter adapter;
        int current;
        readonly List<IOnPageChangeListener> listeners = new();
        public PagerAdapter Adapter
        {
            get => adapter;
            set { adapter?.pagers.Remove(this); adapter = value; RemoveAllViews(); if (value == null) return; value.pagers.Add(this); value.Build(this); Show(); }
        }
        public int CurrentItem { get => current; set => SetCurrentItem(value, false); }
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            // With an adapter, an item out of range is kept as is and hides every page, while the
            // real ViewPager clamps it to the first or last page.
            if (adapter == null || item < 0 || item >= adapter.Count || item == current) { current = item; Show(); return; }
            current = item;
            Show();
            adapter.Select(this, item);
            // Only OnPageSelected is called; OnPageScrolled and OnPageScrollStateChanged never
            // run, though a real swipe or smooth scroll raises them.
            foreach (var l in listeners.ToArray()) l.OnPageSelected(item);
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
        }
        void Show() { for (int i = 0; i < ChildCount; i++) GetChildAt(i).Visibility = i == current ? ViewStates.Visible : ViewStates.Gone; }
        public void AddOnPageChangeListener(IOnPageChangeListener l) => listeners.Add(l);
        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public interface IOnPageChangeListener
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }
        public class PageSelectedEventArgs : EventArgs { public PageSelectedEventArgs(int p) { Position = p; } public int Position { get; } }
    }
}

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(global::Android.App.Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
    }
}

namespace AndroidX.Core.View
{
    public static class ViewCompat
    {
    }
}

namespace AndroidX.Core.Content.Res
{
    public static class ResourcesCompat
    {
    }
}

namespace AndroidX.Browser.CustomTabs
{
    public class CustomTabsSession : Java.Lang.Object { }

    public class CustomTabsActivityManager : Java.Lang.Object
    {
        public CustomTabsActivityManager(global::Android.App.Activity activity) { }
        public CustomTabsSession Session { get; } = new CustomTabsSession();
    }

    /// <summary>A page opened in a custom tab: the device shows it as going outside the app.</summary>
    public class CustomTabsIntent : Java.Lang.Object
    {
        public Intent Intent { get; } = new Intent(Intent.ActionView);
        public void LaunchUrl(Context context, Android.Net.Uri url) => Device.OpenExternal("custom tab " + url);

        public class Builder : Java.Lang.Object
        {
            public Builder(CustomTabsSession session) { }
            public Builder EnableUrlBarHiding() => this;
            public Builder SetUrlBarHidingEnabled(bool e) => this;
            public Builder SetShowTitle(bool s) => this;
            public Builder SetToolbarColor(int color) => this;
            public Builder SetCloseButtonIcon(Android.Graphics.Bitmap icon) => this;
            public Builder SetStartAnimations(Context c, int enter, int exit) => this;
            public Builder SetExitAnimations(Context c, int enter, int exit) => this;
            public CustomTabsIntent Build() => new CustomTabsIntent();
        }
    }
}
