using System;
using System.Drawing;
using System.Windows.Forms;

namespace Shared
{
    /// <summary>
    /// A message box with OK and Cancel that closes itself after a given time, so that a long
    /// job goes on unless the user stops it (frmImportWizard.ProcessImportResult.cs:756-767). Creating it shows it
    /// and waits until it closes; iBatchstatus then tells how it closed.
    /// </summary>
    public class AutoClosingMessageBox : Form
    {
        /// <summary>
        /// -1 when the user cancelled (Cancel, Esc or the close box), 1 when the user chose OK
        /// or the time ran out.
        /// </summary>
        public int iBatchstatus;

        private readonly Timer tmrClose;

        /// <summary>
        /// Shows vsText under the caption vsCaption and waits until the user answers or
        /// viTimeoutMs milliseconds have passed.
        /// </summary>
        public AutoClosingMessageBox(string vsText, string vsCaption, int viTimeoutMs)
        {
            Label lblMessage = new Label { Name = "lblMessage", Text = vsText, AutoSize = true, MaximumSize = new Size(360, 0), Location = new Point(12, 12) };
            Button btnOk = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Size = new Size(80, 26) };
            Button btnCancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Size = new Size(80, 26) };
            Controls.Add(lblMessage);
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            Text = vsCaption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            TopMost = true;
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            int iTop = Math.Max(lblMessage.PreferredSize.Height, 20) + 28;
            ClientSize = new Size(Math.Max(lblMessage.PreferredSize.Width + 24, 200), iTop + 38);
            btnCancel.Location = new Point(ClientSize.Width - 92, iTop);
            btnOk.Location = new Point(ClientSize.Width - 180, iTop);

            tmrClose = new Timer { Interval = viTimeoutMs };
            tmrClose.Tick += (sender, e) =>
            {
                tmrClose.Stop();
                DialogResult = DialogResult.OK;
            };
            Shown += (sender, e) => tmrClose.Start();

            iBatchstatus = ShowDialog() == DialogResult.Cancel ? -1 : 1;
            tmrClose.Dispose();
            Dispose();
        }
    }
}
