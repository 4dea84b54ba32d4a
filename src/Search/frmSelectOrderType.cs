using System;
using System.Windows.Forms;

namespace Search
{
    /// <summary>
    /// Asks in which order a search lists its results: ascending or descending. It needs no
    /// data: its one caller (frmBulkImport.cs:557-561) creates it without the program's Tools and
    /// reads nothing back, so the answer stays in bOk and bAscending for whoever opens it.
    /// </summary>
    public class frmSelectOrderType : Form
    {
        private RadioButton rdbAscending;
        private RadioButton rdbDescending;
        private Button btnOk;
        private Button btnCancel;

        /// <summary>
        /// True once the user confirmed with OK; false after Cancel or closing the dialog.
        /// </summary>
        public bool bOk = false;

        /// <summary>
        /// The order confirmed with OK: true ascending (the default), false descending.
        /// </summary>
        public bool bAscending = true;

        /// <summary>
        /// The dialog, ascending order preselected.
        /// </summary>
        public frmSelectOrderType()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            rdbAscending = new RadioButton();
            rdbDescending = new RadioButton();
            btnOk = new Button();
            btnCancel = new Button();

            rdbAscending.Name = "rdbAscending";
            rdbAscending.Text = "Ascending";
            rdbAscending.Checked = true;
            rdbAscending.SetBounds(16, 16, 200, 24);
            rdbDescending.Name = "rdbDescending";
            rdbDescending.Text = "Descending";
            rdbDescending.SetBounds(16, 44, 200, 24);

            btnOk.Name = "btnOk";
            btnOk.Text = "OK";
            btnOk.SetBounds(56, 84, 75, 26);
            btnOk.Click += btnOk_Click;
            btnCancel.Name = "btnCancel";
            btnCancel.Text = "Cancel";
            btnCancel.SetBounds(140, 84, 75, 26);
            btnCancel.DialogResult = DialogResult.Cancel;

            Name = "frmSelectOrderType";
            Text = "Select order type";
            ClientSize = new System.Drawing.Size(232, 124);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { rdbAscending, rdbDescending, btnOk, btnCancel });
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            bOk = true;
            bAscending = rdbAscending.Checked;
            DialogResult = DialogResult.OK;
        }
    }
}
