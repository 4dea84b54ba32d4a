/*
 * Stand-in for the DevExpress grid (DevExpress.XtraGrid and its Columns and Views namespaces), on
 * System.Windows.Forms. A GridControl shows its DataView through its main GridView, one row per
 * record, with the view's columns, selection, editors and format conditions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Internal;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public DefaultBoolean AllowGroup { get; set; } = DefaultBoolean.Default;
        public bool AllowMove { get; set; } = true;
        public bool AllowShowHide { get; set; } = true;
        public bool ShowInCustomizationForm { get; set; } = true;
    }

    /// <summary>
    /// A column of a grid view.
    /// </summary>
    public class GridColumn : EditorColumn
    {
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();

        internal override bool AllowEdit
        {
            get { return OptionsColumn.AllowEdit; }
        }

        internal override FormatInfo FormatOf
        {
            get { return DisplayFormat; }
        }
    }
}

namespace DevExpress.XtraGrid
{
    public enum FormatConditionEnum { None, Equal, NotEqual, Between, NotBetween, Less, Greater, GreaterOrEqual, LessOrEqual, Expression }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseForeColor { get; set; }
    }

    public class AppearanceObject
    {
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Font Font { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
    }

    /// <summary>
    /// Gives the cells whose value meets the condition (of Column, or of any column when it is
    /// not set) the appearance.
    /// </summary>
    public class StyleFormatCondition
    {
        public FormatConditionEnum Condition { get; set; }
        public object Value1 { get; set; }
        public object Value2 { get; set; }
        public GridColumn Column { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        /// <summary>
        /// Compares the value and Value1 as text, in ordinal order, unlike DevExpress, which
        /// compares them as values of their own type. So a cell holding 10 counts as less than a
        /// Value1 of 9, because "10" sorts before "9".
        /// </summary>
        internal bool Meets(object voValue)
        {
            int iCompare = string.Compare(Convert.ToString(voValue), Convert.ToString(Value1), StringComparison.Ordinal);
            switch (Condition)
            {
                case FormatConditionEnum.Equal: return iCompare == 0;
                case FormatConditionEnum.NotEqual: return iCompare != 0;
                case FormatConditionEnum.Less: return iCompare < 0;
                case FormatConditionEnum.Greater: return iCompare > 0;
                case FormatConditionEnum.LessOrEqual: return iCompare <= 0;
                case FormatConditionEnum.GreaterOrEqual: return iCompare >= 0;
                // Between, NotBetween and Expression never match in this stub, and Value2 is never
                // read. DevExpress instead tests a range from Value1 to Value2, or an expression.
                default: return false;
            }
        }
    }

    public class GridSummaryItem { }

    /// <summary>
    /// A summary shown in the group rows of a grouped view.
    /// </summary>
    public class GridGroupSummaryItem : GridSummaryItem
    {
        public Data.SummaryItemType SummaryType { get; set; }
        public string FieldName { get; set; }
        public GridColumn ShowInGroupColumnFooter { get; set; }
        public string DisplayFormat { get; set; }

        public GridGroupSummaryItem(Data.SummaryItemType veType, string vsFieldName, GridColumn voColumn, string vsFormat)
        {
            SummaryType = veType;
            FieldName = vsFieldName;
            ShowInGroupColumnFooter = voColumn;
            DisplayFormat = vsFormat;
        }
    }

    /// <summary>
    /// A level of the views of a grid, for master and detail data.
    /// </summary>
    public class GridLevelNode
    {
        public string RelationName { get; set; }
        public GridLevelNodeCollection Nodes { get; } = new GridLevelNodeCollection();
    }

    public class GridLevelNodeCollection : List<GridLevelNode> { }

    public class GridControl : Control, ISupportInitialize
    {
        internal readonly EditorGrid oGrid = new EditorGrid();
        private GridView oMainView;
        private object oDataSource;

        public List<BaseView> ViewCollection { get; } = new List<BaseView>();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        /// <summary>
        /// ShowRows makes exactly one row per record of the DataView, so levels added here give no
        /// detail views in this stub, unlike DevExpress.
        /// </summary>
        public GridLevelNode LevelTree { get; } = new GridLevelNode();

        public GridControl()
        {
            Size = new Size(400, 200);
            Controls.Add(oGrid);
        }

        public GridView MainView
        {
            get { return oMainView; }
            set
            {
                oMainView = value;
                if (value != null) value.GridControl = this;
            }
        }

        public BaseView FocusedView
        {
            // This stub always returns the main view, unlike DevExpress, where a focused detail
            // view is returned instead.
            get { return oMainView; }
        }

        /// <summary>
        /// The records shown: a DataView, or a DataTable whose default view is shown; null shows none.
        /// </summary>
        public object DataSource
        {
            get { return oDataSource; }
            set
            {
                oDataSource = value;
                // This stub shows only a DataView or a DataTable. Any other source, such as a list
                // of objects or a BindingSource, shows no rows, unlike DevExpress, which binds to
                // those too.
                oMainView?.Bind(value is DataView ? (DataView)value : value is DataTable ? ((DataTable)value).DefaultView : null);
            }
        }

        public void BeginInit() { }

        public void EndInit()
        {
            oMainView?.ShowColumns();
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    /// <summary>
    /// The user has changed the value of a cell of the row RowHandle.
    /// </summary>
    public class CellValueChangedEventArgs : EventArgs
    {
        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
        public object Value { get; private set; }

        public CellValueChangedEventArgs(int viRowHandle, GridColumn voColumn, object voValue)
        {
            RowHandle = viRowHandle;
            Column = voColumn;
            Value = voValue;
        }
    }

    public class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridOptionsBehavior
    {
        public bool Editable { get; set; } = true;
    }

    public class GridOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceHideSelection { get; set; } = true;
    }

    public class GridOptionsView
    {
        public bool ColumnAutoWidth { get; set; } = true;
        public bool ShowAutoFilterRow { get; set; }
        public bool ShowGroupPanel { get; set; } = true;
    }

    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
        public bool EnableGroupPanelMenu { get; set; } = true;
    }

    public class GridViewAppearances
    {
        public AppearanceObject GroupRow { get; } = new AppearanceObject();
    }

    /// <summary>
    /// The rows of a grid control's data, one per record in the view's order, each identified
    /// by its row handle: its position.
    /// </summary>
    public class GridView : BaseView
    {
        /// <summary>
        /// The handle of no row.
        /// </summary>
        public const int InvalidRowHandle = int.MinValue;

        private GridControl oGridControl;
        private DataView oView;

        public EditorColumnCollection<GridColumn> Columns { get; private set; }
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public List<StyleFormatCondition> FormatConditions { get; } = new List<StyleFormatCondition>();
        /// <summary>
        /// ShowRows gives one plain row per record and never groups, so group summaries and the
        /// GroupRow appearance never show in this stub, unlike DevExpress.
        /// </summary>
        public List<GridSummaryItem> GroupSummary { get; } = new List<GridSummaryItem>();
        public Rectangle CustomizationFormBounds { get; set; }

        /// <summary>
        /// The user has changed the value of a cell.
        /// </summary>
        public event CellValueChangedEventHandler CellValueChanged;

        public GridView()
        {
            Columns = new EditorColumnCollection<GridColumn>(ShowColumns);
        }

        public GridControl GridControl
        {
            get { return oGridControl; }
            set
            {
                oGridControl = value;
                if (value == null) return;
                EditorGrid oGrid = value.oGrid;
                oGrid.ValueOf = (r, f) => oView != null && r < oView.Count && oView.Table.Columns.Contains(f) ? oView[r][f] : null;
                oGrid.TypeOf = f => oView != null && oView.Table.Columns.Contains(f) ? oView.Table.Columns[f].DataType : typeof(object);
                oGrid.Store = StoreValue;
                oGrid.CellFormatting += ApplyConditions;
                if (value.MainView != this) value.MainView = this;
            }
        }

        public int SelectedRowsCount
        {
            get { return GetSelectedRows().Length; }
        }

        /// <summary>
        /// The handles of the selected rows, in the order they are shown.
        /// </summary>
        public int[] GetSelectedRows()
        {
            return oGridControl == null ? new int[0] : oGridControl.oGrid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).OrderBy(i => i).ToArray();
        }

        /// <summary>
        /// The record of a row, or null for a handle of no row.
        /// </summary>
        public DataRow GetDataRow(int viRowHandle)
        {
            return oView != null && viRowHandle >= 0 && viRowHandle < oView.Count ? oView[viRowHandle].Row : null;
        }

        public int GetNextVisibleRow(int viRowHandle)
        {
            return oView != null && viRowHandle + 1 < oView.Count ? viRowHandle + 1 : InvalidRowHandle;
        }

        public int GetPrevVisibleRow(int viRowHandle)
        {
            return viRowHandle > 0 && viRowHandle != InvalidRowHandle ? viRowHandle - 1 : InvalidRowHandle;
        }

        /// <summary>
        /// Shows the records as they are now.
        /// </summary>
        public void RefreshData()
        {
            ShowRows();
        }

        /// <summary>
        /// Writes the value being edited into its record.
        /// </summary>
        public void PostEditor()
        {
            oGridControl?.oGrid.PostEditor();
        }

        internal void Bind(DataView voView)
        {
            if (oView != null) oView.ListChanged -= ViewChanged;
            oView = voView;
            if (oView != null) oView.ListChanged += ViewChanged;
            if (oView != null && Columns.Count == 0)
            {
                int iIndex = 0;
                foreach (DataColumn oColumn in oView.Table.Columns)
                    Columns.Add(new GridColumn { FieldName = oColumn.ColumnName, Caption = oColumn.Caption, VisibleIndex = iIndex++ });
            }
            ShowColumns();
        }

        /// <summary>
        /// Shows the columns whose VisibleIndex is 0 or more, in that order.
        /// </summary>
        internal void ShowColumns()
        {
            if (oGridControl == null) return;
            oGridControl.oGrid.SetColumns(Columns.Shown());
            ShowRows();
        }

        private void ShowRows()
        {
            if (oGridControl == null) return;
            EditorGrid oGrid = oGridControl.oGrid;
            oGrid.PostEditor();
            oGrid.MultiSelect = OptionsSelection.MultiSelect;
            oGrid.ReadOnly = !OptionsBehavior.Editable;
            oGrid.RowCount = 0;
            if (oGrid.Columns.Count > 0) oGrid.RowCount = oView == null ? 0 : oView.Count;
            oGrid.Invalidate();
        }

        private void ViewChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged) oGridControl?.oGrid.Invalidate();
            else ShowRows();
        }

        private void StoreValue(int viRow, ColumnInfo voColumn, object voValue)
        {
            if (oView == null || viRow >= oView.Count) return;
            DataRowView oRow = oView[viRow];
            oRow.BeginEdit();
            oRow[voColumn.FieldName] = voValue;
            oRow.EndEdit();
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(viRow, (GridColumn)voColumn.Owner, voValue));
        }

        private void ApplyConditions(object sender, DataGridViewCellFormattingEventArgs e)
        {
            ColumnInfo oInfo = oGridControl.oGrid.InfoOf(e.ColumnIndex);
            if (oInfo == null || e.RowIndex < 0) return;
            object oValue = oGridControl.oGrid.ValueOf(e.RowIndex, oInfo.FieldName);
            foreach (StyleFormatCondition oCondition in FormatConditions)
            {
                if ((oCondition.Column != null && oCondition.Column != oInfo.Owner) || !oCondition.Meets(oValue)) continue;
                AppearanceObject oLook = oCondition.Appearance;
                if (oLook.Options.UseBackColor) e.CellStyle.BackColor = oLook.BackColor;
                if (oLook.Options.UseForeColor) e.CellStyle.ForeColor = oLook.ForeColor;
                if (oLook.Options.UseFont && oLook.Font != null) e.CellStyle.Font = oLook.Font;
            }
        }
    }
}
