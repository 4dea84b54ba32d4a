using System.Data;
using System.Windows.Forms;

namespace Utilities
{
    /// <summary>
    /// Shows the rows of the first table of a DataSet in a read-only grid under a message, e.g.
    /// the tasks an import left out and why (frmImportWizard.UpdateBulkImport.cs:318-325). Every column shows
    /// under its caption except the key column, the rows' internal id (TASK_ID).
    /// </summary>
    public class frmHelpGrid : Form
    {
        private Label lblMessage;
        private DataGridView grdDetails;
        private Button btnClose;
        private FlowLayoutPanel pnlButtons;

        /// <summary>
        /// The dialog: vsMessage above the rows of voDs.Tables[0] (none when it has no table),
        /// vsKeyColumn left out of the grid.
        /// </summary>
        public frmHelpGrid(string vsMessage, DataSet voDs, string vsKeyColumn)
        {
            InitializeComponent();
            Text = vsMessage;
            lblMessage.Text = vsMessage;
            if (voDs == null || voDs.Tables.Count == 0) return;
            foreach (DataColumn oColumn in voDs.Tables[0].Columns)
            {
                if (string.Equals(oColumn.ColumnName, vsKeyColumn, System.StringComparison.OrdinalIgnoreCase)) continue;
                grdDetails.Columns.Add(new DataGridViewTextBoxColumn
                {
                    Name = oColumn.ColumnName,
                    DataPropertyName = oColumn.ColumnName,
                    HeaderText = oColumn.Caption,
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
                });
            }
            grdDetails.DataSource = voDs.Tables[0];
        }

        private void InitializeComponent()
        {
            lblMessage = new Label();
            grdDetails = new DataGridView();
            btnClose = new Button();
            pnlButtons = new FlowLayoutPanel();

            lblMessage.Name = "lblMessage";
            lblMessage.Dock = DockStyle.Top;
            lblMessage.Height = 40;
            lblMessage.Padding = new Padding(8);

            grdDetails.Name = "grdDetails";
            grdDetails.Dock = DockStyle.Fill;
            grdDetails.AutoGenerateColumns = false;
            grdDetails.ReadOnly = true;
            grdDetails.AllowUserToAddRows = false;
            grdDetails.AllowUserToDeleteRows = false;
            grdDetails.RowHeadersVisible = false;

            btnClose.Name = "btnClose";
            btnClose.Text = "Close";
            btnClose.DialogResult = DialogResult.Cancel;

            pnlButtons.Name = "pnlButtons";
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.FlowDirection = FlowDirection.RightToLeft;
            pnlButtons.Height = 36;
            pnlButtons.Controls.Add(btnClose);

            Name = "frmHelpGrid";
            ClientSize = new System.Drawing.Size(600, 360);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            AcceptButton = btnClose;
            CancelButton = btnClose;
            Controls.Add(grdDetails);
            Controls.Add(lblMessage);
            Controls.Add(pnlButtons);
        }
    }
}
