/*
 * Stand-in for the DevExpress tree list (DevExpress.XtraTreeList and its Columns and Nodes
 * namespaces), on System.Windows.Forms. A TreeList shows the rows of a DataView as a tree, each
 * row a node under the row whose KeyFieldName value its ParentFieldName value names, with the
 * columns' values in an editable grid.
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
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>
    /// A row of the tree list's data, with its place in the tree.
    /// </summary>
    public class TreeListNode
    {
        internal readonly DataRowView Row;
        private readonly TreeList oTree;
        private bool bExpanded;

        internal TreeListNode(TreeList voTree, DataRowView voRow)
        {
            oTree = voTree;
            Row = voRow;
            Nodes = new TreeListNodes();
        }

        public TreeList TreeList
        {
            get { return oTree; }
        }

        public TreeListNode ParentNode { get; internal set; }
        public TreeListNodes Nodes { get; private set; }

        public int Level
        {
            get { return ParentNode == null ? 0 : ParentNode.Level + 1; }
        }

        public bool HasChildren
        {
            get { return Nodes.Count > 0; }
        }

        public bool Expanded
        {
            get { return bExpanded; }
            set
            {
                if (bExpanded == value) return;
                bExpanded = value;
                oTree.ShowNodes();
            }
        }

        internal bool ExpandedState
        {
            set { bExpanded = value; }
        }

        /// <summary>
        /// Whether the node is among the selected ones; selecting shows it.
        /// </summary>
        public bool Selected
        {
            get { return oTree.Selection.Contains(this); }
            set { oTree.Select(this, value); }
        }

        /// <summary>
        /// The value of a field of the node's row, by field name or by column.
        /// </summary>
        public object this[object voColumn]
        {
            get { return GetValue(voColumn); }
            set { SetValue(voColumn, value); }
        }

        public object GetValue(object voColumn)
        {
            string sField = oTree.FieldOf(voColumn);
            return Row.Row.Table.Columns.Contains(sField) ? Row[sField] : null;
        }

        public void SetValue(object voColumn, object voValue)
        {
            Row[oTree.FieldOf(voColumn)] = voValue ?? DBNull.Value;
        }
    }

    /// <summary>
    /// The child nodes of a node, or the root nodes of a tree list.
    /// </summary>
    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        internal readonly List<TreeListNode> oNodes = new List<TreeListNode>();

        public int Count
        {
            get { return oNodes.Count; }
        }

        public TreeListNode this[int viIndex]
        {
            get { return oNodes[viIndex]; }
        }

        public TreeListNode FirstNode
        {
            get { return oNodes.Count == 0 ? null : oNodes[0]; }
        }

        public TreeListNode LastNode
        {
            get { return oNodes.Count == 0 ? null : oNodes[oNodes.Count - 1]; }
        }

        public IEnumerator<TreeListNode> GetEnumerator()
        {
            return oNodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return oNodes.GetEnumerator();
        }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListOptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowMoveToCustomizationForm { get; set; } = true;
        public bool ShowInCustomizationForm { get; set; } = true;
    }

    /// <summary>
    /// A column of a tree list.
    /// </summary>
    public class TreeListColumn : EditorColumn
    {
        public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();
        public FormatInfo Format { get; } = new FormatInfo();

        internal override bool AllowEdit
        {
            get { return OptionsColumn.AllowEdit; }
        }

        internal override FormatInfo FormatOf
        {
            get { return Format; }
        }
    }
}

namespace DevExpress.XtraTreeList
{
    public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedRow, ShowForFocusedCell, ShowOnlyInEditor }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    /// <summary>
    /// The user has changed the value of a node's cell.
    /// </summary>
    public class CellValueChangedEventArgs : EventArgs
    {
        public TreeListNode Node { get; private set; }
        public TreeListColumn Column { get; private set; }
        public object Value { get; private set; }

        public CellValueChangedEventArgs(TreeListNode voNode, TreeListColumn voColumn, object voValue)
        {
            Node = voNode;
            Column = voColumn;
            Value = voValue;
        }
    }

    public class TreeListOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool AutoMoveRowFocus { get; set; }
        public bool AutoChangeParent { get; set; } = true;
        public bool AutoFocusNewNode { get; set; }
        public bool PopulateServiceColumns { get; set; }
    }

    public class TreeListOptionsView
    {
        /// <summary>
        /// No code of this TreeList reads ShowRoot, so root nodes always get their expand button
        /// here, unlike DevExpress, where false hides the tree lines and buttons of root nodes.
        /// </summary>
        public bool ShowRoot { get; set; } = true;
        public bool AutoWidth { get; set; } = true;
    }

    public class TreeListOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
    }

    public class TreeListOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
    }

    /// <summary>
    /// The selected nodes of a tree list, in the order they are shown.
    /// </summary>
    public class TreeListMultiSelection : IEnumerable<TreeListNode>
    {
        private readonly List<TreeListNode> oNodes;

        internal TreeListMultiSelection(List<TreeListNode> voNodes)
        {
            oNodes = voNodes;
        }

        public int Count
        {
            get { return oNodes.Count; }
        }

        public TreeListNode this[int viIndex]
        {
            get { return oNodes[viIndex]; }
        }

        public bool Contains(TreeListNode voNode)
        {
            return oNodes.Contains(voNode);
        }

        public IEnumerator<TreeListNode> GetEnumerator()
        {
            return oNodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return oNodes.GetEnumerator();
        }
    }

    public class TreeList : Control, ISupportInitialize
    {
        private const int INDENT = 16;
        private readonly EditorGrid oGrid = new EditorGrid();
        private readonly Dictionary<DataRow, TreeListNode> oNodeOfRow = new Dictionary<DataRow, TreeListNode>();
        private List<TreeListNode> oShown = new List<TreeListNode>();
        private object oDataSource;
        private DataView oView;
        private bool bInit, bShowing, bStoring, bShowLater;

        public string KeyFieldName { get; set; } = string.Empty;
        public string ParentFieldName { get; set; } = string.Empty;
        /// <summary>
        /// No code of this TreeList reads this field, so nodes show no images, unlike DevExpress,
        /// where the field's value picks each node's image.
        /// </summary>
        public string ImageIndexFieldName { get; set; } = string.Empty;
        public ShowButtonModeEnum ShowButtonMode { get; set; }
        public EditorColumnCollection<TreeListColumn> Columns { get; private set; }
        public TreeListNodes Nodes { get; } = new TreeListNodes();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
        public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();

        /// <summary>
        /// The user has changed the value of a cell.
        /// </summary>
        public event CellValueChangedEventHandler CellValueChanged;

        public TreeList()
        {
            Columns = new EditorColumnCollection<TreeListColumn>(ShowColumns);
            Size = new Size(300, 200);
            oGrid.ValueOf = (r, f) => r < oShown.Count ? oShown[r].GetValue(f) : null;
            oGrid.TypeOf = f => oView != null && oView.Table.Columns.Contains(f) ? oView.Table.Columns[f].DataType : typeof(object);
            oGrid.Store = StoreValue;
            oGrid.CellFormatting += (s, e) => { if (e.ColumnIndex == 0 && e.RowIndex >= 0 && e.RowIndex < oShown.Count) e.CellStyle.Padding = new Padding(IndentOf(oShown[e.RowIndex]) + INDENT, 0, 0, 0); };
            oGrid.CellPainting += PaintButton;
            oGrid.CellMouseClick += ClickButton;
            // Key presses are only passed on to this control's KeyDown handlers. The stub does not
            // expand or collapse nodes from the keyboard, unlike DevExpress, where the plus and
            // minus keys do.
            oGrid.KeyDown += (s, e) => OnKeyDown(e);
            Controls.Add(oGrid);
        }

        /// <summary>
        /// The rows shown: a DataView, or a DataTable whose default view is shown; null shows none.
        /// </summary>
        public object DataSource
        {
            get { return oDataSource; }
            set
            {
                if (oView != null) oView.ListChanged -= ViewChanged;
                oDataSource = value;
                // This stub shows only a DataView or a DataTable. Any other source, such as a list
                // of objects or a BindingSource, gives no nodes, unlike DevExpress, which binds to
                // those too.
                oView = value is DataView ? (DataView)value : value is DataTable ? ((DataTable)value).DefaultView : null;
                if (oView != null) oView.ListChanged += ViewChanged;
                oNodeOfRow.Clear();
                BuildNodes();
            }
        }

        /// <summary>
        /// The selected nodes (the focused node when none is).
        /// </summary>
        public TreeListMultiSelection Selection
        {
            get
            {
                List<TreeListNode> oSelected = oGrid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).Where(i => i < oShown.Count).OrderBy(i => i).Select(i => oShown[i]).ToList();
                return new TreeListMultiSelection(oSelected);
            }
        }

        public TreeListNode FocusedNode
        {
            get { return oGrid.CurrentCell == null || oGrid.CurrentCell.RowIndex >= oShown.Count ? null : oShown[oGrid.CurrentCell.RowIndex]; }
            set { SetFocusedNode(value); }
        }

        public void SetFocusedNode(TreeListNode voNode)
        {
            int iRow = Show(voNode);
            if (iRow < 0 || oGrid.Columns.Count == 0) return;
            oGrid.CurrentCell = oGrid.Rows[iRow].Cells[0];
        }

        internal void Select(TreeListNode voNode, bool vbSelected)
        {
            int iRow = vbSelected ? Show(voNode) : oShown.IndexOf(voNode);
            if (iRow < 0) return;
            if (vbSelected && !OptionsSelection.MultiSelect) oGrid.ClearSelection();
            oGrid.Rows[iRow].Selected = vbSelected;
        }

        /// <summary>
        /// The first node whose field vsFieldName holds voValue (compared as text when the
        /// types differ), or null.
        /// </summary>
        public TreeListNode FindNodeByFieldValue(string vsFieldName, object voValue)
        {
            return AllNodes(Nodes).FirstOrDefault(n =>
            {
                object oValue = n.GetValue(vsFieldName);
                return Equals(oValue, voValue) || Convert.ToString(oValue) == Convert.ToString(voValue);
            });
        }

        public object GetDataRecordByNode(TreeListNode voNode)
        {
            return voNode == null ? null : voNode.Row;
        }

        public void ExpandAll()
        {
            foreach (TreeListNode oNode in AllNodes(Nodes)) oNode.ExpandedState = true;
            ShowNodes();
        }

        /// <summary>
        /// Removes all nodes; the data source keeps its rows.
        /// </summary>
        public void ClearNodes()
        {
            Nodes.oNodes.Clear();
            oNodeOfRow.Clear();
            ShowNodes();
        }

        /// <summary>
        /// Writes the value being edited into its row.
        /// </summary>
        public void PostEditor()
        {
            oGrid.PostEditor();
        }

        public override void Refresh()
        {
            BuildNodes();
            base.Refresh();
        }

        public void BeginInit()
        {
            bInit = true;
        }

        public void EndInit()
        {
            bInit = false;
            ShowColumns();
            BuildNodes();
        }

        internal string FieldOf(object voColumn)
        {
            return voColumn is TreeListColumn ? ((TreeListColumn)voColumn).FieldName : Convert.ToString(voColumn);
        }

        private static IEnumerable<TreeListNode> AllNodes(TreeListNodes voNodes)
        {
            foreach (TreeListNode oNode in voNodes)
            {
                yield return oNode;
                foreach (TreeListNode oChild in AllNodes(oNode.Nodes)) yield return oChild;
            }
        }

        private void ViewChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged && (e.PropertyDescriptor == null
                || (e.PropertyDescriptor.Name != KeyFieldName && e.PropertyDescriptor.Name != ParentFieldName)))
                oGrid.Invalidate();
            else
                BuildNodes();
        }

        /// <summary>
        /// Makes a node of every row of the view, each under the node of the row its parent field
        /// names; a row whose parent is not found is a root. Nodes keep their state across builds.
        /// </summary>
        private void BuildNodes()
        {
            if (bInit) return;
            Nodes.oNodes.Clear();
            if (oView == null)
            {
                ShowNodes();
                return;
            }
            if (Columns.Count == 0)
            {
                int iIndex = 0;
                foreach (DataColumn oColumn in oView.Table.Columns)
                    if (OptionsBehavior.PopulateServiceColumns || (oColumn.ColumnName != KeyFieldName && oColumn.ColumnName != ParentFieldName))
                        Columns.Add(new TreeListColumn { FieldName = oColumn.ColumnName, Caption = oColumn.Caption, VisibleIndex = iIndex++ });
            }
            bool bTree = oView.Table.Columns.Contains(KeyFieldName) && oView.Table.Columns.Contains(ParentFieldName);
            Dictionary<string, TreeListNode> oByKey = new Dictionary<string, TreeListNode>();
            List<TreeListNode> oAll = new List<TreeListNode>();
            HashSet<DataRow> oRows = new HashSet<DataRow>();
            foreach (DataRowView oRow in oView)
            {
                TreeListNode oNode;
                if (!oNodeOfRow.TryGetValue(oRow.Row, out oNode) || oNode.Row.DataView != oView) oNodeOfRow[oRow.Row] = oNode = new TreeListNode(this, oRow);
                oNode.Nodes.oNodes.Clear();
                oNode.ParentNode = null;
                oAll.Add(oNode);
                oRows.Add(oRow.Row);
                if (bTree && oRow[KeyFieldName] != DBNull.Value) oByKey[Convert.ToString(oRow[KeyFieldName])] = oNode;
            }
            foreach (DataRow oGone in oNodeOfRow.Keys.Where(r => !oRows.Contains(r)).ToList()) oNodeOfRow.Remove(oGone);
            foreach (TreeListNode oNode in oAll)
            {
                TreeListNode oParent = null;
                if (bTree && oNode.Row[ParentFieldName] != DBNull.Value) oByKey.TryGetValue(Convert.ToString(oNode.Row[ParentFieldName]), out oParent);
                for (TreeListNode oUp = oParent; oUp != null; oUp = oUp.ParentNode) if (oUp == oNode) { oParent = null; break; }
                oNode.ParentNode = oParent;
                (oParent == null ? Nodes : oParent.Nodes).oNodes.Add(oNode);
            }
            ShowNodes();
        }

        /// <summary>
        /// Shows the root nodes and the children of expanded nodes, in tree order.
        /// </summary>
        internal void ShowNodes()
        {
            if (bInit || bShowing) return;
            // The grid is still committing the edited cell: its rows are shown again once it is done.
            if (bStoring)
            {
                bShowLater = true;
                return;
            }
            bShowing = true;
            try
            {
                List<TreeListNode> oSelected = Selection.ToList();
                TreeListNode oFocused = FocusedNode;
                oGrid.PostEditor();
                oShown = new List<TreeListNode>();
                AddShown(Nodes);
                oGrid.MultiSelect = OptionsSelection.MultiSelect;
                oGrid.ReadOnly = !OptionsBehavior.Editable;
                oGrid.RowCount = 0;
                if (oGrid.Columns.Count > 0) oGrid.RowCount = oShown.Count;
                oGrid.ClearSelection();
                if (oFocused != null && oShown.Contains(oFocused) && oGrid.Columns.Count > 0) oGrid.CurrentCell = oGrid.Rows[oShown.IndexOf(oFocused)].Cells[0];
                oGrid.ClearSelection();
                foreach (TreeListNode oNode in oSelected.Where(oShown.Contains).Where(n => oShown.IndexOf(n) < oGrid.RowCount)) oGrid.Rows[oShown.IndexOf(oNode)].Selected = true;
                oGrid.Invalidate();
            }
            finally
            {
                bShowing = false;
            }
        }

        private void AddShown(TreeListNodes voNodes)
        {
            foreach (TreeListNode oNode in voNodes)
            {
                oShown.Add(oNode);
                if (oNode.Expanded) AddShown(oNode.Nodes);
            }
        }

        /// <summary>
        /// Shows the columns whose VisibleIndex is 0 or more, in that order.
        /// </summary>
        internal void ShowColumns()
        {
            if (bInit) return;
            oGrid.SetColumns(Columns.Shown());
            ShowNodes();
        }

        /// <summary>
        /// Expands the ancestors of a node so that it shows; its row, or -1.
        /// </summary>
        private int Show(TreeListNode voNode)
        {
            if (voNode == null) return -1;
            bool bHidden = false;
            for (TreeListNode oUp = voNode.ParentNode; oUp != null; oUp = oUp.ParentNode)
                if (!oUp.Expanded) { oUp.ExpandedState = true; bHidden = true; }
            if (bHidden) ShowNodes();
            return oShown.IndexOf(voNode);
        }

        private void StoreValue(int viRow, ColumnInfo voColumn, object voValue)
        {
            if (viRow >= oShown.Count) return;
            TreeListNode oNode = oShown[viRow];
            bStoring = true;
            try
            {
                oNode.Row.BeginEdit();
                oNode.Row[voColumn.FieldName] = voValue;
                oNode.Row.EndEdit();
                CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(oNode, (TreeListColumn)voColumn.Owner, voValue));
            }
            finally
            {
                bStoring = false;
            }
            if (!bShowLater) return;
            bShowLater = false;
            if (IsHandleCreated) BeginInvoke((Action)ShowNodes);
            else ShowNodes();
        }

        private int IndentOf(TreeListNode voNode)
        {
            return voNode.Level * INDENT;
        }

        /// <summary>
        /// Draws the expand button of a node with children in its first cell.
        /// </summary>
        private void PaintButton(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex != 0 || e.RowIndex < 0 || e.RowIndex >= oShown.Count || !oShown[e.RowIndex].HasChildren) return;
            e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
            Rectangle oBox = new Rectangle(e.CellBounds.X + IndentOf(oShown[e.RowIndex]) + 3, e.CellBounds.Y + (e.CellBounds.Height - 9) / 2, 8, 8);
            e.Graphics.FillRectangle(Brushes.White, oBox);
            e.Graphics.DrawRectangle(Pens.Gray, oBox);
            e.Graphics.DrawLine(Pens.Black, oBox.X + 2, oBox.Y + 4, oBox.X + 6, oBox.Y + 4);
            if (!oShown[e.RowIndex].Expanded) e.Graphics.DrawLine(Pens.Black, oBox.X + 4, oBox.Y + 2, oBox.X + 4, oBox.Y + 6);
            e.Handled = true;
        }

        private void ClickButton(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex != 0 || e.RowIndex < 0 || e.RowIndex >= oShown.Count) return;
            TreeListNode oNode = oShown[e.RowIndex];
            if (oNode.HasChildren && e.X < IndentOf(oNode) + INDENT) oNode.Expanded = !oNode.Expanded;
        }
    }
}
