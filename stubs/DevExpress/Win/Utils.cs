// Stand-in for the DevExpress WinForms controls (called members only, built on WinForms), not the real
// library: appearance, drawing, look-and-feel and skin holders.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum VertAlignment { Default, Top, Center, Bottom }
    public enum WordWrap { Default, Wrap, NoWrap }

    // Setters raise Changed; the owner applies what is switched on (font, colours, alignment, wrap).
    public class AppearanceObject
    {
        Font font; Color fore, back, back2;
        public AppearanceObject() { Options = new AppearanceOptions(this); TextOptions = new TextOptions(this); }
        public event EventHandler Changed;
        internal void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
        public AppearanceOptions Options { get; } public TextOptions TextOptions { get; }
        public Font Font { get => font; set { font = value; Options.useFont = value != null; OnChanged(); } }
        public Color ForeColor { get => fore; set { fore = value; Options.useFore = !value.IsEmpty; OnChanged(); } }
        public Color BackColor { get => back; set { back = value; Options.useBack = !value.IsEmpty; OnChanged(); } }
        public Color BackColor2 { get => back2; set { back2 = value; OnChanged(); } }
        public Brush GetForeBrush(GraphicsCache cache) => cache.GetSolidBrush(fore.IsEmpty ? SystemColors.ControlText : fore);
        public StringFormat GetStringFormat()
        {
            var t = TextOptions;
            var f = new StringFormat { Trimming = StringTrimming.EllipsisCharacter };
            f.Alignment = t.HAlignment == HorzAlignment.Center ? StringAlignment.Center : t.HAlignment == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
            f.LineAlignment = t.VAlignment == VertAlignment.Top ? StringAlignment.Near : t.VAlignment == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Center;
            if (t.WordWrap == WordWrap.NoWrap) f.FormatFlags |= StringFormatFlags.NoWrap;
            return f;
        }
        internal void ApplyTo(Control c)
        {
            if (Options.useFont && font != null) c.Font = font;
            if (Options.useFore && !fore.IsEmpty) c.ForeColor = fore;
            if (Options.useBack && !back.IsEmpty) c.BackColor = back;
        }
        internal void ApplyTo(DataGridViewCellStyle s)
        {
            if (Options.useFont && font != null) s.Font = font;
            if (Options.useFore && !fore.IsEmpty) s.ForeColor = fore;
            if (Options.useBack && !back.IsEmpty) s.BackColor = back;
            if (!Options.useText) return;
            s.Alignment = (DataGridViewContentAlignment)TextOptions.ToContent(ContentAlignment.MiddleLeft);
            if (TextOptions.WordWrap != WordWrap.Default) s.WrapMode = TextOptions.WordWrap == WordWrap.Wrap ? DataGridViewTriState.True : DataGridViewTriState.False;
        }
    }

    public class AppearanceOptions
    {
        readonly AppearanceObject o; internal bool useFont, useFore, useBack, useText;
        internal AppearanceOptions(AppearanceObject owner) { o = owner; }
        public bool UseFont { get => useFont; set { useFont = value; o.OnChanged(); } }
        public bool UseForeColor { get => useFore; set { useFore = value; o.OnChanged(); } }
        public bool UseBackColor { get => useBack; set { useBack = value; o.OnChanged(); } }
        public bool UseTextOptions { get => useText; set { useText = value; o.OnChanged(); } }
    }

    public class TextOptions
    {
        readonly AppearanceObject o; HorzAlignment h; VertAlignment v; WordWrap w;
        internal TextOptions(AppearanceObject owner) { o = owner; }
        public HorzAlignment HAlignment { get => h; set { h = value; o.OnChanged(); } }
        public VertAlignment VAlignment { get => v; set { v = value; o.OnChanged(); } }
        public WordWrap WordWrap { get => w; set { w = value; o.OnChanged(); } }
        // ContentAlignment values are bit (row * 4 + column); Default keeps the row or column of def.
        internal ContentAlignment ToContent(ContentAlignment def)
        {
            int bit = 0; for (int d = (int)def; d > 1; d >>= 1) bit++;
            int col = h == HorzAlignment.Default ? bit % 4 : (int)h - 1, row = v == VertAlignment.Default ? bit / 4 : (int)v - 1;
            return (ContentAlignment)(1 << (row * 4 + col));
        }
    }

    public class ImageOptions
    {
        Image image; int index = -1;
        internal event Action Changed;
        public Image Image { get => image; set { image = value; Changed?.Invoke(); } }
        public int ImageIndex { get => index; set { index = value; Changed?.Invoke(); } }
        public Image LargeImage { get; set; }
    }

    public class HyperlinkClickEventArgs : EventArgs { public string Link { get; set; } public string Text { get; set; } }
    public delegate void HyperlinkClickEventHandler(object sender, HyperlinkClickEventArgs e);

    // Holder: never shows tooltips.
    public class ToolTipController : Component
    {
        public ToolTipController() { }
        public ToolTipController(IContainer container) { container?.Add(this); }
    }
}

namespace DevExpress.Utils.Extensions
{
    internal static class NamespaceMarker { }   // the namespace only has to exist
}

namespace DevExpress.Utils.Drawing
{
    [Flags] public enum ObjectState { Normal = 0, Hot = 1, Pressed = 2 }

    public class GraphicsCache : IDisposable
    {
        readonly Dictionary<Color, SolidBrush> brushes = new Dictionary<Color, SolidBrush>();
        public GraphicsCache(Graphics g) { Graphics = g; }
        public GraphicsCache(PaintEventArgs e) : this(e.Graphics) { }
        public Graphics Graphics { get; }
        public Brush GetSolidBrush(Color c) { if (!brushes.TryGetValue(c, out var b)) brushes[c] = b = new SolidBrush(c); return b; }
        public void FillRectangle(Color c, Rectangle r) => Graphics.FillRectangle(GetSolidBrush(c), r);
        public void Dispose() { foreach (var b in brushes.Values) b.Dispose(); brushes.Clear(); }
    }

    public class ObjectInfoArgs
    {
        public Rectangle Bounds { get; set; } public ObjectState State { get; set; }
        public GraphicsCache Cache { get; set; }
        public Graphics Graphics => Cache?.Graphics;
    }

    public class ObjectPainter
    {
        public virtual void DrawObject(ObjectInfoArgs e) => PaintFace(e);
        public static void DrawObject(GraphicsCache cache, ObjectPainter painter, ObjectInfoArgs e)
        {
            if (painter == null || e == null || cache == null) return;
            var old = e.Cache; e.Cache = cache;
            try { painter.DrawObject(e); } finally { e.Cache = old; }
        }
        // The stand-in's one face: a light gradient, darker when hot or pressed, a border right and below.
        internal static void PaintFace(ObjectInfoArgs e)
        {
            var r = e.Bounds; var g = e.Graphics;
            if (g == null || r.Width <= 0 || r.Height <= 0) return;
            int d = (e.State & ObjectState.Pressed) != 0 ? 30 : (e.State & ObjectState.Hot) != 0 ? 15 : 0;
            using (var b = new LinearGradientBrush(r, Color.FromArgb(252 - d, 252 - d, 252 - d), Color.FromArgb(234 - d, 236 - d, 239 - d), 90f)) g.FillRectangle(b, r);
            using (var p = new Pen(Color.FromArgb(200, 203, 207))) { g.DrawLine(p, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1); g.DrawLine(p, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1); }
        }
    }

    public class DrawElementInfo
    {
        public bool Visible { get; set; } = true; public ObjectPainter ElementPainter { get; set; }
        public ObjectInfoArgs ElementInfo { get; set; }
    }

    public class HeaderObjectInfoArgs : ObjectInfoArgs
    {
        public string Caption { get; set; } public List<DrawElementInfo> InnerElements { get; } = new List<DrawElementInfo>();
    }

    public class HeaderObjectPainter : ObjectPainter
    {
        public void DrawCaption(ObjectInfoArgs info, string caption, Font font, Brush brush, Rectangle bounds, StringFormat format)
        {
            if (info?.Graphics != null && !string.IsNullOrEmpty(caption))
                info.Graphics.DrawString(caption, font ?? Control.DefaultFont, brush ?? SystemBrushes.ControlText, Rectangle.Inflate(bounds, -4, -2), format ?? StringFormat.GenericDefault);
        }
    }
}

namespace DevExpress.LookAndFeel
{
    // Holds the skin name only; nothing is repainted by it.
    public class UserLookAndFeel : DevExpress.Skins.ISkinProvider
    {
        string skin = "DevExpress Style";
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel(); public bool UseDefaultLookAndFeel { get; set; } = true;
        public string SkinName { get => UseDefaultLookAndFeel && this != Default ? Default.SkinName : skin; set => skin = value; }
        public void SetSkinStyle(string skinName) => SkinName = skinName;
    }
}

namespace DevExpress.Skins
{
    public interface ISkinProvider { string SkinName { get; } }

    public class SkinManager
    {
        public static bool FormSkinsEnabled { get; private set; }
        /// <summary>
        /// Only records that the call was made. DevExpress here turns on skinned title bars and
        /// borders for its forms, and nothing in the stub draws them.
        /// </summary>
        public static void EnableFormSkins() => FormSkinsEnabled = true;
    }

    public class SkinElement { public string ElementName { get; internal set; } }

    public class Skin
    {
        readonly Dictionary<string, SkinElement> elements = new Dictionary<string, SkinElement>();
        /// <summary>
        /// Any name, unknown ones included, gives an element that holds nothing but its name. In
        /// DevExpress, elements come from the skin's data with their images and colours.
        /// </summary>
        public SkinElement this[string name] { get { lock (elements) { if (!elements.TryGetValue(name ?? "", out var e)) elements[name ?? ""] = e = new SkinElement { ElementName = name }; return e; } } }
    }

    public class GridSkins
    {
        public const string SkinHeader = "Header";
        static readonly Dictionary<string, Skin> skins = new Dictionary<string, Skin>();
        public static Skin GetSkin(ISkinProvider provider)
        {
            // An empty Skin is created for each skin name the first time that name is asked for.
            // DevExpress instead returns the loaded skin for the provider's active skin name.
            lock (skins) { var n = provider?.SkinName ?? ""; if (!skins.TryGetValue(n, out var s)) skins[n] = s = new Skin(); return s; }
        }
    }

    public class SkinElementInfo : ObjectInfoArgs
    {
        public SkinElementInfo(SkinElement element, Rectangle bounds) { Element = element; Bounds = bounds; }
        public SkinElement Element { get; } public int ImageIndex { get; set; } = -1;
    }

    // Paints every skin element as the stand-in's face (ObjectPainter.PaintFace).
    public class SkinElementPainter : ObjectPainter
    {
        public static SkinElementPainter Default { get; } = new SkinElementPainter();
    }
}

namespace DevExpress.UserSkins
{
    public class BonusSkins
    {
        public static bool Registered { get; private set; }
        /// <summary>
        /// Only records the call and adds no skins. DevExpress registers its bonus skin set, so
        /// that those names can be picked with SetSkinStyle.
        /// </summary>
        public static void Register() => Registered = true;
    }
}

namespace DevExpress.XtraSplashScreen
{
    internal static class NamespaceMarker { }   // the namespace only has to exist
}

namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }
}
