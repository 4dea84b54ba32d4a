using System;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace Utilities
{
    /// <summary>
    /// Shown once a file has been written (an export or a template, frmImportWizard.ExportPageEvents.cs:267-323,
    /// WBSTools.ExportAndTemplate.cs:586-650): names the file and offers to open it, to open its folder or just to
    /// close; with IsExportCopyOpt, the mode of the setting "copy to clipboard", it also offers to
    /// put the file on the clipboard (WBSTools.ExportAndTemplate.cs:586-591).
    /// </summary>
    public class frmCopyComplete : Form
    {
        private Shared.Tools oTools;
        private string sFilePath;
        private bool bIsExportCopyOpt = false;
        private Label lblMessage;
        private TextBox txtFilePath;
        private Button btnOpenFile;
        private Button btnOpenFolder;
        private Button btnCopy;
        private Button btnClose;
        private FlowLayoutPanel pnlButtons;

        /// <summary>
        /// The dialog for the file vsFilePath. viUserResponse is the user's usual choice, as the
        /// setting WBS_ExportCopyOption numbers it, made the default button: 1 open the file, 2
        /// open its folder, anything else close.
        /// </summary>
        public frmCopyComplete(ref Shared.Tools roTools, int viUserResponse, string vsFilePath)
        {
            oTools = roTools;
            sFilePath = vsFilePath;
            InitializeComponent();
            txtFilePath.Text = vsFilePath;
            AcceptButton = viUserResponse == 1 ? btnOpenFile : viUserResponse == 2 ? btnOpenFolder : btnClose;
        }

        /// <summary>
        /// True when the dialog also offers to copy the file to the clipboard.
        /// </summary>
        public bool IsExportCopyOpt
        {
            get { return bIsExportCopyOpt; }
            set
            {
                bIsExportCopyOpt = value;
                btnCopy.Visible = value;
            }
        }

        private void InitializeComponent()
        {
            lblMessage = new Label();
            txtFilePath = new TextBox();
            btnOpenFile = new Button();
            btnOpenFolder = new Button();
            btnCopy = new Button();
            btnClose = new Button();
            pnlButtons = new FlowLayoutPanel();

            lblMessage.Name = "lblMessage";
            lblMessage.Text = "The file has been written to:";
            lblMessage.SetBounds(12, 12, 456, 20);
            txtFilePath.Name = "txtFilePath";
            txtFilePath.ReadOnly = true;
            txtFilePath.SetBounds(12, 36, 456, 22);

            btnOpenFile.Name = "btnOpenFile";
            btnOpenFile.Text = "Open file";
            btnOpenFile.AutoSize = true;
            btnOpenFile.Click += btnOpenFile_Click;
            btnOpenFolder.Name = "btnOpenFolder";
            btnOpenFolder.Text = "Open folder";
            btnOpenFolder.AutoSize = true;
            btnOpenFolder.Click += btnOpenFolder_Click;
            btnCopy.Name = "btnCopy";
            btnCopy.Text = "Copy to clipboard";
            btnCopy.AutoSize = true;
            btnCopy.Visible = false;
            btnCopy.Click += btnCopy_Click;
            btnClose.Name = "btnClose";
            btnClose.Text = "Close";
            btnClose.DialogResult = DialogResult.Cancel;

            pnlButtons.Name = "pnlButtons";
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.FlowDirection = FlowDirection.RightToLeft;
            pnlButtons.Height = 36;
            pnlButtons.Controls.AddRange(new Control[] { btnClose, btnCopy, btnOpenFolder, btnOpenFile });

            Name = "frmCopyComplete";
            Text = "File written";
            ClientSize = new System.Drawing.Size(480, 108);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            CancelButton = btnClose;
            Controls.AddRange(new Control[] { lblMessage, txtFilePath, pnlButtons });
        }

        /// <summary>
        /// Opens the file and closes; when it cannot be opened the user is told why and the
        /// dialog stays.
        /// </summary>
        private void btnOpenFile_Click(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            if (new DocumentTools(ref oTools).OpenFile(sFilePath, ref sErr) == 1)
                Close();
            else
                MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        private void btnOpenFolder_Click(object sender, EventArgs e)
        {
            new DocumentTools(ref oTools).OpenFolder(sFilePath);
            Close();
        }

        /// <summary>
        /// Puts the file on the clipboard, to be pasted as a file elsewhere, and closes.
        /// </summary>
        private void btnCopy_Click(object sender, EventArgs e)
        {
            try
            {
                Clipboard.SetFileDropList(new StringCollection { sFilePath });
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "btnCopy_Click", Name, "Utilities");
                }
                catch
                {
                }
            }
        }
    }
}
