// Stand-in for Cheesebaron.SlidingUpPanel and Com.Mikepenz.Actionitembadge (library bindings).
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;

namespace Cheesebaron.SlidingUpPanel
{
    public enum SlidingState { Collapsed, Expanded, Anchored }

    public class SlidingUpPanelEventArgs : EventArgs
    {
        public View Panel { get; set; }
        public float SlideOffset { get; set; }
    }

    /// <summary>A panel over the main view: expand, anchor and collapse happen at once and raise their events.</summary>
    public class SlidingUpPanelLayout : ViewGroup
    {
        public SlidingUpPanelLayout(Context context) : base(context) { }
        /// <summary>
        /// The attribute set is ignored, so panel height, shadow and anchor set in the layout XML
        /// do not reach this stub.
        /// </summary>
        public SlidingUpPanelLayout(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public SlidingState State { get; private set; } = SlidingState.Collapsed;
        public float AnchorPoint { get; set; }
        public int PanelHeight { get; set; }
        public bool SlidingEnabled { get; set; } = true;
        public Color CoveredFadeColor { get; set; }
        public Drawable ShadowDrawable { get; set; }
        View dragView;
        /// <summary>A tap on the drag view opens the panel (to the anchor, if set) or closes it.</summary>
        public View DragView { get => dragView; set { dragView = value; if (value != null) value.Click += (s, e) => { if (!SlidingEnabled) return; if (IsExpanded || IsAnchored) CollapsePane(); else ExpandPane(AnchorPoint > 0 ? AnchorPoint : 1f); }; } }
        public bool IsExpanded => State == SlidingState.Expanded;
        public bool IsAnchored => State == SlidingState.Anchored;
        public event EventHandler<SlidingUpPanelEventArgs> PanelExpanded, PanelCollapsed, PanelAnchored;
        View Panel => GetChildAt(1);
        void Go(SlidingState s, EventHandler<SlidingUpPanelEventArgs> ev, float offset)
        {
            State = s;
            ev?.Invoke(this, new SlidingUpPanelEventArgs { Panel = Panel, SlideOffset = offset });
        }
        public bool ExpandPane(float offset)
        {
            if (offset < 1f && AnchorPoint > 0) Go(SlidingState.Anchored, PanelAnchored, offset);
            else Go(SlidingState.Expanded, PanelExpanded, 1f);
            return true;
        }
        public bool CollapsePane() { Go(SlidingState.Collapsed, PanelCollapsed, 0); return true; }
    }
}

namespace Com.Mikepenz.Actionitembadge.Library
{
    /// <summary>A count badge on a menu item: shown as the item's title suffix.</summary>
    public static class ActionItemBadge
    {
        public enum BadgeStyles { Grey, DarkGrey, Red }
        /// <summary>
        /// The activity and style are ignored, and a badge text that is not a whole number clears
        /// the count, where the library shows the text as given.
        /// </summary>
        public static void Update(Activity activity, IMenuItem item, Drawable icon, BadgeStyles style, string badge)
        {
            if (item == null) return;
            item.SetIcon(icon).SetVisible(true);
            ((MenuItemImpl)item).Badge = int.TryParse(badge, out var n) ? n : null;
        }
        public static void Hide(IMenuItem item) { if (item != null) ((MenuItemImpl)item).Badge = null; }
    }
}
