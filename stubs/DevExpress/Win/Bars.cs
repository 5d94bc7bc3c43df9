// Stand-in for the DevExpress WinForms controls (called members only, built on WinForms), not the real
// library: bar items, standalone bars and popup menus (on ContextMenuStrip), alert windows, tab control, layout items.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars
{
    /// <summary>
    /// Imitates DevExpress bars, alerts, tabs and layout items on plain WinForms. Items register
    /// with a BarManager, whose ImageList supplies images by index. A Bar hands its item links to
    /// one StandaloneBarDockControl, which paints them and hit-tests clicks. PopupMenu rebuilds a
    /// ContextMenuStrip on each ShowPopup. Both routes end in BarItem.PerformClick, which raises
    /// ItemClick only while the item is enabled. AlertControl, XtraTabControl and the layout items
    /// map onto a plain Form, a TabControl or the control's Visible flag.
    /// </summary>
    public class BarManager : Component, ISupportInitialize
    {
        public BarManager() { }
        public BarManager(IContainer container) { container?.Add(this); }
        public Control Form { get; set; } public ImageList Images { get; set; }
        public List<BarItem> Items { get; } = new List<BarItem>();
        public void ForceInitialize() { }
        public void BeginInit() { } public void EndInit() { }
    }

    public class BarItem : Component
    {
        BarManager manager;
        public BarManager Manager { get => manager; set { manager = value; if (value != null && !value.Items.Contains(this)) value.Items.Add(this); } }
        string caption;
        public string Caption { get => caption; set { caption = value; Changed?.Invoke(); } }
        public string Hint { get; set; } public object Tag { get; set; }
        internal event Action Changed;
        public int ImageIndex { get => ImageOptions.ImageIndex; set => ImageOptions.ImageIndex = value; }
        public ImageOptions ImageOptions { get; } = new ImageOptions(); public bool Enabled { get; set; } = true;
        public event ItemClickEventHandler ItemClick;
        public void PerformClick() { if (Enabled) ItemClick?.Invoke(this, new ItemClickEventArgs(this, null)); }
        internal Image Image
        {
            get { var il = manager?.Images; int i = ImageOptions.ImageIndex; return ImageOptions.Image ?? (il != null && i >= 0 && i < il.Images.Count ? il.Images[i] : null); }
        }
    }

    public class BarButtonItem : BarItem
    {
        public BarButtonItem() { }
        public BarButtonItem(BarManager manager, string caption, int imageIndex = -1) { Manager = manager; Caption = caption; ImageIndex = imageIndex; }
    }

    // A bar item carrying a gallery; shown in a StandaloneBarDockControl, with the first group's caption.
    public class RibbonGalleryBarItem : BarItem { public Ribbon.InRibbonGallery Gallery { get; } = new Ribbon.InRibbonGallery(); }

    // A bar shown in a StandaloneBarDockControl (the stand-in docks bars nowhere else).
    public class Bar : Component
    {
        StandaloneBarDockControl dock;
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public StandaloneBarDockControl StandaloneBarDockControl { get => dock; set { dock = value; value.Bar = this; } }
        public BarItemLink AddItem(BarItem item) { item.Changed += () => dock?.Invalidate(); return ItemLinks.Add(item); }
    }

    // Paints its bar's items side by side: a gallery item's group caption over the item's image and caption. The hint is the
    // tooltip; a click raises the item's ItemClick.
    public class StandaloneBarDockControl : Control
    {
        readonly ToolTip tip = new ToolTip();
        internal Bar Bar { get; set; }
        public StandaloneBarDockControl() { SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true); }
        List<BarItem> Items() { var l = new List<BarItem>(); if (Bar != null) foreach (var k in Bar.ItemLinks) l.Add(k.Item); return l; }
        /// <summary>
        /// Hit-testing gives every item an equal share of the width, as OnPaint does, not a size
        /// measured from its content as in DevExpress: with Width 300 and three items, x = 150
        /// gives 150 * 3 / 300 = 1, the second item, and an x beyond the width falls to the last
        /// item.
        /// </summary>
        BarItem At(int x) { var l = Items(); return l.Count == 0 ? null : l[Math.Min(l.Count - 1, Math.Max(0, x) * l.Count / Math.Max(1, Width))]; }
        protected override void OnPaint(PaintEventArgs e)
        {
            var l = Items();
            for (int i = 0; i < l.Count; i++)
            {
                var r = new Rectangle(i * Width / l.Count, 0, Width / l.Count, Height);
                var groups = (l[i] as RibbonGalleryBarItem)?.Gallery.Groups;
                string group = groups != null && groups.Count > 0 ? groups[0].Caption : null;
                int top = r.Top;
                if (!string.IsNullOrEmpty(group))
                {
                    TextRenderer.DrawText(e.Graphics, group, Font, new Rectangle(r.Left, top, r.Width, Font.Height), SystemColors.GrayText, TextFormatFlags.EndEllipsis);
                    top += Font.Height + 2;
                }
                var image = l[i].Image;
                if (image != null) e.Graphics.DrawImage(image, r.Left, top, 24, 24);
                int x = r.Left + (image != null ? 28 : 0);
                // Captions are always drawn as underlined RoyalBlue link text in a fixed 24-pixel
                // row, whatever the item's appearance, where DevExpress paints items in its skin
                // style.
                using (var f = new Font(Font, FontStyle.Underline))
                    TextRenderer.DrawText(e.Graphics, l[i].Caption, f, new Rectangle(x, top, r.Right - x, 24), Color.RoyalBlue, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }
        protected override void OnMouseMove(MouseEventArgs e) { string h = At(e.X)?.Hint; if (tip.GetToolTip(this) != h) tip.SetToolTip(this, h); base.OnMouseMove(e); }
        protected override void OnMouseClick(MouseEventArgs e) { At(e.X)?.PerformClick(); base.OnMouseClick(e); }
    }

    public class BarItemLink
    {
        internal BarItemLink(BarItem item) { Item = item; }
        public BarItem Item { get; }
    }

    public class BarItemLinkCollection : Collection<BarItemLink> { public BarItemLink Add(BarItem item) { var l = new BarItemLink(item); Add(l); return l; } }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; } public BarItemLink Link { get; }
    }
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    // A ContextMenuStrip built from ItemLinks at each ShowPopup; clicking an entry raises the item's ItemClick.
    public class PopupMenu : Component, ISupportInitialize
    {
        ContextMenuStrip strip;
        public PopupMenu() { }
        public PopupMenu(IContainer container) { container?.Add(this); }
        public BarManager Manager { get; set; } public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public void AddItems(BarItem[] items) { foreach (var i in items) ItemLinks.Add(i); }
        public void ShowPopup(Point screenPoint)
        {
            strip?.Dispose();
            strip = new ContextMenuStrip();
            foreach (var link in ItemLinks)
            {
                var item = link.Item;
                strip.Items.Add(new ToolStripMenuItem(item.Caption, item.Image, (s, e) => item.PerformClick()) { Enabled = item.Enabled, ToolTipText = item.Hint });
            }
            strip.Show(screenPoint);
        }
        public void BeginInit() { } public void EndInit() { }
    }
}

namespace DevExpress.XtraBars.Ribbon
{
    public class GalleryItemGroup { public string Caption { get; set; } }
    public class GalleryItemGroupCollection : Collection<GalleryItemGroup> { public void AddRange(GalleryItemGroup[] groups) { foreach (var g in groups) Add(g); } }
    public class InRibbonGallery
    {
        public GalleryItemGroupCollection Groups { get; } = new GalleryItemGroupCollection(); public bool ItemDescriptionVisible { get; set; } = true;
    }
}

namespace DevExpress.XtraBars.Alerter
{
    public class AlertClickEventArgs : EventArgs { }
    public delegate void AlertClickEventHandler(object sender, AlertClickEventArgs e);

    // A small borderless top-most window at the bottom right of the screen, closed after AutoFormDelay ms or on a click.
    public class AlertControl : Component
    {
        static readonly List<Form> open = new List<Form>();
        public AlertControl() { }
        public AlertControl(IContainer container) { container?.Add(this); }
        public int AutoFormDelay { get; set; } = 7000;
        public event AlertClickEventHandler AlertClick;
        public void Show(Form owner, string caption, string text, Image image = null)
        {
            if (owner != null && owner.IsHandleCreated && owner.InvokeRequired) { owner.BeginInvoke((Action)(() => Show(owner, caption, text, image))); return; }
            var f = new Form { FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false, TopMost = true, StartPosition = FormStartPosition.Manual, Size = new Size(340, 96), BackColor = Color.White, Text = caption ?? "" };
            int x = image != null ? 60 : 10;
            var cap = new Label { Text = caption ?? "", Bounds = new Rectangle(x, 8, 330 - x, 20), Font = new Font(Control.DefaultFont, FontStyle.Bold) };
            var txt = new Label { Text = text ?? "", Bounds = new Rectangle(x, 30, 330 - x, 58), Font = Control.DefaultFont };
            f.Controls.AddRange(new Control[] { cap, txt, new PictureBox { Image = image, SizeMode = PictureBoxSizeMode.Zoom, Bounds = new Rectangle(10, 10, image != null ? 40 : 0, 40) } });
            EventHandler click = (s, e) => { AlertClick?.Invoke(this, new AlertClickEventArgs()); f.Close(); };
            f.Click += click; cap.Click += click; txt.Click += click;
            f.Paint += (s, e) => e.Graphics.DrawRectangle(Pens.Gray, 0, 0, f.Width - 1, f.Height - 1);
            var timer = new Timer { Interval = Math.Max(1, AutoFormDelay) };
            timer.Tick += (s, e) => f.Close();
            f.FormClosed += (s, e) => { timer.Dispose(); open.Remove(f); };
            var wa = Screen.PrimaryScreen.WorkingArea;
            f.Location = new Point(wa.Right - f.Width - 8, wa.Bottom - (f.Height + 8) * (open.Count + 1));
            open.Add(f);
            f.Show();
            timer.Start();
        }
    }
}

namespace DevExpress.XtraTab
{
    public class XtraTabPage : TabPage
    {
        public XtraTabPage() { }
        public XtraTabPage(string text) : base(text) { }
    }

    // ShowTabHeader = False hides the tab strip (pages switched from code). SelectedTabPageIndex may be set from any thread.
    public class XtraTabControl : TabControl, ISupportInitialize
    {
        DefaultBoolean showHeader = DefaultBoolean.Default;
        public int SelectedTabPageIndex
        {
            get => SelectedIndex;
            set
            {
                if (IsHandleCreated && InvokeRequired) BeginInvoke((Action)(() => SelectedTabPageIndex = value));
                else if (value >= 0 && value < TabCount) SelectedIndex = value;
            }
        }
        public DefaultBoolean ShowTabHeader
        {
            get => showHeader;
            set
            {
                showHeader = value;
                // Setting True or Default afterwards records the value but leaves the strip
                // hidden, unlike DevExpress, where the headers come back.
                if (value != DefaultBoolean.False) return;
                Appearance = TabAppearance.FlatButtons; SizeMode = TabSizeMode.Fixed; ItemSize = new Size(0, 1);
            }
        }
        public void BeginInit() { } public void EndInit() { }
    }
}

namespace DevExpress.XtraLayout.Utils
{
    public enum LayoutVisibility { Always, Never, OnlyInRuntime }
}

namespace DevExpress.XtraLayout
{
    using DevExpress.XtraLayout.Utils;

    // Controls keep the positions the designer gives them; an item only shows or hides its control.
    public class BaseLayoutItem : Component, ISupportInitialize
    {
        LayoutVisibility visibility;
        public string Name { get; set; } public string Text { get; set; }
        public Point Location { get; set; } public Size Size { get; set; }
        public LayoutVisibility Visibility { get => visibility; set { visibility = value; Apply(); } }
        internal virtual void Apply() { }
        public void BeginInit() { } public void EndInit() { }
    }

    public class LayoutControlItem : BaseLayoutItem
    {
        Control control;
        public Control Control { get => control; set { control = value; Apply(); } }
        internal override void Apply()
        {
            bool v = Visibility == LayoutVisibility.Always || Visibility == LayoutVisibility.OnlyInRuntime;
            if (control != null && control.IsHandleCreated && control.InvokeRequired) control.BeginInvoke((Action)(() => control.Visible = v));
            else if (control != null) control.Visible = v;
        }
    }
}
