using System;
using System.Data;
using System.Windows.Forms;

namespace Search
{
    /// <summary>
    /// The project picker of CommomSearch.Get_Order: lists the projects it is given (ORDER_NO,
    /// and WBS_NAME and CUSTOMER where the table has them) and closes with OK on the row the user
    /// picked, by the OK button or a double click, or with Cancel.
    /// </summary>
    public class frmOrderSearch : Form
    {
        private DataGridView grdOrders;
        private Button btnOk;
        private Button btnCancel;
        private FlowLayoutPanel pnlButtons;

        /// <summary>
        /// The row the user picked; null until OK.
        /// </summary>
        public DataRow oDrSelected = null;

        /// <summary>
        /// A picker over the rows of voOrders.
        /// </summary>
        public frmOrderSearch(DataTable voOrders)
        {
            InitializeComponent();
            AddColumn(voOrders, "ORDER_NO", "Project");
            AddColumn(voOrders, "WBS_NAME", "Sub-project");
            AddColumn(voOrders, "CUSTOMER", "Customer");
            grdOrders.DataSource = voOrders;
        }

        private void AddColumn(DataTable voOrders, string vsColumn, string vsCaption)
        {
            if (!voOrders.Columns.Contains(vsColumn)) return;
            grdOrders.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = vsColumn,
                DataPropertyName = vsColumn,
                HeaderText = vsCaption,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
            });
        }

        private void InitializeComponent()
        {
            grdOrders = new DataGridView();
            btnOk = new Button();
            btnCancel = new Button();
            pnlButtons = new FlowLayoutPanel();

            grdOrders.Name = "grdOrders";
            grdOrders.Dock = DockStyle.Fill;
            grdOrders.AutoGenerateColumns = false;
            grdOrders.ReadOnly = true;
            grdOrders.AllowUserToAddRows = false;
            grdOrders.AllowUserToDeleteRows = false;
            grdOrders.MultiSelect = false;
            grdOrders.RowHeadersVisible = false;
            grdOrders.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grdOrders.CellDoubleClick += grdOrders_CellDoubleClick;

            btnOk.Name = "btnOk";
            btnOk.Text = "OK";
            btnOk.Click += btnOk_Click;
            btnCancel.Name = "btnCancel";
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;

            pnlButtons.Name = "pnlButtons";
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.FlowDirection = FlowDirection.RightToLeft;
            pnlButtons.Height = 36;
            pnlButtons.Controls.Add(btnCancel);
            pnlButtons.Controls.Add(btnOk);

            Name = "frmOrderSearch";
            Text = "Select a project";
            ClientSize = new System.Drawing.Size(480, 320);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            Controls.Add(grdOrders);
            Controls.Add(pnlButtons);
        }

        /// <summary>
        /// Takes the current row, if any, and closes with OK; without one the dialog stays open.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            DataRowView oRow = grdOrders.CurrentRow == null ? null : grdOrders.CurrentRow.DataBoundItem as DataRowView;
            if (oRow == null) return;
            oDrSelected = oRow.Row;
            DialogResult = DialogResult.OK;
        }

        private void grdOrders_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0) btnOk_Click(sender, e);
        }
    }
}
