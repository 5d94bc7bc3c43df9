// Stand-in for the DevExpress WinForms controls (called members only, built on WinForms), not the real
// library: GridControl is a read-only DataGridView showing DataSource (an IList, IListSource or ITypedList
// such as an XPCollection) through the GridView's columns; a row handle is an index into the sorted rows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    /// <summary>
    /// Rebuilds a DevExpress-like grid on a read-only DataGridView. GridControl holds the data
    /// source and the main view; assigning the view hooks its DataGridView events. A new data
    /// source, a ListChanged from an IBindingList, a column edit or a SortInfo edit marks the
    /// ColumnView dirty. It then posts a single Sync through BeginInvoke once the handle exists and
    /// no BeginInit is open. Sync re-reads the source, orders it by SortInfo, rebuilds columns when
    /// they changed, refills every row as unbound values and reapplies the GridView options and the
    /// focus.
    /// </summary>
    public enum ColumnSortMode { Default, Value }

    public class GridControl : Control, ISupportInitialize
    {
        public const int InvalidRowHandle = int.MinValue;
        internal readonly DataGridView Grid = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, AllowUserToResizeRows = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false, BackgroundColor = SystemColors.Window,
            BorderStyle = BorderStyle.FixedSingle, EnableHeadersVisualStyles = false,
        };
        object dataSource; BaseView mainView; int init;
        public GridControl()
        {
            Grid.DefaultCellStyle.SelectionBackColor = Color.FromArgb(205, 230, 247);
            Grid.DefaultCellStyle.SelectionForeColor = Color.Black;
            Controls.Add(Grid);
        }
        public object DataSource
        {
            get => dataSource;
            set
            {
                if (dataSource is IBindingList o) o.ListChanged -= OnListChanged;
                dataSource = value;
                if (value is IBindingList n) n.ListChanged += OnListChanged;
                if (init == 0) (MainView as ColumnView)?.OnDataSourceChanged();
            }
        }
        void OnListChanged(object sender, ListChangedEventArgs e) => (mainView as ColumnView)?.RefreshData();
        // Created on first use when the designer gives none.
        public BaseView MainView
        {
            get { if (mainView == null) MainView = new GridView(); return mainView; }
            set
            {
                if (mainView == value) return;
                var old = mainView; mainView = value;
                if (old?.GridControl == this) old.GridControl = null;
                if (value == null) return;
                if (!ViewCollection.Contains(value)) ViewCollection.Add(value);
                value.GridControl = this;
            }
        }
        public ViewCollection ViewCollection { get; } = new ViewCollection();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection(); public bool ShowOnlyPredefinedDetails { get; set; }
        internal bool Initializing => init > 0;
        public void BeginInit() => init++;
        public void EndInit() { if (init > 0 && --init == 0) (mainView as ColumnView)?.OnDataSourceChanged(); }
        protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); (MainView as ColumnView)?.Sync(); }
        protected override void Dispose(bool disposing) { if (disposing && dataSource is IBindingList b) b.ListChanged -= OnListChanged; base.Dispose(disposing); }
    }

    public class ViewCollection : Collection<BaseView> { public void AddRange(BaseView[] views) { foreach (var v in views) if (!Contains(v)) Add(v); } }
}

namespace DevExpress.XtraGrid.Drawing
{
    public class GridColumnInfoArgs : HeaderObjectInfoArgs { public GridColumn Column { get; set; } }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool FixedWidth { get; set; }
    }

    public class GridColumn : Component
    {
        string name = "", caption, fieldName = ""; int minWidth = 20, maxWidth, width = 75, visibleIndex = -1; bool visible; RepositoryItem edit;
        public GridColumn() { AppearanceCell.Changed += (s, e) => Changed(); AppearanceHeader.Changed += (s, e) => Changed(); }
        void Changed() => View?.OnColumnsChanged();
        void Set<T>(ref T f, T v) { f = v; Changed(); }
        public ColumnView View { get; internal set; }
        public string Name { get => name; set => Set(ref name, value ?? ""); }
        public string Caption { get => caption ?? fieldName; set => Set(ref caption, value); }
        public string FieldName { get => fieldName; set => Set(ref fieldName, value ?? ""); }
        public int MinWidth { get => minWidth; set => Set(ref minWidth, value); }
        public int MaxWidth { get => maxWidth; set => Set(ref maxWidth, value); }
        public int Width { get => width; set => Set(ref width, value); }
        public bool Visible { get => visible; set { visible = value; if (!value) visibleIndex = -1; Changed(); } }
        public int VisibleIndex { get => visibleIndex; set { visibleIndex = value; visible = value >= 0; Changed(); } }
        public RepositoryItem ColumnEdit { get => edit; set => Set(ref edit, value); }
        public ColumnSortMode SortMode { get; set; }
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject(); public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public override string ToString() => Caption;
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        readonly ColumnView view;
        internal GridColumnCollection(ColumnView v) { view = v; }
        public void AddRange(GridColumn[] columns) { foreach (var c in columns) Add(c); }
        protected override void InsertItem(int index, GridColumn item) { base.InsertItem(index, item); item.View = view; view.OnColumnsChanged(); }
        protected override void RemoveItem(int index) { this[index].View = null; base.RemoveItem(index); view.OnColumnsChanged(); }
        protected override void ClearItems() { foreach (var c in this) c.View = null; base.ClearItems(); view.OnColumnsChanged(); }
    }

    public class GridColumnSortInfo
    {
        public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder) { Column = column; SortOrder = sortOrder; }
        public GridColumn Column { get; } public ColumnSortOrder SortOrder { get; }
    }

    public class GridColumnSortInfoCollection : Collection<GridColumnSortInfo>
    {
        readonly ColumnView view;
        internal GridColumnSortInfoCollection(ColumnView v) { view = v; }
        public void AddRange(GridColumnSortInfo[] infos) { foreach (var i in infos) Add(i); }
        protected override void InsertItem(int index, GridColumnSortInfo item) { base.InsertItem(index, item); view.RefreshData(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); view.RefreshData(); }
        protected override void ClearItems() { base.ClearItems(); view.RefreshData(); }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ShowFilterPanelMode { Default, Never }

    public abstract class BaseView : Component, ISupportInitialize
    {
        GridControl grid; protected int init;
        public string Name { get; set; }
        public GridControl GridControl
        {
            get => grid;
            set
            {
                if (grid == value) return;
                var old = grid; grid = value;
                if (old != null) { Attach(old.Grid, false); if (old.MainView == this) old.MainView = null; }
                if (value != null) { Attach(value.Grid, true); value.MainView = this; OnDataSourceChanged(); }
            }
        }
        internal virtual void Attach(DataGridView g, bool on) { }
        internal virtual void OnDataSourceChanged() { }
        public void BeginInit() => init++;
        public void EndInit() { if (init > 0 && --init == 0) OnDataSourceChanged(); }
    }

    // The engine: rows are read from the data source (sorted by SortInfo) into a list that the DataGridView
    // shows as unbound rows. Changes are pushed later on the UI thread; GetRow reads the list at once.
    public abstract class ColumnView : BaseView
    {
        List<object> rows = new List<object>();
        bool dirty = true, columnsDirty = true, pending, syncing; int focused;
        protected ColumnView() { Columns = new GridColumnCollection(this); SortInfo = new GridColumnSortInfoCollection(this); }
        public GridColumnCollection Columns { get; } public GridColumnSortInfoCollection SortInfo { get; }
        internal DataGridView Dgv => GridControl?.Grid;

        internal override void OnDataSourceChanged() { columnsDirty = true; RefreshData(); }
        internal void OnColumnsChanged() { if (syncing) return; columnsDirty = true; Schedule(); }
        public void RefreshData() { dirty = true; Schedule(); }
        void Schedule()
        {
            var g = GridControl;
            if (g == null || init > 0 || g.Initializing || !g.IsHandleCreated || pending) return;
            pending = true;
            try { g.BeginInvoke((Action)Sync); } catch (InvalidOperationException) { pending = false; }
        }
        void EnsureRows()
        {
            if (!dirty) return;
            dirty = false;
            var list = new List<object>();
            try
            {
                object ds = GridControl?.DataSource;
                if (ds is IListSource ls) ds = ls.GetList();
                if (ds is IEnumerable e && !(ds is string)) foreach (var o in e) list.Add(o);
            }
            catch { }
            var sort = SortInfo.Where(s => s.SortOrder != ColumnSortOrder.None && s.Column != null).ToList();
            if (sort.Count > 0)
            {
                var idx = list.Select((o, i) => new KeyValuePair<object, int>(o, i)).ToList();
                idx.Sort((a, b) =>
                {
                    foreach (var s in sort)
                    {
                        int c = Compare(GetValue(a.Key, s.Column.FieldName), GetValue(b.Key, s.Column.FieldName));
                        if (c != 0) return s.SortOrder == ColumnSortOrder.Descending ? -c : c;
                    }
                    return a.Value.CompareTo(b.Value);
                });
                list = idx.Select(p => p.Key).ToList();
            }
            rows = list;
        }
        static int Compare(object a, object b)
        {
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            try { return Comparer.Default.Compare(a, b); } catch { return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture); }
        }
        // "A.B" follows references, as XPO field names do.
        static object GetValue(object o, string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            foreach (var part in path.Split('.'))
            {
                var pd = o == null ? null : TypeDescriptor.GetProperties(o)[part];
                if (pd == null) return null;
                try { o = pd.GetValue(o); } catch { return null; }
            }
            return o is DBNull ? null : o;
        }

        public int RowCount { get { EnsureRows(); return rows.Count; } }
        public object GetRow(int rowHandle) { EnsureRows(); var r = rows; return rowHandle >= 0 && rowHandle < r.Count ? r[rowHandle] : null; }
        public object GetRowCellValue(int rowHandle, string fieldName) => GetValue(GetRow(rowHandle), fieldName);
        /// <summary>
        /// Negative handles, which DevExpress gives group rows, become row 0 here: setting -1 reads
        /// back as 0. A handle past the end reads back as the last row, e.g. 9 with five rows gives
        /// 4.
        /// </summary>
        public int FocusedRowHandle
        {
            get { int n = RowCount; return n == 0 ? GridControl.InvalidRowHandle : Math.Max(0, Math.Min(focused, n - 1)); }
            set { focused = Math.Max(0, value); ShowFocus(); }
        }
        void ShowFocus()
        {
            var g = Dgv;
            if (g == null || !GridControl.IsHandleCreated || g.Rows.Count == 0) return;
            if (g.InvokeRequired) { Schedule(); return; }
            int r = Math.Min(FocusedRowHandle, g.Rows.Count - 1);
            var col = g.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Visible);
            if (col == null || r < 0) return;
            bool s = syncing; syncing = true;
            try { g.CurrentCell = g.Rows[r].Cells[col.Index]; } catch { } finally { syncing = s; }
        }

        // UI thread: columns (when changed), rows, options and focus onto the DataGridView.
        internal void Sync()
        {
            pending = false;
            var g = Dgv;
            if (g == null || g.IsDisposed || GridControl.Initializing || init > 0) return;
            dirty = true; EnsureRows();
            syncing = true;
            try
            {
                if (columnsDirty || g.Columns.Count == 0) BuildColumns(g);
                g.Rows.Clear();
                var cols = g.Columns.Cast<DataGridViewColumn>().Select(c => (GridColumn)c.Tag).ToList();
                foreach (var row in rows) g.Rows.Add(cols.Select(c => GetValue(row, c.FieldName)).ToArray());
                ApplyOptions(g);
            }
            finally { syncing = false; }
            ShowFocus();
        }

        void BuildColumns(DataGridView g)
        {
            columnsDirty = false;
            object ds = GridControl.DataSource;
            PropertyDescriptorCollection props = null;
            try { props = ds is Type t ? TypeDescriptor.GetProperties(t) : ds == null ? null : ListBindingHelper.GetListItemProperties(ds); } catch { }
            if (Columns.Count == 0 && props != null)   // no columns given: one per property, as DevExpress does
                foreach (PropertyDescriptor p in props) Columns.Add(new GridColumn { FieldName = p.Name, Caption = p.DisplayName, Name = "col" + p.Name, VisibleIndex = Columns.Count });
            g.Columns.Clear();
            bool autoWidth = (this as GridView)?.OptionsView.ColumnAutoWidth ?? true;
            foreach (var gc in Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).Concat(Columns.Where(c => !c.Visible)))
            {
                // A dotted field name gets no type, so a path ending in a bool or Image property
                // still shows as text. DevExpress picks the cell editor from the nested property's
                // type.
                var type = gc.FieldName.Contains('.') ? null : props?.Find(gc.FieldName, false)?.PropertyType;
                // Only RepositoryItemButtonEdit changes the column kind; it becomes a push-button
                // column showing the first button's caption, or "..." when that is null. Any other
                // ColumnEdit, such as a progress bar item, shows as plain text, where DevExpress
                // draws that editor in the cells.
                DataGridViewColumn dc =
                    gc.ColumnEdit is RepositoryItemButtonEdit be ? new DataGridViewButtonColumn { Text = be.Buttons.FirstOrDefault()?.Caption ?? "...", UseColumnTextForButtonValue = be.TextEditStyle == DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor || gc.FieldName == "" }
                    : type == typeof(bool) || type == typeof(bool?) ? new DataGridViewCheckBoxColumn()
                    : typeof(Image).IsAssignableFrom(type ?? typeof(object)) ? new DataGridViewImageColumn { ImageLayout = DataGridViewImageCellLayout.Zoom }
                    : (DataGridViewColumn)new DataGridViewTextBoxColumn();
                if (dc is DataGridViewImageColumn) dc.DefaultCellStyle.NullValue = null;
                bool fixedW = gc.OptionsColumn.FixedWidth || (gc.MaxWidth > 0 && gc.MaxWidth <= gc.MinWidth);
                dc.Name = gc.Name == "" ? gc.FieldName : gc.Name;
                dc.HeaderText = gc.Caption;
                dc.Tag = gc;
                dc.Visible = gc.Visible;
                dc.MinimumWidth = Math.Max(2, gc.MinWidth);
                dc.Width = Math.Max(dc.MinimumWidth, gc.MaxWidth > 0 ? Math.Min(gc.Width, gc.MaxWidth) : gc.Width);
                // With ColumnAutoWidth, spare width is split by FillWeight taken from Width, so
                // columns of 75 and 150 keep a 1:2 ratio. MaxWidth then caps only the starting
                // width, not the filled one, unlike DevExpress, where MaxWidth bounds the column
                // at all times.
                if (autoWidth && !fixedW) { dc.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill; dc.FillWeight = Math.Max(1, Math.Min(gc.Width, 5000)); }
                // A header click never reorders rows; only SortInfo does. DevExpress sorts on a
                // header click while OptionsCustomization.AllowSort is true.
                dc.SortMode = DataGridViewColumnSortMode.Programmatic;
                gc.AppearanceCell.ApplyTo(dc.DefaultCellStyle);
                gc.AppearanceHeader.ApplyTo(dc.HeaderCell.Style);
                g.Columns.Add(dc);
            }
        }
        internal virtual void ApplyOptions(DataGridView g) { }

        internal override void Attach(DataGridView g, bool on)
        {
            if (on) { g.CurrentCellChanged += OnCurrentCellChanged; g.CellContentClick += OnCellContentClick; }
            else { g.CurrentCellChanged -= OnCurrentCellChanged; g.CellContentClick -= OnCellContentClick; }
        }
        void OnCurrentCellChanged(object s, EventArgs e)
        {
            if (syncing || Dgv.CurrentCell == null) return;
            focused = Dgv.CurrentCell.RowIndex;
        }
        void OnCellContentClick(object s, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && EditorFor(e.RowIndex, (GridColumn)Dgv.Columns[e.ColumnIndex].Tag) is RepositoryItemButtonEdit be)
                be.PerformClick(be.Buttons.FirstOrDefault());
        }
        internal virtual RepositoryItem EditorFor(int rowHandle, GridColumn column) => column.ColumnEdit;
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    internal static class NamespaceMarker { }   // the namespace only has to exist
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum DrawFocusRectStyle { None, CellFocus }

    public abstract class ViewOptions
    {
        internal Action Changed;
        protected void Set<T>(ref T f, T v) { f = v; Changed?.Invoke(); }
    }
    // Editing is not offered by the stand-in (the grid is read-only); Editable is kept.
    public class GridOptionsBehavior : ViewOptions { public bool Editable { get; set; } = true; }
    /// <summary>
    /// Nothing reads the customization, detail, menu or selection options. No filter, grouping,
    /// column menu or detail rows are offered, whatever they hold.
    /// </summary>
    public class GridOptionsCustomization : ViewOptions { public bool AllowFilter { get; set; } = true; public bool AllowGroup { get; set; } = true; public bool AllowSort { get; set; } = true; }
    public class GridOptionsDetail : ViewOptions { public bool AllowOnlyOneMasterRowExpanded { get; set; } public bool ShowDetailTabs { get; set; } = true; }
    public class GridOptionsMenu : ViewOptions { public bool EnableColumnMenu { get; set; } = true; public bool EnableFooterMenu { get; set; } = true; public bool EnableGroupPanelMenu { get; set; } = true; }
    public class GridOptionsSelection : ViewOptions { public bool EnableAppearanceFocusedCell { get; set; } = true; public bool EnableAppearanceHideSelection { get; set; } = true; }
    public class GridOptionsView : ViewOptions
    {
        bool rowAutoHeight, indicator = true, autoWidth = true; DefaultBoolean horz = DefaultBoolean.Default, vert = DefaultBoolean.Default;
        public bool RowAutoHeight { get => rowAutoHeight; set => Set(ref rowAutoHeight, value); }
        public bool ShowIndicator { get => indicator; set => Set(ref indicator, value); }
        public bool ColumnAutoWidth { get => autoWidth; set => Set(ref autoWidth, value); }
        public DefaultBoolean ShowHorizontalLines { get => horz; set => Set(ref horz, value); }
        public DefaultBoolean ShowVerticalLines { get => vert; set => Set(ref vert, value); }
        /// <summary>
        /// These three are stored only and raise no Changed, so no error, filter or group panel
        /// appears. ShowGroupPanel still defaults to true, as in DevExpress.
        /// </summary>
        public DefaultBoolean ShowErrorPanel { get; set; } public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
        public bool ShowGroupPanel { get; set; } = true;
    }

    public class GridViewAppearances
    {
        internal GridViewAppearances(Action changed) { foreach (var a in new[] { Row, HeaderPanel, FocusedRow, EvenRow, HorzLine, VertLine, Empty }) a.Changed += (s, e) => changed(); }
        public AppearanceObject Row { get; } = new AppearanceObject(); public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject(); public AppearanceObject EvenRow { get; } = new AppearanceObject();
        public AppearanceObject HorzLine { get; } = new AppearanceObject(); public AppearanceObject VertLine { get; } = new AppearanceObject();
        public AppearanceObject Empty { get; } = new AppearanceObject();
    }

    public class CustomRowCellEditEventArgs : EventArgs
    {
        internal CustomRowCellEditEventArgs(int rowHandle, GridColumn column, RepositoryItem item) { RowHandle = rowHandle; Column = column; RepositoryItem = item; }
        public int RowHandle { get; } public GridColumn Column { get; }
        public RepositoryItem RepositoryItem { get; set; }
    }
    public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);

    public class ColumnHeaderCustomDrawEventArgs : EventArgs
    {
        internal ColumnHeaderCustomDrawEventArgs(GraphicsCache cache, Drawing.GridColumnInfoArgs info, AppearanceObject appearance) { Cache = cache; Info = info; Appearance = appearance; }
        public GraphicsCache Cache { get; }
        public Drawing.GridColumnInfoArgs Info { get; }
        public GridColumn Column => Info.Column;
        public Rectangle Bounds => Info.Bounds;
        public HeaderObjectPainter Painter { get; } = new HeaderObjectPainter(); public AppearanceObject Appearance { get; }
        public bool Handled { get; set; }
    }
    public delegate void ColumnHeaderCustomDrawEventHandler(object sender, ColumnHeaderCustomDrawEventArgs e);

    public class GridView : ColumnView
    {
        int headerHeight = -1;
        public GridView()
        {
            Appearance = new GridViewAppearances(Reapply);
            OptionsView.Changed = Reapply;
        }
        void Reapply() { if (init == 0 && Dgv != null && !Dgv.InvokeRequired) ApplyOptions(Dgv); OnColumnsChanged(); }
        public GridViewAppearances Appearance { get; } public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public int ColumnPanelRowHeight { get => headerHeight; set { headerHeight = value; Reapply(); } }
        /// <summary>
        /// DetailHeight, RowSeparatorHeight and FocusRectStyle are stored only: rows get no
        /// separator gap, and the DataGridView draws its own focus.
        /// </summary>
        public int DetailHeight { get; set; } = 350; public int RowSeparatorHeight { get; set; }
        public DrawFocusRectStyle FocusRectStyle { get; set; } = DrawFocusRectStyle.CellFocus;
        public event CustomRowCellEditEventHandler CustomRowCellEdit;
        public event ColumnHeaderCustomDrawEventHandler CustomDrawColumnHeader;

        internal override void ApplyOptions(DataGridView g)
        {
            g.RowHeadersVisible = OptionsView.ShowIndicator;
            bool h = OptionsView.ShowHorizontalLines != DefaultBoolean.False, v = OptionsView.ShowVerticalLines != DefaultBoolean.False;
            g.CellBorderStyle = h && v ? DataGridViewCellBorderStyle.Single : h ? DataGridViewCellBorderStyle.SingleHorizontal : v ? DataGridViewCellBorderStyle.SingleVertical : DataGridViewCellBorderStyle.None;
            var line = Appearance.HorzLine.BackColor.IsEmpty ? Appearance.VertLine.BackColor : Appearance.HorzLine.BackColor;
            g.GridColor = line.IsEmpty ? Color.FromArgb(221, 221, 221) : line;
            g.AutoSizeRowsMode = OptionsView.RowAutoHeight ? DataGridViewAutoSizeRowsMode.AllCells : DataGridViewAutoSizeRowsMode.None;
            if (headerHeight > 4) { g.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing; g.ColumnHeadersHeight = headerHeight; }
            Appearance.Row.ApplyTo(g.DefaultCellStyle);
            Appearance.EvenRow.ApplyTo(g.AlternatingRowsDefaultCellStyle);
            Appearance.HeaderPanel.ApplyTo(g.ColumnHeadersDefaultCellStyle);
            if (!Appearance.FocusedRow.BackColor.IsEmpty) g.DefaultCellStyle.SelectionBackColor = Appearance.FocusedRow.BackColor;
            if (!Appearance.FocusedRow.ForeColor.IsEmpty) g.DefaultCellStyle.SelectionForeColor = Appearance.FocusedRow.ForeColor;
            if (!Appearance.Empty.BackColor.IsEmpty) g.BackgroundColor = Appearance.Empty.BackColor;
        }

        internal override RepositoryItem EditorFor(int rowHandle, GridColumn column)
        {
            var a = new CustomRowCellEditEventArgs(rowHandle, column, column.ColumnEdit);
            CustomRowCellEdit?.Invoke(this, a);
            return a.RepositoryItem;
        }

        internal override void Attach(DataGridView g, bool on)
        {
            base.Attach(g, on);
            if (on) g.CellPainting += OnCellPainting;
            else g.CellPainting -= OnCellPainting;
        }

        void OnCellPainting(object s, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex < 0 || !(Dgv.Columns[e.ColumnIndex].Tag is GridColumn gc)) return;
            using (var cache = new GraphicsCache(e.Graphics))
            {
                if (e.RowIndex < 0)
                {
                    if (CustomDrawColumnHeader == null) return;
                    var app = new AppearanceObject { Font = e.CellStyle.Font ?? Dgv.Font, ForeColor = e.CellStyle.ForeColor };
                    var a = new ColumnHeaderCustomDrawEventArgs(cache, new Drawing.GridColumnInfoArgs { Column = gc, Caption = gc.Caption, Bounds = e.CellBounds, Cache = cache }, app);
                    CustomDrawColumnHeader(this, a);
                    e.Handled = a.Handled;
                    return;
                }
                var item = EditorFor(e.RowIndex, gc);
                item?.Appearance.ApplyTo(e.CellStyle);
                bool sel = (e.State & DataGridViewElementStates.Selected) != 0;
                var image = (item as RepositoryItemTextEdit)?.ContextImageOptions.Image;
                if (image == null || !(Dgv.Columns[e.ColumnIndex] is DataGridViewTextBoxColumn)) return;
                var r = e.CellBounds; int size = Math.Min(16, r.Height - 2);
                cache.FillRectangle(sel ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor, r);
                using (var p = new Pen(Dgv.GridColor)) e.Graphics.DrawLine(p, r.Left, r.Bottom - 1, r.Right, r.Bottom - 1);
                e.Graphics.DrawImage(image, new Rectangle(r.X + 3, r.Y + (r.Height - size) / 2, size, size));
                TextRenderer.DrawText(e.Graphics, e.FormattedValue?.ToString() ?? "", e.CellStyle.Font ?? Dgv.Font, new Rectangle(r.X + size + 6, r.Y, Math.Max(0, r.Width - size - 8), r.Height),
                    sel ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                e.Handled = true;
            }
        }
    }
}

namespace DevExpress.XtraGrid.Views.Layout
{
    internal static class NamespaceMarker { }   // the namespace only has to exist
}
