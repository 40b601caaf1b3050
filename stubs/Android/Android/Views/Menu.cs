// Stand-in for Android.Views menus (Mono.Android): menus inflated from Resources/menu, items with state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public interface IMenu
    {
        IMenuItem FindItem(int id);
        IMenuItem Add(int groupId, int itemId, int order, string title);
    }

    public interface ISubMenu : IMenu { }

    public interface IMenuItemOnMenuItemClickListener { bool OnMenuItemClick(IMenuItem item); }
    public interface IMenuItemOnActionExpandListener { bool OnMenuItemActionExpand(IMenuItem item); bool OnMenuItemActionCollapse(IMenuItem item); }

    public interface IMenuItem
    {
        int ItemId { get; }
        bool IsVisible { get; }
        View ActionView { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetChecked(bool isChecked);
        IMenuItem SetIcon(Drawable icon);
    }

    public class MenuBuilder : Java.Lang.Object, ISubMenu
    {
        public MenuBuilder(Context context) { Context = context; }
        public Context Context { get; }
        public readonly List<MenuItemImpl> Items = new();
        public IMenuItem FindItem(int id)
        {
            foreach (var i in Items)
                if (i.ItemId == id) return i;
                else if (i.Sub?.FindItem(id) is IMenuItem s) return s;
            return null;
        }
        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            // The order argument is ignored and items stay in the order they are added, where
            // Android sorts them by order.
            var i = new MenuItemImpl(this, itemId, groupId) { Title = title };
            Items.Add(i);
            return i;
        }
        public override string ToString() => string.Join(" | ", Items.Where(i => i.IsVisible));
    }

    public class MenuItemImpl : Java.Lang.Object, IMenuItem
    {
        readonly MenuBuilder menu;
        public MenuItemImpl(MenuBuilder menu, int id, int group) { this.menu = menu; ItemId = id; GroupId = group; }
        public int ItemId { get; }
        public int GroupId { get; }
        public string Title { get; set; }
        public bool IsVisible { get; private set; } = true;
        public bool IsChecked { get; private set; }
        public bool IsEnabled { get; private set; } = true;
        public bool IsCheckable { get; private set; }
        public View ActionView { get; private set; }
        public Drawable Icon { get; private set; }
        public int? Badge { get; set; }
        internal MenuBuilder Sub;
        public ISubMenu SubMenu => Sub;
        IMenuItemOnMenuItemClickListener click;
        IMenuItemOnActionExpandListener expand;
        public IMenuItem SetTitle(string title) { Title = title; return this; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        /// <summary>An item of a group with checkableBehavior="single": checking it unchecks the others.</summary>
        internal bool Single;
        public IMenuItem SetChecked(bool c) { if (c && Single) foreach (var o in menu.Items) if (o.Single && o.GroupId == GroupId) o.IsChecked = false; IsChecked = c; return this; }
        public IMenuItem SetCheckable(bool c) { IsCheckable = c; return this; }
        public IMenuItem SetEnabled(bool e) { IsEnabled = e; return this; }
        public IMenuItem SetIcon(int resId) { Icon = new Drawable(resId); return this; }
        public IMenuItem SetIcon(Drawable icon) { Icon = icon; return this; }
        public IMenuItem SetActionView(View view) { ActionView = view; return this; }
        public IMenuItem SetActionView(int resId) => SetActionView(LayoutInflater.From(menu.Context).Inflate(resId, null));
        public event EventHandler<IMenuItemOnMenuItemClickEventArgs> MenuItemClick;
        public bool ExpandActionView() => expand?.OnMenuItemActionExpand(this) ?? true;

        /// <summary>A tap on the item: its own listener first, else the screen's handler.</summary>
        public bool Tap(Func<bool> screen)
        {
            if (!IsEnabled || !IsVisible) return false;
            // Every tap toggles a checkable item, where Android leaves the checked state of an
            // options-menu item for the app to set.
            if (IsCheckable) IsChecked = !IsChecked;
            if (click != null && click.OnMenuItemClick(this)) return true;
            if (MenuItemClick != null) { MenuItemClick(this, new IMenuItemOnMenuItemClickEventArgs(this)); return true; }
            if (ActionView != null) ExpandActionView();
            return screen();
        }
        public override string ToString() => (Title ?? Device.ResourceName(ItemId).name) + (IsChecked ? " [x]" : "") + (Badge != null ? " (" + Badge + ")" : "");
    }

    public class IMenuItemOnMenuItemClickEventArgs : EventArgs
    {
        public IMenuItemOnMenuItemClickEventArgs(IMenuItem item) { Item = item; }
        public IMenuItem Item { get; }
    }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;
        public MenuInflater(Context context) { this.context = context; }

        /// <summary>Adds the items of Resources/menu/NAME.xml to the menu.</summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            var file = Path.Combine(Device.ResourcesDir, "menu", Device.ResourceName(menuRes).name + ".xml");
            // A menu file that is not found adds nothing, where Android throws.
            if (File.Exists(file)) Add(XDocument.Load(file).Root, (MenuBuilder)menu, 0);
        }

        void Add(XElement parent, MenuBuilder menu, int group)
        {
            foreach (var e in parent.Elements())
            {
                if (e.Name.LocalName == "group") { Add(e, menu, Layouts.Id(e, "id")); continue; }
                if (e.Name.LocalName != "item") continue;
                // Every item gets order 0, since orderInCategory and showAsAction are not read.
                var item = (MenuItemImpl)menu.Add(group, Layouts.Id(e, "id"), 0, Layouts.Text(e, "title"));
                if (Layouts.Attr(e, "visible") == "false") item.SetVisible(false);
                if (Layouts.Attr(e, "enabled") == "false") item.SetEnabled(false);
                if (Layouts.Attr(e, "checkable") == "true") item.SetCheckable(true);
                // Only checkableBehavior="single" is read; on Android, "all" also makes every item
                // of the group checkable, and a group's visible and enabled apply to its items.
                item.Single = parent.Name.LocalName == "group" && Layouts.Attr(parent, "checkableBehavior") == "single";
                if (Layouts.Attr(e, "checked") == "true") item.SetChecked(true);
                if (Layouts.Attr(e, "icon") is string icon) item.SetIcon(Layouts.Ref(icon));
                if (Layouts.Attr(e, "actionViewClass") is string cls) item.SetActionView(Layouts.Create(cls, context));
                if (Layouts.Attr(e, "actionLayout") is string lay) item.SetActionView(Layouts.Ref(lay));
                if (e.Element("menu") is XElement sub) { item.Sub = new MenuBuilder(context); Add(sub, item.Sub, 0); }
            }
        }
    }
}
