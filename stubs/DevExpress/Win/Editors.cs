// Stand-in for the DevExpress WinForms controls (called members only, built on WinForms), not the real
// library: XtraForm and the editors, each a plain WinForms control with DevExpress-shaped options.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// Each editor is the matching WinForms control plus DevExpress-shaped option objects. A change
    /// to an AppearanceObject or to many RepositoryItem settings raises Changed, and the owning
    /// control's handler copies the values onto its WinForms properties. Options therefore take
    /// effect as they are assigned. RepositoryItems also serve grid columns, which read the same
    /// settings when they paint.
    /// </summary>
    public enum FormBorderEffect { Default, Shadow, Glow }
    public enum ImageLocation { Default, TopCenter, MiddleCenter, MiddleLeft, MiddleRight, BottomCenter }
    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }

    public class XtraForm : Form
    {
        public XtraForm() { Appearance.Changed += (s, e) => Appearance.ApplyTo(this); IconOptions = new FormIconOptions(this); }
        /// <summary>
        /// FormBorderEffect is only stored; no shadow or glow is drawn around the window, as
        /// DevExpress draws it.
        /// </summary>
        public AppearanceObject Appearance { get; } = new AppearanceObject(); public FormBorderEffect FormBorderEffect { get; set; }
        public FormIconOptions IconOptions { get; }
    }

    public class FormIconOptions
    {
        readonly Form form;
        internal FormIconOptions(Form f) { form = f; }
        public Icon Icon { get => form.Icon; set { if (value != null) form.Icon = value; } }
        public Image Image { get; set; }   // kept only; the window icon comes from Icon
    }

    public class SimpleButtonImageOptions : ImageOptions
    {
        ImageLocation location;
        public ImageLocation Location { get => location; set { location = value; Image = Image; } }
    }

    public class SimpleButton : Button
    {
        public SimpleButton()
        {
            Appearance.Changed += (s, e) => { Appearance.ApplyTo(this); if (Appearance.Options.UseBackColor) UseVisualStyleBackColor = false; };
            ImageOptions.Changed += () =>
            {
                Image = ImageOptions.Image;
                var l = ImageOptions.Location.ToString();
                TextImageRelation = l == "MiddleCenter" ? TextImageRelation.Overlay : l.EndsWith("Right") ? TextImageRelation.TextBeforeImage
                    : l == "TopCenter" ? TextImageRelation.ImageAboveText : l == "BottomCenter" ? TextImageRelation.TextAboveImage : TextImageRelation.ImageBeforeText;
            };
        }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public SimpleButtonImageOptions ImageOptions { get; } = new SimpleButtonImageOptions();
    }

    // AllowHtmlString: tags are stripped for display; a click on a label holding <href=...> raises HyperlinkClick.
    public class LabelControl : Label
    {
        LabelAutoSizeMode mode; bool html, inText, fitting; string link;
        public LabelControl() { AutoSize = true; Appearance.Changed += (s, e) => ApplyAppearance(); }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public event HyperlinkClickEventHandler HyperlinkClick;
        public bool AllowHtmlString { get => html; set { html = value; OnTextChanged(EventArgs.Empty); } }
        public LabelAutoSizeMode AutoSizeMode
        {
            get => mode;
            set { mode = value; AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal; FitHeight(); }
        }
        void ApplyAppearance()
        {
            Appearance.ApplyTo(this);
            if (Appearance.Options.UseTextOptions) { TextAlign = Appearance.TextOptions.ToContent(ContentAlignment.TopLeft); AutoEllipsis = Appearance.TextOptions.WordWrap == WordWrap.NoWrap; }
            FitHeight();
        }
        protected override void OnTextChanged(EventArgs e)
        {
            if (!inText && html && Text.IndexOf('<') >= 0)
            {
                var m = Regex.Match(Text, "<\\s*(?:a\\s+)?href\\s*=\\s*\"?([^\">]*)\"?\\s*>", RegexOptions.IgnoreCase);
                link = m.Success ? m.Groups[1].Value : null;
                Cursor = link != null ? Cursors.Hand : Cursors.Default;
                // Text itself is overwritten with the tag-free string, so reading Text back gives
                // no markup, and bold or colour tags are dropped. DevExpress keeps the tags in
                // Text and renders their formatting.
                inText = true; try { Text = Regex.Replace(Text, "<[^>]*>", ""); } finally { inText = false; }
            }
            base.OnTextChanged(e);
            FitHeight();
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (link != null) HyperlinkClick?.Invoke(this, new HyperlinkClickEventArgs { Link = link, Text = Text });
        }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); FitHeight(); }
        protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); FitHeight(); }
        void FitHeight()   // Vertical: the width stays, the height follows the wrapped text
        {
            if (mode != LabelAutoSizeMode.Vertical || fitting || Width <= 0) return;
            fitting = true;
            try { Height = TextRenderer.MeasureText(Text ?? "", Font, new Size(Width - Padding.Horizontal, int.MaxValue), TextFormatFlags.WordBreak).Height + Padding.Vertical; }
            finally { fitting = false; }
        }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        BorderStyles border;
        public PanelControl() { base.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle; Appearance.Changed += (s, e) => Appearance.ApplyTo(this); }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public new BorderStyles BorderStyle
        {
            get => border;
            set { border = value; base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }
        public void BeginInit() { } public void EndInit() { }
    }

    public class ProgressBarControl : ProgressBar, ISupportInitialize
    {
        public ProgressBarControl() { Properties.Changed += () => { Minimum = Properties.Minimum; Maximum = Math.Max(Properties.Minimum, Properties.Maximum); Step = Properties.Step; }; }
        public RepositoryItemProgressBar Properties { get; } = new RepositoryItemProgressBar();
        public int Position { get => Value; set => Value = Math.Max(Minimum, Math.Min(Maximum, value)); }
        public object EditValue { get => Value; set => Position = value == null ? Minimum : Convert.ToInt32(value); }
        public void BeginInit() { } public void EndInit() { }
    }

    public class TextEdit : TextBox, ISupportInitialize
    {
        public TextEdit() { Properties.Changed += ApplyProperties; }
        public RepositoryItemTextEdit Properties { get; } = new RepositoryItemTextEdit();
        void ApplyProperties()
        {
            PasswordChar = Properties.PasswordChar;
            Properties.Appearance.ApplyTo(this);
        }
        public void BeginInit() { } public void EndInit() { }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder }
    public enum TextEditStyles { Standard, HideTextEditor }
    public enum ButtonPredefines { Ellipsis, Delete }

    public class EditorButton
    {
        public EditorButton() { }
        public EditorButton(ButtonPredefines kind, string caption = null) { Kind = kind; Caption = caption; }
        public ButtonPredefines Kind { get; set; } public string Caption { get; set; }
        public object Tag { get; set; } public ImageOptions ImageOptions { get; } = new ImageOptions();
    }

    public class EditorButtonCollection : Collection<EditorButton> { public void AddRange(EditorButton[] buttons) { foreach (var b in buttons) Add(b); } }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; }
    }
    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);
}

namespace DevExpress.XtraEditors.Repository
{
    // Editor settings; the control or grid column using the item applies them when Changed is raised.
    public class RepositoryItem : Component, ISupportInitialize
    {
        public RepositoryItem() { Appearance.Changed += (s, e) => OnChanged(); }
        internal event Action Changed;
        protected void OnChanged() => Changed?.Invoke();
        protected void Set<T>(ref T field, T value) { field = value; OnChanged(); }
        public string Name { get; set; } public AppearanceObject Appearance { get; } = new AppearanceObject();
        public void BeginInit() { } public void EndInit() { }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        char passwordChar;
        public char PasswordChar { get => passwordChar; set => Set(ref passwordChar, value); }
        public ImageOptions ContextImageOptions { get; } = new ImageOptions();   // drawn left of the text in grid cells
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit { }

    // In a grid column: a button cell; its click raises ButtonClick with the first button.
    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public RepositoryItemButtonEdit() { Buttons.Add(new EditorButton()); }
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection(); public TextEditStyles TextEditStyle { get; set; }
        public event ButtonPressedEventHandler ButtonClick;
        public void PerformClick(EditorButton button) => ButtonClick?.Invoke(this, new ButtonPressedEventArgs(button));
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        int min, max = 100, step = 10;
        public int Minimum { get => min; set => Set(ref min, value); }
        public int Maximum { get => max; set => Set(ref max, value); }
        public int Step { get => step; set => Set(ref step, value); }
    }

    public class RepositoryItemCollection : Collection<RepositoryItem> { public void AddRange(RepositoryItem[] items) { foreach (var i in items) Add(i); } }
}
