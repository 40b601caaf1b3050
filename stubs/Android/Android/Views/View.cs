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
    public enum ScrollbarStyles { InsideOverlay = 0, InsideInset = 16777216, OutsideOverlay = 33554432, OutsideInset = 50331648 }
    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4, ViewStart = 5, ViewEnd = 6 }
    public enum LayoutDirection { Ltr = 0, Rtl = 1 }

    public partial class View : Java.Lang.Object
    {
        public const int NoId = -1;
        public View(Context context) { Context = context; }
        public View(Context context, Android.Util.IAttributeSet attrs) : this(context) { }
        public View(Context context, Android.Util.IAttributeSet attrs, int defStyle) : this(context) { }
        public View(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }

        public Context Context { get; }
        public virtual int Id { get; set; } = NoId;
        public ViewStates Visibility { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public virtual bool Selected { get; set; }
        public bool Activated { get; set; }
        public bool Clickable { get; set; }
        public bool LongClickable { get; set; }
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public bool HasFocus { get; private set; }
        public float Alpha { get; set; } = 1;
        public float Rotation { get; set; }
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
        public float Elevation { get; set; }
        public float GetX() => 0;
        public float GetY() => 0;
        public int Width => LayoutParameters?.Width > 0 ? LayoutParameters.Width : 0;
        public int Height => LayoutParameters?.Height > 0 ? LayoutParameters.Height : 0;
        public int MeasuredWidth => Width;
        public int MeasuredHeight => Height;
        public int Left => 0;
        public int Top => 0;
        public int Bottom => Height;
        public int Right => Width;
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public int MinimumHeight { get; set; }
        public int MinimumWidth { get; set; }
        public bool VerticalScrollBarEnabled { get; set; } = true;
        public bool HorizontalScrollBarEnabled { get; set; } = true;
        public bool ScrollbarFadingEnabled { get; set; } = true;
        public ScrollbarStyles ScrollBarStyle { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public LayoutDirection LayoutDirection { get; set; }
        public bool KeepScreenOn { get; set; }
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
        public bool IsShown { get { for (var v = this; v != null; v = v.Parent) if (v.Visibility != ViewStates.Visible) return false; return true; } }
        /// <summary>In an activity's content, or in a dialog that is showing.</summary>
        public bool IsAttachedToWindow { get { var r = RootView; if (r is ViewGroup g && g.Id == Android.Resource.Id.Content) return true; lock (Device.Dialogs) return Device.Dialogs.Any(d => d.ContentView?.RootView == r); } }
        public IViewParent ParentView => Parent;
        public Resources Resources => Context.Resources;
        public Android.OS.Handler Handler => new Android.OS.Handler();
        public Android.OS.IBinder WindowToken { get; } = new Android.OS.Binder();

        readonly Dictionary<int, Java.Lang.Object> tags = new();
        public void SetTag(int key, Java.Lang.Object value) => tags[key] = value;
        public Java.Lang.Object GetTag(int key) => tags.TryGetValue(key, out var v) ? v : null;

        public View FindViewById(int id) => id == NoId ? null : Find(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        public View FindViewWithTag(Java.Lang.Object tag) => FindWhere(v => Equals(v.Tag, tag) || v.Tag?.ToString() == tag?.ToString());
        protected internal virtual View Find(int id) => Id == id ? this : null;
        protected internal virtual View FindWhere(Func<View, bool> test) => test(this) ? this : null;

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<KeyEventArgs> KeyPress;
        IOnClickListener clickListener;
        IOnLongClickListener longClickListener;
        public void SetOnClickListener(IOnClickListener l) { clickListener = l; Clickable = true; }
        public void SetOnLongClickListener(IOnLongClickListener l) => longClickListener = l;
        public void SetOnTouchListener(IOnTouchListener l) { }
        public bool HasOnClickListeners => clickListener != null || Click != null;

        /// <summary>A tap on the view, as the user's finger makes it.</summary>
        public virtual bool PerformClick()
        {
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
        public virtual bool OnTouchEvent(MotionEvent e) => false;

        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        public bool Post(Action action) { Device.Post(action); return true; }
        public bool Post(Java.Lang.IRunnable r) { Device.Post(r.Run); return true; }
        public bool PostDelayed(Action action, long delayMillis) { Device.Post(action, delayMillis); return true; }
        public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis) { Device.Post(r.Run, delayMillis); return true; }

        public void SetBackgroundDrawable(Drawable d) => Background = d;
        public void SetBackgroundColor(Color c) { BackgroundColor = c; Background = new ColorDrawable(c); }
        public void SetBackgroundResource(int resId) => Background = new Drawable(resId);
        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        public void SetPaddingRelative(int start, int top, int end, int bottom) => SetPadding(start, top, end, bottom);
        public bool RequestFocus() { HasFocus = true; FocusChange?.Invoke(this, new FocusChangeEventArgs(true)); return true; }
        public void ClearFocus() { if (!HasFocus) return; HasFocus = false; FocusChange?.Invoke(this, new FocusChangeEventArgs(false)); }
        public void Invalidate() { }
        public void RequestLayout() { }
        public void BringToFront() { }
        public void ScrollTo(int x, int y) { ScrollX = x; ScrollY = y; }
        public void Measure(int w, int h) { }
        public void StartAnimation(Android.Views.Animations.Animation a) { }
        public void ClearAnimation() { }
        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);
        public void SetLayerType(LayerType type, Paint paint) { }
        public ViewTreeObserver ViewTreeObserver { get; } = new ViewTreeObserver();
        public override string ToString() => GetType().Name + (Id != NoId ? "#" + Device.ResourceName(Id).name : "");

        public interface IOnClickListener { void OnClick(View v); }
        public interface IOnLongClickListener { bool OnLongClick(View v); }
        public interface IOnTouchListener { bool OnTouch(View v, MotionEvent e); }

        public class LongClickEventArgs : EventArgs { public LongClickEventArgs(bool handled) { Handled = handled; } public bool Handled { get; set; } }
        public class TouchEventArgs : EventArgs { public bool Handled { get; set; } public MotionEvent Event { get; init; } }
        public class FocusChangeEventArgs : EventArgs { public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; } public bool HasFocus { get; } }
        public class KeyEventArgs : EventArgs { public bool Handled { get; set; } public Keycode KeyCode { get; init; } public KeyEvent Event { get; init; } }
    }

    public enum LayerType { None, Software, Hardware }

    public interface IViewParent { }

    public class ViewTreeObserver : Java.Lang.Object
    {
        public event EventHandler GlobalLayout;
    }

    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View v;
        public ViewPropertyAnimator(View v) { this.v = v; }
        public ViewPropertyAnimator Alpha(float a) { v.Alpha = a; return this; }
        public ViewPropertyAnimator TranslationY(float y) { v.TranslationY = y; return this; }
        public ViewPropertyAnimator TranslationX(float x) { v.TranslationX = x; return this; }
        public ViewPropertyAnimator Rotation(float r) { v.Rotation = r; return this; }
        public ViewPropertyAnimator SetDuration(long ms) => this;
        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable r) { Device.Post(r.Run); return this; }
        public void Start() { }
    }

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
            child.Parent?.RemoveView(child);
            child.LayoutParameters ??= NewLayoutParams(-2, -2);
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
            child.Parent = this;
        }
        public void AddView(View child, LayoutParams p) { child.LayoutParameters = p; AddView(child); }
        public void AddView(View child, int index, LayoutParams p) { child.LayoutParameters = p; AddView(child, index); }
        public void AddView(View child, int width, int height) { child.LayoutParameters = NewLayoutParams(width, height); AddView(child); }
        public virtual void RemoveView(View child) { if (children.Remove(child)) child.Parent = null; }
        public void RemoveViewAt(int i) => RemoveView(children[i]);
        public void RemoveViews(int start, int count) { for (int i = 0; i < count; i++) RemoveViewAt(start); }
        public virtual void RemoveAllViews() { foreach (var c in children) c.Parent = null; children.Clear(); }
        public void RemoveAllViewsInLayout() => RemoveAllViews();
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
            public const int MatchParent = -1, WrapContent = -2, FillParent = -1;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams p) : this(p.Width, p.Height) { }
            public int Width { get; set; }
            public int Height { get; set; }
        }
    }

    public enum DescendantFocusability { BeforeDescendants = 131072, AfterDescendants = 262144, BlockDescendants = 393216 }

    [Flags]
    public enum GravityFlags { NoGravity = 0, Top = 48, Bottom = 80, Left = 3, Right = 5, Start = 8388611, End = 8388613, CenterVertical = 16, CenterHorizontal = 1, Center = 17, FillHorizontal = 7, FillVertical = 112, Fill = 119 }

    [Flags]
    public enum WindowManagerFlags { KeepScreenOn = 128, Fullscreen = 1024, Secure = 8192, TranslucentStatus = 67108864, DrawsSystemBarBackgrounds = unchecked((int)0x80000000) }

    [Flags]
    public enum SoftInput { StateHidden = 2, StateAlwaysHidden = 3, AdjustResize = 16, AdjustPan = 32 }

    public class Window : Java.Lang.Object
    {
        public Drawable Background { get; private set; }
        public void SetBackgroundDrawable(Drawable d) => Background = d;
        public void SetBackgroundDrawableResource(int id) => Background = new Drawable(id);
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
        public WindowManagerFlags Flags { get; private set; }
        public void AddFlags(WindowManagerFlags f) => Flags |= f;
        public void ClearFlags(WindowManagerFlags f) => Flags &= ~f;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
        public void SetSoftInputMode(SoftInput mode) { }
        public void SetStatusBarColor(Color c) { }
        public void SetLayout(int width, int height) { }
        public void SetGravity(GravityFlags g) => Attributes.Gravity = g;
        public View DecorView { get; } = new View(Application.Context);
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(-1, -1) { }
        public GravityFlags Gravity { get; set; }
        public float ScreenBrightness { get; set; } = -1;
        public float DimAmount { get; set; }
    }

    public interface IWindowManager { Display DefaultDisplay { get; } }
    class WindowManagerImpl : Java.Lang.Object, IWindowManager { public Display DefaultDisplay { get; } = new Display(); }
    public class Display : Java.Lang.Object
    {
        public void GetMetrics(Android.Util.DisplayMetrics m) { var d = Resources.Instance.DisplayMetrics; m.Density = d.Density; m.WidthPixels = d.WidthPixels; m.HeightPixels = d.HeightPixels; m.DensityDpi = d.DensityDpi; }
        public void GetSize(Point p) { p.X = Resources.Instance.DisplayMetrics.WidthPixels; p.Y = Resources.Instance.DisplayMetrics.HeightPixels; }
        public int Width => Resources.Instance.DisplayMetrics.WidthPixels;
        public int Height => Resources.Instance.DisplayMetrics.HeightPixels;
    }

    public class LayoutInflater : Java.Lang.Object
    {
        public LayoutInflater(Context c) { Context = c; }
        public Context Context { get; }
        public static LayoutInflater From(Context c) => new LayoutInflater(c);
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => Layouts.Inflate(Context, resource, root, attachToRoot);
    }

    public enum Keycode { Back = 4, Enter = 66, Search = 84, Menu = 82 }
    public enum KeyEventActions { Down = 0, Up = 1 }
    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
        public int RepeatCount => 0;
    }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }
    public class MotionEvent : Java.Lang.Object
    {
        public MotionEventActions Action { get; init; }
        public float GetX() => 0;
        public float GetY() => 0;
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
    public enum ShowFlags { Implicit = 1, Forced = 2 }
    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder token, HideSoftInputFlags flags) => true;
        public bool ShowSoftInput(View view, ShowFlags flags) => true;
        public void ToggleSoftInput(ShowFlags show, HideSoftInputFlags hide) { }
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
        public interface IAnimationListener { void OnAnimationStart(Animation a); void OnAnimationEnd(Animation a); void OnAnimationRepeat(Animation a); }
    }
    public static class AnimationUtils
    {
        public static Animation LoadAnimation(Context context, int id) => new Animation();
    }
}

namespace Android.Util
{
    public interface IAttributeSet { }
}
