using System;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Windows.Forms;

namespace ImportWizard
{
    /// <summary>
    /// The advanced options of task linking: links each of the program's task fields to a column
    /// of the file (LINK of the field list = LINK, the position, of the file's column), chooses
    /// the file columns to import (SSELECT) and can read another sheet or another Excel file.
    /// It works on copies of the caller's data sets; on OK it hands them back in the Pub members
    /// with bOk set, on Cancel the caller keeps its own.
    /// </summary>
    public class frmTaskLinking : Form
    {
        /// <summary>
        /// The working columns that the task linking form adds to a file's rows for its checks
        /// (frmExportToWBS.cs, the file selection): given to newly read rows when the caller had
        /// no rows yet; otherwise the caller's own working columns are given.
        /// </summary>
        private static readonly string[] saWorkColumns = new string[]
        {
            "TYPE1", "TYPE2", "TYPE3", "TYPE4", "TYPE5", "TYPE6", "TYPE7", "TYPE31", "TYPE61", "TYPE8",
            "EWI", "WARNING", "PGS", "INTRSDATE", "INTRFDATE", "B_DUR", "C_WTFACT"
        };

        private Shared.Tools oTools;
        private WbsExport oWbsExport;
        private DataSet oDsWrenchFields;
        private DataSet oDsExcelClone;
        private DataSet oDsExcel;
        private string sFilePath;
        private string[] sSheets;
        private bool bFilling = false;

        /// <summary>
        /// Rows read from a file at most (0: all), as the caller reads them.
        /// </summary>
        public int IMaxRowNumber = 0;

        /// <summary>
        /// True when the user closed the dialog with OK.
        /// </summary>
        public bool bOk = false;

        /// <summary>
        /// On OK: the field list with its links, the file's columns with their selection, and
        /// the file's rows.
        /// </summary>
        public DataSet oDsWrenchFieldsPub, oDsExcelClonePub, oDsExcelpub;

        /// <summary>
        /// On OK: the file the rows come from.
        /// </summary>
        public string sFilePathpub;

        /// <summary>
        /// On OK: the sheets of that file.
        /// </summary>
        public string[] sSheetsPub;

        private Label lblFile, lblSheet, lblFields, lblLink, lblColumns;
        private TextBox txtFilePath;
        private Button btnSelectFile, btnAutoLink, btnOk, btnCancel;
        private ComboBox cboSheets, cboLink;
        private ListView lvwFields;
        private CheckedListBox clbColumns;
        private OpenFileDialog oSelectExcel;

        /// <summary>
        /// The dialog for the caller's field list (FIELD, LINK, ORGINAL), the file's columns
        /// (FIELD, LINK, SSELECT, from WbsExport.FillExcelColumn), its rows, the file and its
        /// sheets; the data sets are copied.
        /// </summary>
        public frmTaskLinking(DataSet voDsWrenchFields, DataSet voDsExcelClone, DataSet voDsExcel, string vsFilePath, string[] vsSheets, ref Shared.Tools roTools)
        {
            InitializeComponent();
            oTools = roTools;
            oWbsExport = new WbsExport(ref oTools);
            oDsWrenchFields = voDsWrenchFields == null ? new DataSet() : voDsWrenchFields.Copy();
            oDsExcelClone = voDsExcelClone == null ? new DataSet() : voDsExcelClone.Copy();
            oDsExcel = voDsExcel == null ? new DataSet() : voDsExcel.Copy();
            sFilePath = vsFilePath ?? string.Empty;
            sSheets = vsSheets;
        }

        private void InitializeComponent()
        {
            lblFile = new Label { Text = "File Path:", Location = new Point(9, 12), AutoSize = true };
            txtFilePath = new TextBox { Name = "txtFilePath", ReadOnly = true, Location = new Point(80, 9), Size = new Size(420, 20) };
            btnSelectFile = new Button { Name = "btnSelectFile", Text = "...", Location = new Point(506, 8), Size = new Size(27, 22) };
            lblSheet = new Label { Text = "Sheet:", Location = new Point(9, 40), AutoSize = true };
            cboSheets = new ComboBox { Name = "cboSheets", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(80, 37), Size = new Size(200, 21) };
            lblFields = new Label { Text = "Fields:", Location = new Point(9, 68), AutoSize = true };
            lvwFields = new ListView
            {
                Name = "lvwFields", View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false,
                Location = new Point(12, 86), Size = new Size(330, 260)
            };
            lvwFields.Columns.Add("Field", 160);
            lvwFields.Columns.Add("File Column", 160);
            lblLink = new Label { Text = "File column of the field:", Location = new Point(9, 356), AutoSize = true };
            cboLink = new ComboBox { Name = "cboLink", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(150, 353), Size = new Size(192, 21) };
            lblColumns = new Label { Text = "File columns to import:", Location = new Point(354, 68), AutoSize = true };
            clbColumns = new CheckedListBox { Name = "clbColumns", CheckOnClick = true, Location = new Point(357, 86), Size = new Size(176, 260) };
            btnAutoLink = new Button { Name = "btnAutoLink", Text = "Auto &Link", Location = new Point(12, 390), Size = new Size(90, 23) };
            btnOk = new Button { Name = "btnOk", Text = "&OK", Location = new Point(377, 390), Size = new Size(75, 23) };
            btnCancel = new Button { Name = "btnCancel", Text = "&Cancel", DialogResult = DialogResult.Cancel, Location = new Point(458, 390), Size = new Size(75, 23) };
            oSelectExcel = new OpenFileDialog { Filter = "Excel Files(*.xlsx*)|*.xlsx*", RestoreDirectory = true };

            btnSelectFile.Click += new EventHandler(btnSelectFile_Click);
            cboSheets.SelectedIndexChanged += new EventHandler(cboSheets_SelectedIndexChanged);
            lvwFields.SelectedIndexChanged += new EventHandler(lvwFields_SelectedIndexChanged);
            cboLink.SelectedIndexChanged += new EventHandler(cboLink_SelectedIndexChanged);
            clbColumns.ItemCheck += new ItemCheckEventHandler(clbColumns_ItemCheck);
            btnAutoLink.Click += new EventHandler(btnAutoLink_Click);
            btnOk.Click += new EventHandler(btnOk_Click);
            btnCancel.Click += new EventHandler(btnCancel_Click);
            Load += new EventHandler(frmTaskLinking_Load);

            Controls.AddRange(new Control[] { lblFile, txtFilePath, btnSelectFile, lblSheet, cboSheets, lblFields, lvwFields, lblLink, cboLink,
                lblColumns, clbColumns, btnAutoLink, btnOk, btnCancel });
            Name = "frmTaskLinking";
            Text = "Advanced Options";
            ClientSize = new Size(545, 425);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// Shows the file, its sheets (the first one is the sheet read), the fields with their
        /// links and the file's columns.
        /// </summary>
        private void frmTaskLinking_Load(object sender, EventArgs e)
        {
            try
            {
                bFilling = true;
                txtFilePath.Text = sFilePath;
                cboSheets.Items.Clear();
                if (sSheets != null) cboSheets.Items.AddRange(sSheets);
                if (cboSheets.Items.Count > 0) cboSheets.SelectedIndex = 0;
                bFilling = false;
                FillLists();
            }
            catch (Exception ex)
            {
                bFilling = false;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "frmTaskLinking_Load", this.Name, "Task Linking and Sequencing");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Fills the choice of columns for a field, the checked list of the columns to import
        /// and the fields.
        /// </summary>
        private void FillLists()
        {
            bFilling = true;
            try
            {
                cboLink.Items.Clear();
                clbColumns.Items.Clear();
                cboLink.Items.Add(string.Empty);
                if (oDsExcelClone.Tables.Count > 0)
                {
                    foreach (DataRow oColumn in oDsExcelClone.Tables[0].Rows)
                    {
                        cboLink.Items.Add(oColumn["FIELD"].ToString());
                        clbColumns.Items.Add(oColumn["FIELD"].ToString(), oColumn["SSELECT"].ToString() == "1");
                    }
                }
            }
            finally
            {
                bFilling = false;
            }
            FillFields();
        }

        /// <summary>
        /// Fills the field list, each field with the column it is linked to.
        /// </summary>
        private void FillFields()
        {
            bFilling = true;
            try
            {
                lvwFields.Items.Clear();
                if (oDsWrenchFields.Tables.Count > 0)
                {
                    foreach (DataRow oField in oDsWrenchFields.Tables[0].Rows)
                    {
                        ListViewItem oItem = new ListViewItem(oField["FIELD"].ToString());
                        oItem.SubItems.Add(LinkedColumn(oField));
                        oItem.Tag = oField;
                        lvwFields.Items.Add(oItem);
                    }
                }
            }
            finally
            {
                bFilling = false;
            }
        }

        /// <summary>
        /// The file column voField is linked to; empty when it is not linked.
        /// </summary>
        private string LinkedColumn(DataRow voField)
        {
            if (voField["LINK"] == DBNull.Value || oDsExcelClone.Tables.Count == 0) return string.Empty;
            DataRow[] oColumns = oDsExcelClone.Tables[0].Select("LINK=" + Convert.ToInt32(voField["LINK"]));
            return oColumns.Length > 0 ? oColumns[0]["FIELD"].ToString() : string.Empty;
        }

        /// <summary>
        /// Shows the column the chosen field is linked to.
        /// </summary>
        private void lvwFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bFilling) return;
            bFilling = true;
            try
            {
                cboLink.Enabled = lvwFields.SelectedItems.Count > 0;
                if (lvwFields.SelectedItems.Count > 0)
                    cboLink.SelectedIndex = Math.Max(0, cboLink.Items.IndexOf(lvwFields.SelectedItems[0].SubItems[1].Text));
            }
            finally
            {
                bFilling = false;
            }
        }

        /// <summary>
        /// Links the chosen field to the chosen column, or unlinks it for the empty choice.
        /// </summary>
        private void cboLink_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bFilling || lvwFields.SelectedItems.Count == 0) return;
            try
            {
                ListViewItem oItem = lvwFields.SelectedItems[0];
                DataRow oField = (DataRow)oItem.Tag;
                if (cboLink.SelectedIndex <= 0)
                    oField["LINK"] = DBNull.Value;
                else
                    oField["LINK"] = oDsExcelClone.Tables[0].Rows[cboLink.SelectedIndex - 1]["LINK"];
                oItem.SubItems[1].Text = LinkedColumn(oField);
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "cboLink_SelectedIndexChanged", this.Name, "Task Linking and Sequencing");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Selects the checked column for the import (SSELECT 1) or leaves it out (0).
        /// </summary>
        private void clbColumns_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (bFilling) return;
            oDsExcelClone.Tables[0].Rows[e.Index]["SSELECT"] = e.NewValue == CheckState.Checked ? 1 : 0;
        }

        /// <summary>
        /// Links every field to the column of the same caption (WbsExport.LinkExcelColumnsWithWrenchFields).
        /// </summary>
        private void btnAutoLink_Click(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            if (oWbsExport.LinkExcelColumnsWithWrenchFields(ref oDsWrenchFields, oDsExcelClone, ref sErr) != 1)
                MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            FillFields();
        }

        /// <summary>
        /// Reads the first sheet of another Excel file.
        /// </summary>
        private void btnSelectFile_Click(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            string[] sNewSheets = null;
            DataSet oDsData = new DataSet();
            try
            {
                if (oSelectExcel.ShowDialog(this) == DialogResult.Cancel)
                    return;
                Cursor.Current = Cursors.WaitCursor;
                if (oWbsExport.FetchFromExcel(oSelectExcel.FileName, IMaxRowNumber, ref oDsData, ref sNewSheets, ref sErr) < 1)
                    throw new Exception(sErr);
                TakeRows(oDsData);
                sFilePath = oSelectExcel.FileName;
                sSheets = sNewSheets;
                bFilling = true;
                txtFilePath.Text = sFilePath;
                cboSheets.Items.Clear();
                if (sSheets != null) cboSheets.Items.AddRange(sSheets);
                if (cboSheets.Items.Count > 0) cboSheets.SelectedIndex = 0;
                bFilling = false;
                FillLists();
            }
            catch (Exception ex)
            {
                ShowError(ex, "btnSelectFile_Click");
            }
            finally
            {
                bFilling = false;
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Reads the chosen sheet of the file, as the file's first sheet is read (the Excel
        /// provider, the first row as captions, at most IMaxRowNumber rows).
        /// </summary>
        private void cboSheets_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bFilling || cboSheets.SelectedIndex < 0) return;
            string sErr = string.Empty;
            DataSet oDsData = new DataSet();
            int iRet;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                using (OleDbConnection oConnection = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + sFilePath + ";Extended Properties=Excel 12.0;"))
                {
                    oConnection.Open();
                    if (IMaxRowNumber > 0)
                        iRet = oWbsExport.GetExcelData(oConnection, ref oDsData, cboSheets.SelectedItem.ToString(), sFilePath, IMaxRowNumber, ref sErr);
                    else
                        iRet = oWbsExport.GetExcelData(oConnection, ref oDsData, cboSheets.SelectedItem.ToString(), sFilePath, ref sErr);
                }
                if (iRet < 1)
                    throw new Exception(sErr);
                TakeRows(oDsData);
                FillLists();
            }
            catch (Exception ex)
            {
                ShowError(ex, "cboSheets_SelectedIndexChanged");
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Takes the rows of a sheet just read: its columns (WbsExport.FillExcelColumn), the
        /// fields linked afresh by caption, and the rows with the caller's working columns.
        /// </summary>
        private void TakeRows(DataSet voDsData)
        {
            string sErr = string.Empty;
            if (voDsData == null || voDsData.Tables.Count == 0 || voDsData.Tables[0].Rows.Count == 0)
                throw new Exception("There is no datas in the selected sheet.\n Please select another excel sheet");
            DataTable oOldRows = oDsExcel.Tables.Count > 0 ? oDsExcel.Tables[0] : null;
            DataSet oDsOldColumns = oDsExcelClone;
            oWbsExport.FillExcelColumn(ref oDsExcelClone, voDsData);
            if (oDsWrenchFields.Tables.Count > 0)
            {
                if (oDsWrenchFields.Tables[0].Columns.Contains("LINK"))
                    oDsWrenchFields.Tables[0].Columns.Remove("LINK");
                oDsWrenchFields.Tables[0].Columns.Add("LINK", typeof(int));
                oDsWrenchFields.AcceptChanges();
            }
            oWbsExport.LinkExcelColumnsWithWrenchFields(ref oDsWrenchFields, oDsExcelClone, ref sErr);
            oDsExcel = voDsData.Copy();
            DataTable oRows = oDsExcel.Tables[0];
            if (oOldRows == null)
            {
                foreach (string sColumn in saWorkColumns)
                    if (!oRows.Columns.Contains(sColumn))
                        oRows.Columns.Add(sColumn, sColumn == "EWI" || sColumn == "WARNING" ? typeof(string) : typeof(int));
            }
            else
            {
                foreach (DataColumn oColumn in oOldRows.Columns)
                {
                    bool bFileColumn = oDsOldColumns.Tables.Count > 0
                        && oDsOldColumns.Tables[0].Select("FIELD='" + oColumn.ColumnName.Replace("'", "''") + "'").Length > 0;
                    if (!bFileColumn && !oRows.Columns.Contains(oColumn.ColumnName))
                        oRows.Columns.Add(oColumn.ColumnName, oColumn.DataType);
                }
            }
            oDsExcel.AcceptChanges();
        }

        /// <summary>
        /// Hands the links, the selected columns, the rows, the file and its sheets back to the
        /// caller and closes.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            oDsWrenchFieldsPub = oDsWrenchFields;
            oDsExcelClonePub = oDsExcelClone;
            oDsExcelpub = oDsExcel;
            sFilePathpub = sFilePath;
            sSheetsPub = sSheets;
            bOk = true;
            Close();
        }

        /// <summary>
        /// Closes without handing anything back.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            bOk = false;
            Close();
        }

        /// <summary>
        /// Shows a failed read to the user and logs it.
        /// </summary>
        private void ShowError(Exception voEx, string vsProcedure)
        {
            MessageBox.Show(voEx.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            try
            {
                oTools.ErrorLog(voEx.ToString(), voEx.Message, vsProcedure, this.Name, "Task Linking and Sequencing");
            }
            catch
            {
            }
        }
    }
}
