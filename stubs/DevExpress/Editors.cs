/*
 * Stand-in for the DevExpress editors (DevExpress.XtraEditors and its Repository and Controls
 * namespaces, DevExpress.Utils, DevExpress.Data), on System.Windows.Forms. A repository item
 * describes how the cells of a tree list or grid column are shown and edited; the editing
 * controls here are what TreeList and GridView put into a cell while it is edited.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.Utils
{
    public enum FormatType { None, Numeric, DateTime, Custom }

    public enum DefaultBoolean { True, False, Default }

    /// <summary>
    /// How a column shows its values: FormatString applies to values of FormatType.
    /// </summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = string.Empty;

        public string Format(object voValue)
        {
            if (FormatString.Length > 0 && voValue is IFormattable
                && (FormatType == FormatType.DateTime && voValue is DateTime || FormatType == FormatType.Numeric && !(voValue is DateTime) || FormatType == FormatType.Custom))
                return ((IFormattable)voValue).ToString(FormatString, null);
            return Convert.ToString(voValue);
        }
    }
}

namespace DevExpress.Data
{
    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph, Close, Right, Left, Up, Down, Ellipsis, Combo, SpinUp, SpinDown, SpinRight, SpinLeft, Minus, Plus, Delete, OK, Undo, Redo, Search, Clear, DropDown }

    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public enum ShowDropDown { Never, SingleClick, DoubleClick }

    /// <summary>
    /// A button of an editor; the editors here open their drop-downs themselves.
    /// </summary>
    public class EditorButton
    {
        public ButtonPredefines Kind { get; set; }

        public EditorButton() : this(ButtonPredefines.Combo) { }

        public EditorButton(ButtonPredefines veKind)
        {
            Kind = veKind;
        }
    }

    public class EditorButtonCollection : List<EditorButton> { }

    /// <summary>
    /// An item of an image combo box: the text shown for a value.
    /// </summary>
    public class ImageComboBoxItem
    {
        public string Description { get; set; }
        public object Value { get; set; }
        public int ImageIndex { get; set; }

        public ImageComboBoxItem(string vsDescription, object voValue, int viImageIndex)
        {
            Description = vsDescription;
            Value = voValue;
            ImageIndex = viImageIndex;
        }

        public override string ToString()
        {
            return Description;
        }
    }

    public class ImageComboBoxItemCollection : List<ImageComboBoxItem> { }

    public class ComboBoxItemCollection : List<object> { }
}

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// The combo box that edits a cell of a column whose editor is a RepositoryItemComboBox or a
    /// RepositoryItemImageComboBox.
    /// </summary>
    public class ComboBoxEdit : ComboBox, IDataGridViewEditingControl
    {
        private Repository.RepositoryItem oItem;

        public ComboBoxEdit()
        {
            DropDownStyle = ComboBoxStyle.DropDown;
        }

        /// <summary>
        /// Opens the drop-down list.
        /// </summary>
        public void ShowPopup()
        {
            DroppedDown = true;
        }

        public DataGridView EditingControlDataGridView { get; set; }
        public int EditingControlRowIndex { get; set; }
        public bool EditingControlValueChanged { get; set; }

        public object EditingControlFormattedValue
        {
            get { return Text; }
            set { Text = Convert.ToString(value); }
        }

        public Cursor EditingPanelCursor
        {
            get { return Cursors.Default; }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts veContext)
        {
            return Text;
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle voStyle)
        {
            Font = voStyle.Font;
        }

        public bool EditingControlWantsInputKey(Keys veKey, bool vbDataGridViewWantsInputKey)
        {
            Keys eKey = veKey & Keys.KeyCode;
            return eKey == Keys.Up || eKey == Keys.Down || eKey == Keys.Left || eKey == Keys.Right || eKey == Keys.Home || eKey == Keys.End || !vbDataGridViewWantsInputKey;
        }

        /// <summary>
        /// Fills the list from the repository item and raises its Enter event with this editor
        /// as the sender.
        /// </summary>
        public void PrepareEditingControlForEdit(bool vbSelectAll)
        {
            oItem = (EditingControlDataGridView as Internal.EditorGrid)?.ItemOfCurrentColumn;
            Items.Clear();
            if (oItem is Repository.RepositoryItemImageComboBox)
            {
                DropDownStyle = ComboBoxStyle.DropDownList;
                foreach (ImageComboBoxItem oEntry in ((Repository.RepositoryItemImageComboBox)oItem).Items) Items.Add(oEntry.Description);
            }
            else if (oItem is Repository.RepositoryItemComboBox)
            {
                Repository.RepositoryItemComboBox oCombo = (Repository.RepositoryItemComboBox)oItem;
                DropDownStyle = oCombo.TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
                foreach (object oEntry in oCombo.Items) Items.Add(oEntry);
            }
            string sText = Text;
            int iIndex = FindStringExact(sText);
            if (iIndex >= 0) SelectedIndex = iIndex;
            else if (DropDownStyle == ComboBoxStyle.DropDown) Text = sText;
            oItem?.RaiseEnter(this);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (EditingControlDataGridView == null) return;
            EditingControlValueChanged = true;
            EditingControlDataGridView.NotifyCurrentCellDirty(true);
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>
    /// Describes the editor of the cells of a column.
    /// </summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public bool AutoHeight { get; set; } = true;
        public bool ReadOnly { get; set; }
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();

        /// <summary>
        /// Raised when an editor of this item starts editing a cell; the sender is the editor.
        /// </summary>
        public event EventHandler Enter;

        internal void RaiseEnter(object voEditor)
        {
            Enter?.Invoke(voEditor, EventArgs.Empty);
        }

        /// <summary>
        /// The text shown in a cell for a value.
        /// </summary>
        public virtual string DisplayText(object voValue, Utils.FormatInfo voFormat)
        {
            return voFormat.Format(voValue);
        }

        /// <summary>
        /// The value a cell stores for the text typed into it.
        /// </summary>
        public virtual object ParseText(string vsText, Type voType)
        {
            if (vsText.Length == 0 && voType != typeof(string)) return DBNull.Value;
            return voType == typeof(object) ? vsText : Convert.ChangeType(vsText, voType);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RepositoryItemCollection : List<RepositoryItem> { }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        public object ValueChecked { get; set; } = true;
        public object ValueUnchecked { get; set; } = false;
    }

    public class RepositoryItemComboBox : RepositoryItem
    {
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
        public TextEditStyles TextEditStyle { get; set; }
        public bool HideSelection { get; set; }
        public bool ImmediatePopup { get; set; }
    }

    public class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
        public new ImageComboBoxItemCollection Items { get; } = new ImageComboBoxItemCollection();
        public ImageList SmallImages { get; set; }

        /// <summary>
        /// The description of the item whose value equals voValue (compared as text).
        /// </summary>
        public override string DisplayText(object voValue, Utils.FormatInfo voFormat)
        {
            foreach (ImageComboBoxItem oItem in Items)
                if (Convert.ToString(oItem.Value) == Convert.ToString(voValue)) return oItem.Description;
            return base.DisplayText(voValue, voFormat);
        }

        public override object ParseText(string vsText, Type voType)
        {
            foreach (ImageComboBoxItem oItem in Items)
                if (oItem.Description == vsText) return voType == typeof(object) ? oItem.Value : Convert.ChangeType(oItem.Value, voType);
            return base.ParseText(vsText, voType);
        }
    }

    public class RepositoryItemMemoExEdit : RepositoryItem
    {
        public bool ShowIcon { get; set; } = true;
        public int MaxLength { get; set; }
        public ShowDropDown ShowDropDown { get; set; } = ShowDropDown.SingleClick;
    }

    public class RepositoryItemDateEdit : RepositoryItem
    {
        public VistaTimeProperties VistaTimeProperties { get; } = new VistaTimeProperties();

        public override object ParseText(string vsText, Type voType)
        {
            if (vsText.Length == 0) return DBNull.Value;
            DateTime dtValue = DateTime.Parse(vsText);
            return voType == typeof(string) ? (object)dtValue.ToString() : dtValue;
        }
    }

    /// <summary>
    /// The time part of a date editor.
    /// </summary>
    public class VistaTimeProperties : RepositoryItem { }

    public class RepositoryItemProgressBar : RepositoryItem { }
}
