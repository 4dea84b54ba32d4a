using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace CustomProperties
{
    /// <summary>
    /// Shows the custom characteristics of an object with their values (a table of
    /// Custom.ShowCustomCharValues) and, when editing is allowed, lets the user change the
    /// values in the grid. OK keeps the values typed, Cancel closes the dialog without a choice.
    /// </summary>
    public class frmCustomCharValues : Form
    {
        private DataGridView grdValues;
        private Button btnOk;
        private Button btnCancel;

        /// <summary>
        /// Shows the rows of voValues (CHAR_NAME, IS_MANDATORY, CHAR_VALUE); the values can be
        /// changed when vbEditable is true.
        /// </summary>
        public frmCustomCharValues(DataTable voValues, bool vbEditable)
        {
            Text = "Custom Characteristics";
            ClientSize = new Size(480, 320);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            grdValues = new DataGridView
            {
                Name = "grdValues",
                Dock = DockStyle.Fill,
                AutoGenerateColumns = false,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                ReadOnly = !vbEditable,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            grdValues.Columns.Add(new DataGridViewTextBoxColumn { Name = "CHAR_NAME", DataPropertyName = "CHAR_NAME", HeaderText = "Characteristic", ReadOnly = true });
            grdValues.Columns.Add(new DataGridViewCheckBoxColumn { Name = "IS_MANDATORY", DataPropertyName = "IS_MANDATORY", HeaderText = "Mandatory", ReadOnly = true, TrueValue = 1, FalseValue = 0, FillWeight = 40 });
            grdValues.Columns.Add(new DataGridViewTextBoxColumn { Name = "CHAR_VALUE", DataPropertyName = "CHAR_VALUE", HeaderText = "Value" });
            grdValues.DataSource = voValues;

            btnOk = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Top | AnchorStyles.Right, Location = new Point(304, 8), Size = new Size(80, 26) };
            btnCancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Top | AnchorStyles.Right, Location = new Point(392, 8), Size = new Size(80, 26) };
            btnOk.Click += (sender, e) =>
            {
                grdValues.EndEdit();
                grdValues.BindingContext[voValues].EndCurrentEdit();
            };
            Panel pnlButtons = new Panel { Name = "pnlButtons", Dock = DockStyle.Bottom, Height = 42 };
            pnlButtons.Controls.Add(btnOk);
            pnlButtons.Controls.Add(btnCancel);

            Controls.Add(grdValues);
            Controls.Add(pnlButtons);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }
    }
}
