// Stand-in for Android.Views.View (Mono.Android): a view with state, events and a place in the tree.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum ScrollbarStyles { InsideInset = 16777216, OutsideOverlay = 33554432 }
    public enum TextAlignment { Center = 4 }

    public partial class View : Java.Lang.Object
    {
        public const int NoId = -1;
        public View(Context context) { Context = context; }
        public View(Context context, Android.Util.IAttributeSet attrs) : this(context) { }

        public Context Context { get; }
        public virtual int Id { get; set; } = NoId;
        public ViewStates Visibility { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public virtual bool Selected { get; set; }
        public bool Clickable { get; set; }
        public bool Focusable { get; set; }
        public bool HasFocus { get; private set; }
        public float Rotation { get; set; }
        /// <summary>
        /// Width and Height come from the layout params, 0 for match_parent or wrap_content; on
        /// Android they are the size measured at layout and stay 0 until then.
        /// </summary>
        public int Width => LayoutParameters?.Width > 0 ? LayoutParameters.Width : 0;
        public int Height => LayoutParameters?.Height > 0 ? LayoutParameters.Height : 0;
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public bool VerticalScrollBarEnabled { get; set; } = true;
        public bool HorizontalScrollBarEnabled { get; set; } = true;
        public bool ScrollbarFadingEnabled { get; set; } = true;
        public ScrollbarStyles ScrollBarStyle { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public int ScrollX { get; private set; }
        public int ScrollY { get; private set; }
        public Java.Lang.Object Tag { get; set; }
        public ViewGroup Parent { get; internal set; }
        public Drawable Background { get; set; }
        public ColorStateList BackgroundTintList { get; set; }
        public Android.Animation.StateListAnimator StateListAnimator { get; set; }
        public Color? BackgroundColor { get; private set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public View RootView { get { var v = this; while (v.Parent != null) v = v.Parent; return v; } }
        /// <summary>In an activity's content, or in a dialog that is showing.</summary>
        public bool IsAttachedToWindow { get { var r = RootView; if (r is ViewGroup g && g.Id == Android.Resource.Id.Content) return true; lock (Device.Dialogs) return Device.Dialogs.Any(d => d.ContentView?.RootView == r); } }
        public Android.OS.IBinder WindowToken { get; } = new Android.OS.Binder();

        readonly Dictionary<int, Java.Lang.Object> tags = new();
        public void SetTag(int key, Java.Lang.Object value) => tags[key] = value;
        public Java.Lang.Object GetTag(int key) => tags.TryGetValue(key, out var v) ? v : null;

        public View FindViewById(int id) => id == NoId ? null : Find(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        protected internal virtual View Find(int id) => Id == id ? this : null;
        protected internal virtual View FindWhere(Func<View, bool> test) => test(this) ? this : null;

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        IOnClickListener clickListener;
        IOnLongClickListener longClickListener;
        public bool HasOnClickListeners => clickListener != null || Click != null;

        /// <summary>A tap on the view, as the user's finger makes it.</summary>
        public virtual bool PerformClick()
        {
            // Here a disabled view does nothing and an enabled one returns true even with no
            // listener, where Android's performClick runs the listener whatever the enabled state
            // and returns true only when one was set.
            if (!Enabled) return false;
            OnClick();
            clickListener?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return true;
        }
        protected virtual void OnClick() { }
        public bool PerformLongClick()
        {
            if (!Enabled) return false;
            var e = new LongClickEventArgs(true);
            LongClick?.Invoke(this, e);
            return (longClickListener?.OnLongClick(this) ?? false) || LongClick != null;
        }

        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        public bool Post(Java.Lang.IRunnable r) { Device.Post(r.Run); return true; }

        public void SetBackgroundColor(Color c) { BackgroundColor = c; Background = new ColorDrawable(c); }
        public void SetBackgroundResource(int resId) => Background = new Drawable(resId);
        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        /// <summary>
        /// Focus is always taken and FocusChange fires even if the view already had it, and no
        /// other view loses focus, where Android returns false for a view that cannot take focus.
        /// </summary>
        public bool RequestFocus() { HasFocus = true; FocusChange?.Invoke(this, new FocusChangeEventArgs(true)); return true; }
        public void ClearFocus() { if (!HasFocus) return; HasFocus = false; FocusChange?.Invoke(this, new FocusChangeEventArgs(false)); }
        public void ScrollTo(int x, int y) { ScrollX = x; ScrollY = y; }
        public override string ToString() => GetType().Name + (Id != NoId ? "#" + Device.ResourceName(Id).name : "");

        public interface IOnClickListener { void OnClick(View v); }
        public interface IOnLongClickListener { bool OnLongClick(View v); }

        public class LongClickEventArgs : EventArgs { public LongClickEventArgs(bool handled) { Handled = handled; } public bool Handled { get; set; } }
        public class FocusChangeEventArgs : EventArgs { public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; } public bool HasFocus { get; } }
    }

    public interface IViewParent { }

    public partial class ViewGroup : View, IViewParent
    {
        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        readonly List<View> children = new();
        public int ChildCount => children.Count;
        public View GetChildAt(int i) => i >= 0 && i < children.Count ? children[i] : null;
        public IReadOnlyList<View> Children => children;
        public DescendantFocusability DescendantFocusability { get; set; }

        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index)
        {
            // A child that already has a parent is moved here, where Android throws an
            // IllegalStateException.
            child.Parent?.RemoveView(child);
            child.LayoutParameters ??= NewLayoutParams(-2, -2);
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
            child.Parent = this;
        }
        public virtual void RemoveView(View child) { if (children.Remove(child)) child.Parent = null; }
        public virtual void RemoveAllViews() { foreach (var c in children) c.Parent = null; children.Clear(); }
        public int IndexOfChild(View v) => children.IndexOf(v);
        public virtual void RequestChildFocus(View child, View focused) { }

        protected internal override View Find(int id)
        {
            if (Id == id) return this;
            foreach (var c in children.ToArray())
                if (c.Find(id) is View v) return v;
            return null;
        }
        protected internal override View FindWhere(Func<View, bool> test)
        {
            if (test(this)) return this;
            foreach (var c in children.ToArray())
                if (c.FindWhere(test) is View v) return v;
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams p) : this(p.Width, p.Height) { }
            public int Width { get; set; }
            public int Height { get; set; }
        }
    }

    public enum DescendantFocusability { BlockDescendants = 393216 }

    [Flags]
    public enum GravityFlags { Bottom = 80, Start = 8388611, End = 8388613, CenterVertical = 16, Center = 17 }

    [Flags]
    public enum WindowManagerFlags { KeepScreenOn = 128 }

    public class Window : Java.Lang.Object
    {
        public Drawable Background { get; private set; }
        public void SetBackgroundDrawable(Drawable d) => Background = d;
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
        public WindowManagerFlags Flags { get; private set; }
        public void ClearFlags(WindowManagerFlags f) => Flags &= ~f;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(-1, -1) { }
        public GravityFlags Gravity { get; set; }
        public float ScreenBrightness { get; set; } = -1;
    }

    public class LayoutInflater : Java.Lang.Object
    {
        public LayoutInflater(Context c) { Context = c; }
        public Context Context { get; }
        public static LayoutInflater From(Context c) => new LayoutInflater(c);
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => Layouts.Inflate(Context, resource, root, attachToRoot);
    }

    public enum Keycode { Back = 4 }
    public enum KeyEventActions { Down = 0 }
    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public class MotionEvent : Java.Lang.Object
    {
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None = 0 }
    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder token, HideSoftInputFlags flags) => true;
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
    }
}

namespace Android.Util
{
    public interface IAttributeSet { }
}
