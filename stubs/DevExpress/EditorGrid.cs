/*
 * Part of the DevExpress stand-in (see Editors.cs): the grid of cells that a TreeList and a
 * GridView show, a DataGridView in virtual mode. Its owner supplies the rows and their values
 * and stores what the user edits; each column shows and edits its cells through the column's
 * repository item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.Internal
{
    /// <summary>
    /// What the grid needs to know of a column of its owner.
    /// </summary>
    internal class ColumnInfo
    {
        public object Owner;
        public string FieldName;
        public string Caption;
        public int Width;
        public bool ReadOnly;
        public RepositoryItem Edit;
        public FormatInfo Format;
    }

    internal class EditorGrid : DataGridView
    {
        /// <summary>
        /// The value of a field of a row, the type of a field, and the storing of an edited value.
        /// </summary>
        public Func<int, string, object> ValueOf = (r, f) => null;
        public Func<string, Type> TypeOf = f => typeof(object);
        public Action<int, ColumnInfo, object> Store = (r, c, v) => { };

        public EditorGrid()
        {
            VirtualMode = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            RowHeadersVisible = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            AutoGenerateColumns = false;
            BackgroundColor = SystemColors.Window;
            Dock = DockStyle.Fill;
        }

        public ColumnInfo InfoOf(int viColumn)
        {
            return viColumn < 0 || viColumn >= Columns.Count ? null : (ColumnInfo)Columns[viColumn].Tag;
        }

        /// <summary>
        /// The repository item of the column of the current cell.
        /// </summary>
        public RepositoryItem ItemOfCurrentColumn
        {
            get { return CurrentCell == null ? null : InfoOf(CurrentCell.ColumnIndex)?.Edit; }
        }

        /// <summary>
        /// Shows the given columns, in their order.
        /// </summary>
        public void SetColumns(IEnumerable<ColumnInfo> voColumns)
        {
            if (IsCurrentCellInEditMode) CancelEdit();
            Columns.Clear();
            foreach (ColumnInfo oInfo in voColumns)
            {
                DataGridViewColumn oColumn;
                if (oInfo.Edit is RepositoryItemCheckEdit)
                {
                    RepositoryItemCheckEdit oCheck = (RepositoryItemCheckEdit)oInfo.Edit;
                    oColumn = new DataGridViewCheckBoxColumn { TrueValue = oCheck.ValueChecked, FalseValue = oCheck.ValueUnchecked };
                }
                else
                    oColumn = new DataGridViewColumn(new EditorCell { Edit = oInfo.Edit });
                oColumn.Name = oInfo.FieldName;
                oColumn.HeaderText = oInfo.Caption;
                oColumn.Width = oInfo.Width > 0 ? oInfo.Width : 100;
                oColumn.ReadOnly = oInfo.ReadOnly || (oInfo.Edit != null && oInfo.Edit.ReadOnly);
                oColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
                oColumn.Tag = oInfo;
                Columns.Add(oColumn);
            }
        }

        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            ColumnInfo oInfo = InfoOf(e.ColumnIndex);
            object oValue = oInfo == null ? null : ValueOf(e.RowIndex, oInfo.FieldName);
            if (oInfo != null && oInfo.Edit is RepositoryItemCheckEdit && !Equals(oValue, ((RepositoryItemCheckEdit)oInfo.Edit).ValueChecked))
                oValue = ((RepositoryItemCheckEdit)oInfo.Edit).ValueUnchecked;
            e.Value = oValue;
            base.OnCellValueNeeded(e);
        }

        protected override void OnCellValuePushed(DataGridViewCellValueEventArgs e)
        {
            base.OnCellValuePushed(e);
            ColumnInfo oInfo = InfoOf(e.ColumnIndex);
            if (oInfo != null) Store(e.RowIndex, oInfo, e.Value ?? DBNull.Value);
        }

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            ColumnInfo oInfo = InfoOf(e.ColumnIndex);
            if (oInfo != null && !(oInfo.Edit is RepositoryItemCheckEdit) && !(oInfo.Edit is RepositoryItemProgressBar))
            {
                e.Value = oInfo.Edit != null ? oInfo.Edit.DisplayText(e.Value, oInfo.Format) : oInfo.Format.Format(e.Value);
                e.FormattingApplied = true;
            }
            base.OnCellFormatting(e);
        }

        protected override void OnCellParsing(DataGridViewCellParsingEventArgs e)
        {
            ColumnInfo oInfo = InfoOf(e.ColumnIndex);
            if (oInfo != null && e.Value is string)
            {
                Type oType = TypeOf(oInfo.FieldName);
                e.Value = oInfo.Edit != null ? oInfo.Edit.ParseText((string)e.Value, oType) : new RepositoryItem().ParseText((string)e.Value, oType);
                e.ParsingApplied = true;
            }
            base.OnCellParsing(e);
        }

        /// <summary>
        /// A progress bar column draws its value as a bar of 0 to 100.
        /// </summary>
        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            base.OnCellPainting(e);
            ColumnInfo oInfo = InfoOf(e.ColumnIndex);
            if (e.RowIndex < 0 || oInfo == null || !(oInfo.Edit is RepositoryItemProgressBar)) return;
            e.PaintBackground(e.ClipBounds, false);
            double dValue;
            double.TryParse(Convert.ToString(e.Value), out dValue);
            Rectangle oBar = new Rectangle(e.CellBounds.X + 2, e.CellBounds.Y + 3, e.CellBounds.Width - 5, e.CellBounds.Height - 7);
            e.Graphics.DrawRectangle(Pens.Gray, oBar);
            e.Graphics.FillRectangle(Brushes.SteelBlue, oBar.X + 1, oBar.Y + 1, (int)((oBar.Width - 1) * Math.Max(0, Math.Min(100, dValue)) / 100), oBar.Height - 1);
            e.Handled = true;
        }

        protected override void OnEditingControlShowing(DataGridViewEditingControlShowingEventArgs e)
        {
            base.OnEditingControlShowing(e);
            RepositoryItemMemoExEdit oMemo = ItemOfCurrentColumn as RepositoryItemMemoExEdit;
            if (e.Control is TextBox) ((TextBox)e.Control).MaxLength = oMemo != null && oMemo.MaxLength > 0 ? oMemo.MaxLength : 32767;
            if (!(e.Control is ComboBoxEdit)) ItemOfCurrentColumn?.RaiseEnter(e.Control);
        }

        /// <summary>
        /// Writes the value being edited into its row.
        /// </summary>
        public void PostEditor()
        {
            if (IsCurrentCellInEditMode) EndEdit();
        }

        /// <summary>
        /// The value a cell with an error keeps is shown as typed; the error is not raised.
        /// </summary>
        protected override void OnDataError(bool vbDisplayErrorDialogIfNoHandler, DataGridViewDataErrorEventArgs e)
        {
            e.ThrowException = false;
        }
    }

    /// <summary>
    /// A cell edited by the editor of its column's repository item.
    /// </summary>
    internal class EditorCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// The repository item of the cell's column (Mono asks the column's template cell, which
        /// belongs to no grid, for the editor's type).
        /// </summary>
        public RepositoryItem Edit;

        public override Type EditType
        {
            get
            {
                return Edit is RepositoryItemComboBox ? typeof(ComboBoxEdit) : base.EditType;
            }
        }

        /// <summary>
        /// A combo box editor is set up here: the text box cell would put its own text box in
        /// its place (Mono).
        /// </summary>
        public override void InitializeEditingControl(int viRowIndex, object voValue, DataGridViewCellStyle voStyle)
        {
            ComboBoxEdit oEditor = DataGridView.EditingControl as ComboBoxEdit;
            if (oEditor == null)
            {
                base.InitializeEditingControl(viRowIndex, voValue, voStyle);
                return;
            }
            oEditor.EditingControlDataGridView = DataGridView;
            oEditor.Text = Convert.ToString(voValue);
        }

        public override object Clone()
        {
            EditorCell oCell = (EditorCell)base.Clone();
            oCell.Edit = Edit;
            return oCell;
        }

        public override Type ValueType
        {
            get { return typeof(object); }
        }
    }
}

namespace DevExpress.Internal
{
    /// <summary>
    /// A column of a tree list or grid view: the field it shows, under its caption, edited by
    /// ColumnEdit. A VisibleIndex below 0 hides it.
    /// </summary>
    public abstract class EditorColumn : Component
    {
        private string sFieldName = string.Empty, sCaption;
        private int iVisibleIndex = -1, iWidth = 75;
        private RepositoryItem oColumnEdit;

        public string Name { get; set; }

        /// <summary>
        /// The columns this one is among, and what shows them again after a change.
        /// </summary>
        internal IEnumerable<EditorColumn> oSiblings;
        internal Action oChanged;

        public string FieldName
        {
            get { return sFieldName; }
            set { sFieldName = value ?? string.Empty; Changed(); }
        }

        public string Caption
        {
            get { return sCaption ?? sFieldName; }
            set { sCaption = value; Changed(); }
        }

        public int VisibleIndex
        {
            get { return iVisibleIndex; }
            set { iVisibleIndex = value; Changed(); }
        }

        public bool Visible
        {
            get { return iVisibleIndex >= 0; }
            set
            {
                if (value == Visible) return;
                iVisibleIndex = value ? (oSiblings == null ? 0 : oSiblings.Max(c => c.iVisibleIndex) + 1) : -1;
                Changed();
            }
        }

        public int Width
        {
            get { return iWidth; }
            set { iWidth = value; Changed(); }
        }

        public RepositoryItem ColumnEdit
        {
            get { return oColumnEdit; }
            set { oColumnEdit = value; Changed(); }
        }

        internal abstract bool AllowEdit { get; }
        internal abstract FormatInfo FormatOf { get; }

        private void Changed()
        {
            oChanged?.Invoke();
        }

        internal ColumnInfo Info()
        {
            return new ColumnInfo { Owner = this, FieldName = FieldName, Caption = Caption, Width = Width, ReadOnly = !AllowEdit, Edit = ColumnEdit, Format = FormatOf };
        }
    }

    /// <summary>
    /// The columns of a tree list or grid view; the string indexer finds a column by its field
    /// name, null when there is none.
    /// </summary>
    public class EditorColumnCollection<T> : IEnumerable<T> where T : EditorColumn
    {
        private readonly List<T> oColumns = new List<T>();
        private readonly Action oChanged;

        internal EditorColumnCollection(Action voChanged)
        {
            oChanged = voChanged;
        }

        public int Count
        {
            get { return oColumns.Count; }
        }

        public T this[int viIndex]
        {
            get { return oColumns[viIndex]; }
        }

        public T this[string vsFieldName]
        {
            get { return oColumns.FirstOrDefault(c => string.Equals(c.FieldName, vsFieldName, StringComparison.OrdinalIgnoreCase)); }
        }

        public bool Contains(T voColumn)
        {
            return voColumn != null && oColumns.Contains(voColumn);
        }

        public void Add(T voColumn)
        {
            voColumn.oSiblings = oColumns;
            voColumn.oChanged = oChanged;
            oColumns.Add(voColumn);
            oChanged();
        }

        public void AddRange(T[] voColumns)
        {
            foreach (T oColumn in voColumns) Add(oColumn);
        }

        /// <summary>
        /// What the grid shows of the visible columns, in the order of their VisibleIndex.
        /// </summary>
        internal List<ColumnInfo> Shown()
        {
            return oColumns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).Select(c => c.Info()).ToList();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return oColumns.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return oColumns.GetEnumerator();
        }
    }
}
