// Stand-in for AndroidX.AppCompat (AndroidX binding): AppCompatActivity, its action bar, Toolbar and SearchView.
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        public AppCompatActivity() { }
        public ActionBar SupportActionBar { get; private set; }
        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) { SupportActionBar = new ActionBar(toolbar); toolbar.Host = this; if (Title != null) toolbar.Title = Title; }
        public override string Title { get => base.Title; set { base.Title = value; if (SupportActionBar?.Toolbar is Widget.Toolbar t) t.Title = value; } }
        /// <summary>
        /// This stub always returns false. In AppCompat the default looks up the parent activity
        /// declared for this activity, navigates to it and returns true when there is one.
        /// </summary>
        public virtual bool OnSupportNavigateUp() => false;
        internal override bool DoMenuItem(IMenuItem item) =>
            base.DoMenuItem(item) || item.ItemId == Android.Resource.Id.Home && SupportActionBar?.HomeAsUp == true && OnSupportNavigateUp();
    }

    public class ActionBar : Java.Lang.Object
    {
        internal ActionBar(Widget.Toolbar toolbar) { Toolbar = toolbar; }
        internal readonly Widget.Toolbar Toolbar;
        public bool HomeAsUp { get; private set; }
        public void SetDisplayHomeAsUpEnabled(bool e) => HomeAsUp = e;
        /// <summary>
        /// These four setters do nothing in this stub, so the toolbar never changes how it looks;
        /// in AppCompat they show or hide the title and the home icon, enable the home button and
        /// set the up indicator.
        /// </summary>
        public void SetDisplayShowTitleEnabled(bool e) { }
        public void SetDisplayShowHomeEnabled(bool e) { }
        public void SetHomeButtonEnabled(bool e) { }
        public void SetHomeAsUpIndicator(Drawable d) { }
    }

    public class AppCompatDialogFragment : AndroidX.Fragment.App.DialogFragment
    {
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        internal global::Android.App.Activity Host;
        public string Title { get; set; }
        MenuBuilder menu;
        /// <summary>The toolbar's own menu; for the activity's action bar, the activity's options menu.</summary>
        public IMenu Menu => Host?.OptionsMenu ?? (menu ??= new MenuBuilder(Context));
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        protected internal override void Apply(System.Xml.Linq.XElement e) => Title = Layouts.Text(e, "title");

        /// <summary>A tap on an item of the toolbar's own menu.</summary>
        public bool TapItem(int id)
        {
            var item = Menu.FindItem(id);
            if (item == null) return false;
            MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(item));
            return true;
        }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(IMenuItem item) { Item = item; }
            public IMenuItem Item { get; }
        }
    }

    /// <summary>A search field: typing raises QueryTextChange; submitting raises QueryTextSubmit or sends the search to the searchable activity.</summary>
    public class SearchView : LinearLayout
    {
        public SearchView(Context context) : base(context) { }
        public SearchView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public string Query { get; private set; } = "";
        public string QueryHint { get; set; }
        public bool Iconified { get; set; } = true;
        public bool IconifiedByDefault { get; private set; } = true;
        public Android.App.SearchableInfo SearchableInfo { get; private set; }
        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;
        public event EventHandler SearchClick;
        public void SetSearchableInfo(Android.App.SearchableInfo info) => SearchableInfo = info;
        public void SetIconifiedByDefault(bool b) { IconifiedByDefault = b; Iconified = b; }
        public void OnActionViewExpanded() { Iconified = false; SearchClick?.Invoke(this, EventArgs.Empty); }
        public void SetQuery(string query, bool submit)
        {
            if (Query != (query ?? ""))
            {
                Query = query ?? "";
                QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(false, Query));
            }
            // A query made only of spaces still submits here; AppCompat's SearchView submits only
            // when the query's trimmed length is above zero.
            if (!submit || string.IsNullOrEmpty(Query)) return;
            var e = new QueryTextSubmitEventArgs(false, Query);
            QueryTextSubmit?.Invoke(this, e);
            if (!e.Handled && SearchableInfo != null)
            {
                var i = new Intent(Intent.ActionSearch).SetComponent(SearchableInfo.Component).AddFlags(ActivityFlags.SingleTop);
                i.PutExtra(SearchManager.Query, Query);
                Device.Launch(i, Context as global::Android.App.Activity, -1);
            }
        }

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText) { Handled = handled; NewText = newText; }
            public bool Handled { get; set; }
            public string NewText { get; }
        }
        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(bool handled, string query) { Handled = handled; Query = query; }
            public bool Handled { get; set; }
            public string Query { get; }
        }
    }

    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context) : base(context) { }
        public SwitchCompat(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class AppCompatButton : Button
    {
        public AppCompatButton(Context context) : base(context) { }
        public AppCompatButton(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class AppCompatTextView : TextView
    {
        public AppCompatTextView(Context context) : base(context) { }
        public AppCompatTextView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class AppCompatImageView : ImageView
    {
        public AppCompatImageView(Context context) : base(context) { }
        public AppCompatImageView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class AppCompatImageButton : ImageButton
    {
        public AppCompatImageButton(Context context) : base(context) { }
        public AppCompatImageButton(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class AppCompatEditText : EditText
    {
        public AppCompatEditText(Context context) : base(context) { }
        public AppCompatEditText(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }
}

namespace AndroidX.AppCompat.Graphics.Drawable
{
    public class DrawerArrowDrawable : Android.Graphics.Drawables.Drawable
    {
        public DrawerArrowDrawable(Context context) { }
    }
}

namespace AndroidX.AppCompat.Content.Res
{
    public static class AppCompatResources
    {
    }
}

namespace Android.App
{
    public class SearchableInfo : Java.Lang.Object
    {
        public SearchableInfo(ComponentName c) { Component = c; }
        public ComponentName Component { get; }
    }

    public class SearchManager : Java.Lang.Object
    {
        public const string Query = "query";
        /// <summary>
        /// This stub always returns a new SearchableInfo for any component. The Android
        /// SearchManager gives null when the component has no searchable configuration.
        /// </summary>
        public SearchableInfo GetSearchableInfo(ComponentName component) => new SearchableInfo(component);
    }
}
