// Stand-in for AndroidX.Fragment (AndroidX binding): fragments, their managers and transactions, run on the device.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AndroidX.Fragment.App
{
    public partial class Fragment : Java.Lang.Object
    {
        public Fragment() { }

        // 0 none, 1 attached, 2 created, 3 view created, 4 started, 5 resumed
        internal int State;
        internal FragmentManager Manager;
        internal View ContainerView;
        FragmentManager child;

        public FragmentActivity Activity => Manager?.Activity;
        public Context Context => Activity;
        public Bundle Arguments { get; set; }
        public View View { get; private set; }
        public string Tag { get; internal set; }
        public int Id { get; internal set; }
        public bool HasOptionsMenu { get; set; }
        public bool IsAdded => Manager != null && Manager.Fragments.Contains(this);
        public bool IsHidden { get; internal set; }
        public bool IsRemoving { get; internal set; }
        public bool IsResumed => State == 5;
        public bool IsVisible => IsAdded && !IsHidden && View != null && View.IsAttachedToWindow && View.Visibility == ViewStates.Visible;
        public FragmentManager ChildFragmentManager => child ??= new FragmentManager(null, this);
        public Android.Content.Res.Resources Resources => Android.Content.Res.Resources.Instance;
        public LayoutInflater LayoutInflater => LayoutInflater.From(Activity);
        public FragmentActivity RequireActivity() => Activity ?? throw new InvalidOperationException("Fragment " + this + " not attached to an activity.");
        public Context RequireContext() => RequireActivity();

        public virtual void OnAttach(Context context) { }
        public virtual void OnAttach(Android.App.Activity activity) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnViewStateRestored(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnHiddenChanged(bool hidden) { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual void OnPrepareOptionsMenu(IMenu menu) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public void StartActivity(Intent intent) => RequireActivity().StartActivity(intent);
        public void StartActivityForResult(Intent intent, int requestCode) => RequireActivity().StartFromFragment(this, intent, requestCode);

        /// <summary>Moves the fragment up or down its lifecycle to the given state.</summary>
        internal void MoveTo(int target)
        {
            while (State < target)
            {
                switch (State)
                {
                    // Both overloads are called here. In AndroidX the default OnAttach(Context) is
                    // what calls OnAttach(Activity), so an override of the first that skips its
                    // base call silences the second only on Android.
                    case 0: State = 1; OnAttach((Context)Activity); OnAttach((Android.App.Activity)Activity); break;
                    // Saved state never reaches the fragment in this stub, because every callback
                    // gets null; on Android a recreated fragment gets back the bundle its
                    // OnSaveInstanceState filled.
                    case 1: State = 2; OnCreate(null); break;
                    case 2: State = 3; CreateView(); break;
                    case 3: State = 4; OnStart(); break;
                    case 4: State = 5; OnResume(); break;
                }
                child?.Dispatch();
                if (State < target && Manager == null) return;
            }
            while (State > target)
            {
                child?.Dispatch(Math.Min(target, State - 1));
                switch (State)
                {
                    case 5: State = 4; OnPause(); break;
                    case 4: State = 3; OnStop(); break;
                    case 3: State = 2; DestroyView(); break;
                    case 2: State = 1; OnDestroy(); break;
                    case 1: State = 0; OnDetach(); break;
                }
            }
        }

        internal virtual void CreateView()
        {
            var container = ContainerView as ViewGroup ?? (Id != 0 ? Manager.FindContainer(Id) : null);
            FragmentManager.Inflating.Push(this);
            try { View = OnCreateView(LayoutInflater, container, null); }
            finally { FragmentManager.Inflating.Pop(); }
            if (View != null)
            {
                if (container != null && View.Parent == null) container.AddView(View);
                if (IsHidden) View.Visibility = ViewStates.Gone;
                OnViewCreated(View, null);
            }
            OnActivityCreated(null);
            OnViewStateRestored(null);
        }

        internal virtual void DestroyView()
        {
            OnDestroyView();
            View?.Parent?.RemoveView(View);
            View = null;
        }

        public override string ToString() => GetType().Name + (Tag != null ? "(" + Tag + ")" : "");
    }

    public class ListFragment : Fragment
    {
        public ListView ListView => View?.FindViewById<ListView>(Android.Resource.Id.List) ?? View?.FindWhere(v => v is ListView) as ListView;
        /// <summary>The adapter that the code set (not the list's header wrapper).</summary>
        public IListAdapter ListAdapter
        {
            get => pending;
            set { pending = value; if (ListView != null) ListView.Adapter = value; }
        }
        IListAdapter pending;
        /// <summary>
        /// On Android the list sits in a layout that also holds a progress bar and an empty-text
        /// view. Here the ListView is the whole view, with the list id.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) =>
            new ListView(Activity) { Id = Android.Resource.Id.List };
        public virtual void OnListItemClick(ListView l, View v, int position, long id) { }
        internal override void CreateView()
        {
            base.CreateView();
            var list = ListView;
            if (list == null) return;
            if (pending != null && list.Adapter == null) list.Adapter = pending;
            list.ItemClick += (s, e) => OnListItemClick(list, e.View, e.Position, e.Id);
        }
    }

    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }
        public bool ShowsDialog { get; set; } = true;
        public bool Cancelable { get; set; } = true;
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);
        public void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();
        public virtual void Dismiss() { Dialog?.Dismiss(); if (IsAdded) Manager.BeginTransaction().Remove(this).CommitAllowingStateLoss(); }
        public virtual void OnDismiss(IDialogInterface dialog) { }
        public virtual void OnCancel(IDialogInterface dialog) { }

        internal override void CreateView()
        {
            if (!ShowsDialog) { base.CreateView(); return; }
            Dialog = OnCreateDialog(null);
            Dialog.Cancelable = Cancelable;
            Dialog.DismissEvent += (s, e) => { OnDismiss(Dialog); if (IsAdded && !IsRemoving) Manager.BeginTransaction().Remove(this).CommitAllowingStateLoss(); };
            Dialog.CancelEvent += (s, e) => OnCancel(Dialog);
            ContainerView = new FrameLayout(Activity);
            base.CreateView();
            if (View != null) Dialog.SetContentView(View);
        }
        internal override void DestroyView() { Dialog?.Dismiss(); base.DestroyView(); }
        public override void OnStart() { base.OnStart(); if (ShowsDialog) Dialog?.Show(); }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        internal readonly FragmentManager Manager;
        internal readonly List<(char op, int container, Fragment f)> Ops = new();
        internal bool BackStack;
        internal string Name;
        internal FragmentTransaction(FragmentManager m) { Manager = m; }
        FragmentTransaction Op(char op, int container, Fragment f, string tag = null) { if (tag != null) f.Tag = tag; Ops.Add((op, container, f)); return this; }
        public FragmentTransaction Add(int containerViewId, Fragment f, string tag) => Op('a', containerViewId, f, tag);
        public FragmentTransaction Add(Fragment f, string tag) => Op('a', 0, f, tag);
        public FragmentTransaction Replace(int containerViewId, Fragment f, string tag) => Op('r', containerViewId, f, tag);
        public FragmentTransaction Remove(Fragment f) => Op('d', 0, f);
        public FragmentTransaction AddToBackStack(string name) { BackStack = true; Name = name; return this; }
        /// <summary>Runs on the main-thread queue, as Android commits.</summary>
        public int Commit() { Manager.Enqueue(this); return 0; }
        public int CommitAllowingStateLoss() => Commit();
        /// <summary>
        /// A transaction marked with AddToBackStack runs here and is pushed on the back stack,
        /// whereas AndroidX throws IllegalStateException for it.
        /// </summary>
        public void CommitNow() => Manager.Execute(this);
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly FragmentActivity Host;
        internal readonly Fragment Parent;
        readonly List<Fragment> added = new();
        readonly List<(FragmentTransaction t, List<(char op, int container, Fragment f)> undo)> backStack = new();
        [ThreadStatic] static Stack<Fragment> inflating;
        internal static Stack<Fragment> Inflating => inflating ??= new Stack<Fragment>();

        internal FragmentManager(FragmentActivity host, Fragment parent) { Host = host; Parent = parent; }
        internal FragmentActivity Activity => Host ?? Parent?.Activity;
        public IList<Fragment> Fragments => added.ToList();
        public int BackStackEntryCount => backStack.Count;
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        /// <summary>
        /// Only added fragments are searched here. AndroidX also looks at fragments held by
        /// back-stack entries, which this stub removes from added in Apply.
        /// </summary>
        public Fragment FindFragmentByTag(string tag) => added.LastOrDefault(f => f.Tag == tag);
        readonly List<FragmentTransaction> pending = new();
        internal void Enqueue(FragmentTransaction t) { lock (pending) pending.Add(t); Device.Post(() => ExecutePendingTransactions()); }
        /// <summary>Runs the committed transactions now (Android also does so when the activity starts).</summary>
        public bool ExecutePendingTransactions()
        {
            FragmentTransaction[] run;
            lock (pending) { run = pending.ToArray(); pending.Clear(); }
            foreach (var t in run) Execute(t);
            return run.Length > 0;
        }
        public void PopBackStack() => Device.Post(() => PopBackStackImmediate());
        public bool PopBackStackImmediate()
        {
            if (backStack.Count == 0) return false;
            var (t, undo) = backStack[^1];
            backStack.RemoveAt(backStack.Count - 1);
            foreach (var op in undo.AsEnumerable().Reverse()) Apply(op.op, op.container, op.f, null);
            Activity?.InvalidateOptionsMenu();
            return true;
        }

        /// <summary>The state fragments of this manager follow: the activity's or the parent fragment's.</summary>
        internal int HostState => Parent != null ? Parent.State : Host == null ? 0 : Host.State switch
        {
            ActivityState.Created => 3, ActivityState.Started => 4, ActivityState.Resumed => 5,
            ActivityState.Paused => 4, ActivityState.Stopped => 3, _ => 0
        };

        internal void Dispatch() => Dispatch(HostState);
        internal void Dispatch(int state) { foreach (var f in added.ToArray()) f.MoveTo(Math.Min(state, f.MaxState)); }

        internal ViewGroup FindContainer(int id) => (Parent != null ? Parent.View?.FindViewById(id) : Host?.FindViewById(id)) as ViewGroup
            ?? Activity?.FindViewById(id) as ViewGroup;

        internal void Execute(FragmentTransaction t)
        {
            if (Activity == null || Activity.IsDestroyed) return;
            var undo = new List<(char, int, Fragment)>();
            foreach (var (op, container, f) in t.Ops)
            {
                if (op == 'r')
                    foreach (var old in added.Where(x => x.Id == container && x != f).ToArray())
                    {
                        Apply('d', 0, old, t.BackStack);
                        undo.Add(('a', container, old));
                    }
                Apply(op == 'r' ? 'a' : op, container, f, t.BackStack);
                undo.Add((op switch { 'a' or 'r' => 'd', 'd' => 'a', 'h' => 's', _ => 'h' }, f.Id, f));
            }
            if (t.BackStack) backStack.Add((t, undo));
            Activity.InvalidateOptionsMenu();
        }

        void Apply(char op, int container, Fragment f, bool? keep)
        {
            switch (op)
            {
                case 'a':
                    if (added.Contains(f)) break;
                    f.Manager = this; f.Id = container; f.IsRemoving = false; f.IsHidden = false;
                    added.Add(f);
                    f.MoveTo(Math.Min(HostState, f.MaxState));
                    break;
                case 'd':
                    if (!added.Contains(f)) break;
                    f.IsRemoving = true;
                    f.MoveTo(keep == true ? 2 : 0);
                    added.Remove(f);
                    if (keep != true) f.Manager = null;
                    break;
                case 'h':
                case 's':
                    bool hide = op == 'h';
                    if (f.IsHidden == hide) break;
                    f.IsHidden = hide;
                    if (f.View != null) f.View.Visibility = hide ? ViewStates.Gone : ViewStates.Visible;
                    f.OnHiddenChanged(hide);
                    break;
            }
        }

        /// <summary>A fragment named by a layout's fragment tag: created and added at once, its view in the box.</summary>
        public static void Inflated(Context context, string className, ViewGroup box, string tag)
        {
            var type = Type(className);
            if (type == null) { Device.Record("Missing fragment class " + className); return; }
            var manager = Inflating.Count > 0 ? Inflating.Peek().ChildFragmentManager : (context as FragmentActivity)?.SupportFragmentManager;
            if (manager == null) return;
            var f = (Fragment)Activator.CreateInstance(type);
            f.ContainerView = box;
            f.Tag = tag;
            // A box without an id gets a generated one here. Android instead uses the fragment
            // tag's android:id or android:tag, or the parent's id, and throws when none of these
            // is given.
            if (box.Id == View.NoId) box.Id = 0x7f7f0000 + manager.added.Count;
            manager.Apply('a', box.Id, f, null);
        }

        static Type Type(string name)
        {
            var all = typeof(Fragment).Assembly.GetTypes().Concat(Device.App?.GetTypes() ?? Array.Empty<Type>()).Where(t => typeof(Fragment).IsAssignableFrom(t));
            var last = name.Split('.').Last();
            return all.FirstOrDefault(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase)) ?? all.FirstOrDefault(t => t.Name == last);
        }
    }

    public partial class Fragment
    {
        /// <summary>The highest state the fragment may reach (pages of a pager below the current one stop at started).</summary>
        internal int MaxState = 5;
    }

    public class FragmentActivity : AndroidX.Activity.ComponentActivity
    {
        public FragmentActivity() { }
        FragmentManager manager;
        public FragmentManager SupportFragmentManager => manager ??= new FragmentManager(this, null);
        readonly Dictionary<int, Fragment> resultFragments = new();

        internal void StartFromFragment(Fragment f, Intent intent, int requestCode)
        {
            int code = requestCode & 0xffff | (resultFragments.Count + 1) << 16;
            resultFragments[code] = f;
            StartActivityForResult(intent, code);
        }

        internal override void DoCreate() { base.DoCreate(); SupportFragmentManager.Dispatch(); }
        internal override void DoStart() { SupportFragmentManager.ExecutePendingTransactions(); base.DoStart(); SupportFragmentManager.Dispatch(); }
        internal override void DoResume() { base.DoResume(); SupportFragmentManager.Dispatch(); }
        internal override void DoPause() { SupportFragmentManager.Dispatch(4); base.DoPause(); }
        internal override void DoStop() { SupportFragmentManager.Dispatch(3); base.DoStop(); }
        internal override void DoDestroy() { SupportFragmentManager.Dispatch(0); base.DoDestroy(); }
        // As on Android, every result reaches the activity's OnActivityResult; its base call passes a result for a fragment on to it.
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (resultFragments.Remove(requestCode, out var f)) f.OnActivityResult(requestCode & 0xffff, resultCode, data);
        }

        static IEnumerable<Fragment> Visible(FragmentManager m) =>
            m.Fragments.Where(f => !f.IsHidden && f.State >= 3).SelectMany(f => new[] { f }.Concat(Visible(f.ChildFragmentManager)));

        internal override void BuildOptionsMenu()
        {
            var menu = new MenuBuilder(this);
            OnCreateOptionsMenu(menu);
            foreach (var f in Visible(SupportFragmentManager).Where(f => f.HasOptionsMenu)) f.OnCreateOptionsMenu(menu, MenuInflater);
            OnPrepareOptionsMenu(menu);
            foreach (var f in Visible(SupportFragmentManager).Where(f => f.HasOptionsMenu)) f.OnPrepareOptionsMenu(menu);
            OptionsMenu = menu;
        }

        internal override bool DoMenuItem(IMenuItem item) =>
            OnOptionsItemSelected(item) || Visible(SupportFragmentManager).Where(f => f.HasOptionsMenu).Any(f => f.OnOptionsItemSelected(item));

        public override void OnBackPressed()
        {
            if (SupportFragmentManager.BackStackEntryCount > 0) SupportFragmentManager.PopBackStackImmediate();
            else base.OnBackPressed();
        }
    }

    /// <summary>Pages are fragments of the given manager, all created at once inside the pager.</summary>
    public abstract class FragmentPagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
    {
        public const int BehaviorResumeOnlyCurrentFragment = 1;
        readonly FragmentManager manager;
        readonly int behavior;
        protected FragmentPagerAdapter(FragmentManager fm, int behavior) { manager = fm; this.behavior = behavior; }
        public abstract Fragment GetItem(int position);
        public virtual long GetItemId(int position) => position;

        internal override void Build(AndroidX.ViewPager.Widget.ViewPager pager)
        {
            // Every page's fragment is fetched and added in this one pass. On Android the pager
            // instantiates only the current page and its offscreen neighbours, one on each side by
            // default, so GetItem runs for far pages only once the user nears them.
            for (int i = 0; i < Count; i++)
            {
                var tag = "android:switcher:" + pager.Id + ":" + GetItemId(i);
                var f = manager.FindFragmentByTag(tag) ?? GetItem(i);
                if (f.IsAdded) continue;
                var page = new FrameLayout(pager.Context) { Id = pager.Id };
                pager.AddView(page);
                f.ContainerView = page;
                f.MaxState = behavior == BehaviorResumeOnlyCurrentFragment && i != pager.CurrentItem ? 4 : 5;
                manager.BeginTransaction().Add(pager.Id, f, tag).CommitNow();
            }
        }

        internal override void Select(AndroidX.ViewPager.Widget.ViewPager pager, int position)
        {
            if (behavior != BehaviorResumeOnlyCurrentFragment) return;
            for (int i = 0; i < Count; i++)
                if (manager.FindFragmentByTag("android:switcher:" + pager.Id + ":" + GetItemId(i)) is Fragment f)
                {
                    f.MaxState = i == position ? 5 : 4;
                    f.MoveTo(Math.Min(manager.HostState, f.MaxState));
                }
        }
    }
}

namespace AndroidX.Activity
{
    public class ComponentActivity : Android.App.Activity
    {
    }
}
