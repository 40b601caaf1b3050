// Stand-in for Android.Widget adapters and adapter views (Mono.Android): rows are built through the adapter.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }
    public interface IListAdapter : IAdapter { bool IsEnabled(int position); }
    public interface ISpinnerAdapter : IAdapter { View GetDropDownView(int position, View convertView, ViewGroup parent); }
    public interface IFilterable { Filter Filter { get; } }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        protected BaseAdapter() { }
        readonly List<DataSetObserver> observers = new();
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public virtual int ViewTypeCount => 1;
        public virtual int GetItemViewType(int position) => 0;
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEnabled(int position) => true;
        public virtual bool IsEmpty => Count == 0;
        public virtual void NotifyDataSetChanged() { foreach (var o in observers.ToArray()) o.OnChanged(); }
        public virtual void NotifyDataSetInvalidated() { foreach (var o in observers.ToArray()) o.OnInvalidated(); }
        public void RegisterDataSetObserver(DataSetObserver observer) { if (!observers.Contains(observer)) observers.Add(observer); }
        public void UnregisterDataSetObserver(DataSetObserver observer) => observers.Remove(observer);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object ?? new Java.Lang.Object { Value = this[position] };
    }

    /// <summary>Rows are a text view (android:id/text1) of the given layout showing each item's ToString.</summary>
    public class ArrayAdapter : BaseAdapter, IFilterable
    {
        readonly int layout, textId;
        int dropDownLayout;
        internal readonly List<object> Items;
        internal ArrayAdapter(Context context, int layout, int textViewResourceId, IEnumerable<object> objects)
        {
            Context = context; this.layout = layout; textId = textViewResourceId; Items = objects.ToList();
        }
        public Context Context { get; }
        public override int Count => Items.Count;
        public override Java.Lang.Object GetItem(int position) => Items[position] as Java.Lang.Object ?? new Java.Lang.Object { Value = Items[position] };
        public override long GetItemId(int position) => position;
        public void SetDropDownViewResource(int resource) => dropDownLayout = resource;
        /// <summary>
        /// Gives null in this stub, unlike Android, whose ArrayAdapter returns a working filter
        /// over its items.
        /// </summary>
        public Filter Filter => null;
        View Row(int layoutId, int position, ViewGroup parent)
        {
            var v = LayoutInflater.From(Context).Inflate(layoutId, parent, false);
            // With no text view id, Android casts the row itself to TextView and throws if it is
            // not one; here the lookup falls back to android:id/text1, and a row with no text view
            // is left blank.
            var tv = (textId != 0 ? v.FindViewById<TextView>(textId) : null) ?? v as TextView ?? v.FindViewById<TextView>(Android.Resource.Id.Text1);
            if (tv != null) tv.Text = Items[position]?.ToString();
            return v;
        }
        /// <summary>
        /// Each call inflates a fresh row and convertView is ignored, while Android's ArrayAdapter
        /// reuses a convertView it is given.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent) => Row(layout, position, parent);
        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => Row(dropDownLayout != 0 ? dropDownLayout : layout, position, parent);
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int layout) : base(context, layout, 0, new List<object>()) { }
        public ArrayAdapter(Context context, int layout, IList<T> objects) : base(context, layout, 0, objects.Cast<object>()) { }
        public new T GetItem(int position) => (T)Items[position];
        public void Add(T item) { Items.Add(item); NotifyDataSetChanged(); }
    }

    /// <summary>What a list's Adapter is once it has header or footer views, as on Android.</summary>
    public class HeaderViewListAdapter : Java.Lang.Object, IListAdapter
    {
        readonly AbsListView list;
        /// <summary>
        /// AddHeaderView's data and selectable arguments are not kept, so in this stub a header or
        /// footer position gives a null item and is never enabled; Android returns the header's
        /// data and its selectable flag there.
        /// </summary>
        internal HeaderViewListAdapter(AbsListView list, IListAdapter wrapped) { this.list = list; WrappedAdapter = wrapped; }
        public IListAdapter WrappedAdapter { get; }
        public int HeadersCount => list.HeaderViewsCount;
        public int FootersCount => list.FooterViewsCount;
        public int Count => HeadersCount + FootersCount + (WrappedAdapter?.Count ?? 0);
        public Java.Lang.Object GetItem(int position) => position >= HeadersCount && position - HeadersCount < (WrappedAdapter?.Count ?? 0) ? WrappedAdapter.GetItem(position - HeadersCount) : null;
        public long GetItemId(int position) => position >= HeadersCount && position - HeadersCount < (WrappedAdapter?.Count ?? 0) ? WrappedAdapter.GetItemId(position - HeadersCount) : -1;
        /// <summary>
        /// Returns the list's child at that position instead of asking the header views or the
        /// wrapped adapter for the row, as Android does.
        /// </summary>
        public View GetView(int position, View convertView, ViewGroup parent) => list.GetChildAt(position);
        public bool IsEnabled(int position) => position >= HeadersCount && position - HeadersCount < (WrappedAdapter?.Count ?? 0) && WrappedAdapter.IsEnabled(position - HeadersCount);
        public void RegisterDataSetObserver(DataSetObserver observer) => WrappedAdapter?.RegisterDataSetObserver(observer);
        public void UnregisterDataSetObserver(DataSetObserver observer) => WrappedAdapter?.UnregisterDataSetObserver(observer);
    }

    /// <summary>A popup menu: shown as a list dialog on the device; a chosen item raises MenuItemClick.</summary>
    public class PopupMenu : Java.Lang.Object
    {
        readonly Context context;
        public PopupMenu(Context context, View anchor) { this.context = context; Menu = new MenuBuilder(context); }
        public IMenu Menu { get; }
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public event EventHandler<DismissEventArgs> DismissEvent;
        Dialog shown;
        public void Show()
        {
            var items = ((MenuBuilder)Menu).Items.Where(i => i.IsVisible).ToList();
            shown = new Dialog(context) { Items = items.Select(i => i.Title).ToArray() };
            shown.ItemClick = (s, e) => MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(items[e.Which]));
            shown.DismissEvent += (s, e) => DismissEvent?.Invoke(this, new DismissEventArgs());
            shown.Show();
        }
        public class MenuItemClickEventArgs : EventArgs { public MenuItemClickEventArgs(IMenuItem item) { Item = item; } public IMenuItem Item { get; } }
        public class DismissEventArgs : EventArgs { }
    }

    public class FilterResults : Java.Lang.Object
    {
        public Java.Lang.Object Values { get; set; }
        public int Count { get; set; }
    }

    /// <summary>Filters off the main thread and publishes on it, as Android does.</summary>
    public abstract class Filter : Java.Lang.Object
    {
        protected abstract FilterResults PerformFiltering(Java.Lang.ICharSequence constraint);
        protected abstract void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results);
        public void InvokeFilter(string constraint) => InvokeFilter(constraint == null ? null : new Java.Lang.String(constraint));
        public void InvokeFilter(Java.Lang.ICharSequence constraint)
        {
            var text = constraint?.ToString();
            Task.Run(() =>
            {
                var r = PerformFiltering(text == null ? null : new Java.Lang.String(text));
                Device.Post(() => PublishResults(text == null ? null : new Java.Lang.String(text), r));
            });
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        public const int InvalidPosition = -1;
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;
        IOnItemClickListener itemClickListener;
        public View EmptyView { get; set; }
        public IAdapter RawAdapter { get; protected set; }
        public int Count => RawAdapter?.Count ?? 0;
        public virtual Java.Lang.Object GetItemAtPosition(int position) => position >= 0 && position < Count ? RawAdapter.GetItem(position) : null;
        public long GetItemIdAtPosition(int position) => position >= 0 && position < Count ? RawAdapter.GetItemId(position) : -1;

        /// <summary>A tap on the row at this position (as Android counts it, headers included).</summary>
        public virtual bool PerformItemClick(View view, int position, long id)
        {
            var e = new ItemClickEventArgs(this, view, position, id);
            itemClickListener?.OnItemClick(this, view, position, id);
            ItemClick?.Invoke(this, e);
            return ItemClick != null || itemClickListener != null;
        }
        public bool PerformItemLongClick(View view, int position, long id)
        {
            ItemLongClick?.Invoke(this, new ItemLongClickEventArgs(true, this, view, position, id));
            return ItemLongClick != null;
        }
        protected void RaiseSelected(View view, int position, long id)
        {
            if (position < 0) NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this));
            else ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, id));
        }

        public interface IOnItemClickListener { void OnItemClick(AdapterView parent, View view, int position, long id); }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
        public class ItemLongClickEventArgs : ItemClickEventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { Handled = handled; }
            public bool Handled { get; set; }
        }
        public class ItemSelectedEventArgs : ItemClickEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
        }
        public class NothingSelectedEventArgs : EventArgs
        {
            public NothingSelectedEventArgs(AdapterView parent) { Parent = parent; }
            public AdapterView Parent { get; }
        }
    }

    /// <summary>
    /// A list that builds its rows through its adapter when the adapter is set and on each data
    /// change: header views, then up to Device.ListRows rows, then footer views.
    /// </summary>
    public abstract class AbsListView : AdapterView
    {
        protected AbsListView(Context context) : base(context) { }
        readonly List<View> headers = new(), footers = new();
        public int HeaderViewsCount => headers.Count;
        public int FooterViewsCount => footers.Count;
        public int SelectedItemPosition { get; protected set; } = InvalidPosition;
        /// <summary>The adapter rows built so far (position in the adapter → row view).</summary>
        public readonly SortedDictionary<int, View> Rows = new();

        class Observer : DataSetObserver
        {
            readonly AbsListView list;
            public Observer(AbsListView l) { list = l; }
            public override void OnChanged() => list.Rebuild();
            public override void OnInvalidated() => list.Rebuild();
        }

        Observer Obs => obs ??= new Observer(this);
        Observer obs;

        protected void SetRawAdapter(IAdapter adapter)
        {
            RawAdapter?.UnregisterDataSetObserver(Obs);
            RawAdapter = adapter;
            adapter?.RegisterDataSetObserver(Obs);
            Rebuild();
        }

        public override Java.Lang.Object GetItemAtPosition(int position) => base.GetItemAtPosition(position - headers.Count);

        /// <summary>Builds the rows again from the adapter.</summary>
        public void Rebuild()
        {
            RemoveAllViews();
            Rows.Clear();
            foreach (var h in headers) base.AddView(h, -1);
            int n = Math.Min(Count, Device.ListRows);
            for (int i = 0; i < n; i++) Row(i);
            foreach (var f in footers) base.AddView(f, -1);
            if (EmptyView != null) EmptyView.Visibility = Count == 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>The row of this adapter position, built now if it was out of sight.</summary>
        public View Row(int position)
        {
            if (Rows.TryGetValue(position, out var v)) return v;
            if (position < 0 || position >= Count) return null;
            v = RawAdapter.GetView(position, null, this) ?? new View(Context);
            Rows[position] = v;
            base.AddView(v, headers.Count + Rows.Keys.Count(k => k < position));
            return v;
        }

        /// <summary>A tap on the adapter row at this position.</summary>
        public bool TapRow(int position)
        {
            var v = Row(position);
            if (v == null) return false;
            if (RawAdapter is IListAdapter la && !la.IsEnabled(position)) return false;
            // A row that has its own click listener takes the tap; the list's item click does not fire.
            if (v.HasOnClickListeners) return v.PerformClick();
            return PerformItemClick(v, position + headers.Count, RawAdapter.GetItemId(position));
        }

        public void AddHeaderView(View v) => AddHeaderView(v, null, true);
        public void AddHeaderView(View v, Java.Lang.Object data, bool selectable) { headers.Add(v); Rebuild(); }
        public bool RemoveHeaderView(View v) { var r = headers.Remove(v); Rebuild(); return r; }
        public void AddFooterView(View v) => AddFooterView(v, null, true);
        public void AddFooterView(View v, Java.Lang.Object data, bool selectable) { footers.Add(v); Rebuild(); }
        /// <summary>
        /// An empty body here; on Android this flag decides whether dividers are drawn after header
        /// views.
        /// </summary>
        public void SetHeaderDividersEnabled(bool e) { }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public IListAdapter Adapter
        {
            // Each read builds a new wrapper, where Android keeps one, so two reads are not the
            // same object.
            get => HeaderViewsCount + FooterViewsCount > 0 && RawAdapter != null ? new HeaderViewListAdapter(this, (IListAdapter)RawAdapter) : (IListAdapter)RawAdapter;
            set => SetRawAdapter(value is HeaderViewListAdapter h ? h.WrappedAdapter : value);
        }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context) { }
        public GridView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    /// <summary>A spinner shows the selected row; setting the adapter selects the first item.</summary>
    public class Spinner : AbsListView
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public ISpinnerAdapter Adapter
        {
            get => (ISpinnerAdapter)RawAdapter;
            set { SetRawAdapter(value); if (Count > 0) { SelectedItemPosition = 0; Device.Post(() => RaiseSelected(Row(0), 0, RawAdapter.GetItemId(0))); } }
        }
        public void SetSelection(int position) { if (SelectedItemPosition == position) return; SelectedItemPosition = position; RaiseSelected(Row(position), position, position >= 0 && position < Count ? RawAdapter.GetItemId(position) : -1); }
        public override bool PerformItemClick(View view, int position, long id) { SetSelection(position); return true; }
    }
}

namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged() { }
        public virtual void OnInvalidated() { }
    }
}

namespace Android.App
{
    public static partial class Device
    {
        /// <summary>How many rows a list builds at once (what a screen shows, and some).</summary>
        public static int ListRows = 40;
    }
}
