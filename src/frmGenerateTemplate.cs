/*
 * A modal dialog that lets the user choose a basic layout, an advanced layout or a saved template,
 * then leaves that choice in public fields for the caller to read after it closes. On load it
 * localises the form, fills the template combo with the templates linked to iWbsId, and registers
 * the form with the shared manager. OK turns the checked radio button into bBasic or bChooseCols.
 * For a selected template, OK also loads that template's mapping rows into oDsTemplateFiels. Every
 * database call and error log goes through oTools.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace ImportWizard
{
    public class frmGenerateTemplate : System.Windows.Forms.Form
    {

        /// <summary>
        /// Set only by the ref constructor, and used for queries, error logging and the caption of
        /// every message box.
        /// </summary>
        Shared.Tools oTools;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.RadioButton rdbBasic;
        private System.Windows.Forms.RadioButton rdbAdvanced;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RadioButton rdbSelectTemp;
        private System.Windows.Forms.ComboBox cbTemplate;
        /// <summary>
        /// Set to true only when an OK click closes the dialog and to false by Cancel; the caller
        /// reads it once the dialog has closed.
        /// </summary>
        public bool bOk = false;
        /// <summary>
        /// Left unchanged when the template option is chosen, so it then keeps its earlier value,
        /// true by default.
        /// </summary>
        public bool bBasic = true;  // Advanced - false
        /// <summary>
        /// Set to true only by the template branch of the OK click; cleared at the start of every
        /// OK click.
        /// </summary>
        public bool bChooseCols = false;
        /// <summary>
        /// Filters the template list, so it must be set before the form loads, because
        /// FillImportTemplate runs during Load.
        /// </summary>
        public int iWbsId = 0;
        /// <summary>
        /// Replaced with an empty DataSet on every OK click and filled only when a template is
        /// selected.
        /// </summary>
        public DataSet oDsTemplateFiels = new DataSet();
        private System.ComponentModel.IContainer components = null;

        public frmGenerateTemplate()
        {
            InitializeComponent();
        }

        public frmGenerateTemplate(ref Shared.Tools voTools)
        {
            oTools = voTools;
            InitializeComponent();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                int iReturn = -1;
                string[] sSql = new string[1];
                string sMessage = string.Empty;
                oDsTemplateFiels = new DataSet();
                bOk = false;
                bChooseCols = false;
                // Basic and advanced are tested first, so the else branch means the third radio
                // button, rdbSelectTemp, is checked.
                if (rdbBasic.Checked)
                    bBasic = true;
                else if (rdbAdvanced.Checked)
                    bBasic = false;
                else
                {
                    bChooseCols = true;
                    // Returning without Close keeps the dialog open so the user can pick a
                    // template.
                    if (rdbSelectTemp.Checked && cbTemplate.SelectedIndex < 0)
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_5088"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    // SelectedValue holds the TEMPLATE_ID column because FillImportTemplate set
                    // ValueMember.
                    if (cbTemplate.SelectedIndex != -1)
                    {
                        sSql[0] = "*, SELECT TEMPLATE_ID,FIELD_NAME,FIELD_DESC,SL_NO,IS_RULE_CUSTOM,IS_HIDDEN FROM EXPORT_TEMPLATE_MAPPING_FIELDS WHERE TEMPLATE_ID=" + cbTemplate.SelectedValue.ToString();
                        iReturn = oTools.GetData(oTools.Native, sSql, ref oDsTemplateFiels, ref sMessage);
                        // A return of -1 is turned into an exception, which skips Close, so the
                        // dialog stays open and shows the message.
                        if (iReturn == -1) throw (new Exception(sMessage));
                    }
                }
                bOk = true;
                Close();
            }
            catch (System.Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // Logging is wrapped in its own try so that a failure while logging does not
                // replace the error already shown.
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, " ", this.Name, " WorkBreakdown");
                }
                catch
                {
                }
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                bOk = false;
                Close();
            }
            catch (System.Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, " ", this.Name, " WorkBreakdown");
                }
                catch
                {
                }
            }
        }

        private void label2_Click(object sender, EventArgs e)
        {

        }

        private void frmGenerateTemplate_Load(object sender, EventArgs e)
        {
            try
            {
                // Covertion of Form to Local language
                Localise();
                // The combo stays disabled until rdbSelectTemp is checked; its handler only ever
                // enables it.
                cbTemplate.Enabled = false;
                FillImportTemplate();

                Shared.CWEIManager oCWEIManager = null;
                object oMe = null;

                oCWEIManager = new Shared.CWEIManager(ref oTools);
                oMe = this;
                string ErrorMessage = string.Empty;
                // A result other than 1 is ignored, and any exception thrown during load is
                // swallowed by the empty catch.
                if (oCWEIManager.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref oMe, ref ErrorMessage) != 1)
                {
                }
            }
            catch
            {
            }
        }

        private void Localise()
        {
            Shared.CGuiApi oGui = new Shared.CGuiApi();
            Form oTempForm = null;
            string sErrorMessage = string.Empty;
            try
            {
                oTempForm = this;
                if (oGui.CustomiseUI(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, ref oTempForm, ref sErrorMessage) != 1)
                {
                    return;
                }
            }
            catch
            {

            }
        }

        private void FillImportTemplate()
        {
            int iReturn = 0;
            string[] sSql = new string[1];
            string sMessage = string.Empty;
            try
            {

                DataSet dsImportTemplate = new DataSet();
                // Returns only templates with TEMP_TYPE=1 that are linked to this work breakdown;
                // with the default iWbsId of 0, the query asks for wbs_id =0.
                sSql[0] = "*,SELECT ETM.TEMPLATE_NAME,ETM.TEMPLATE_ID from " + "EXPORT_TEMPLATE_MST ETM inner join EXPORT_TEMPLATE_WBS_LINK ETW  " +
                       " ON ETM.TEMPLATE_ID=ETW.TEMPLATE_ID where TEMP_TYPE=1 and wbs_id =" + iWbsId;
                iReturn = oTools.GetData(oTools.Native, sSql, ref dsImportTemplate, ref sMessage);
                // A failed query shows its message, but execution still goes on to bind any table
                // that came back.
                if (iReturn < 0)
                {
                    MessageBox.Show(sMessage, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                if (dsImportTemplate != null && dsImportTemplate.Tables.Count > 0)
                {
                    cbTemplate.DataSource = dsImportTemplate.Tables[0];
                    cbTemplate.DisplayMember = "TEMPLATE_NAME";
                    cbTemplate.ValueMember = "TEMPLATE_ID";
                    // Clearing the selection after binding means no template starts out selected,
                    // which the OK check relies on.
                    cbTemplate.SelectedIndex = -1;
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "FillImportTemplate", this.Name, "WorkBreakdown");
                }
                catch
                {
                }
            }
            finally
            {
            }
        }

        private void rdbSelectTemp_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbSelectTemp.Checked)
            {
                cbTemplate.Enabled = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmGenerateTemplate));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.rdbBasic = new System.Windows.Forms.RadioButton();
            this.rdbAdvanced = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.rdbSelectTemp = new System.Windows.Forms.RadioButton();
            this.cbTemplate = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // rdbBasic
            // 
            resources.ApplyResources(this.rdbBasic, "rdbBasic");
            this.rdbBasic.Checked = true;
            this.rdbBasic.Name = "rdbBasic";
            this.rdbBasic.TabStop = true;
            this.rdbBasic.UseVisualStyleBackColor = true;
            // 
            // rdbAdvanced
            // 
            resources.ApplyResources(this.rdbAdvanced, "rdbAdvanced");
            this.rdbAdvanced.Name = "rdbAdvanced";
            this.rdbAdvanced.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.label2.Click += new System.EventHandler(this.label2_Click);
            // 
            // rdbSelectTemp
            // 
            resources.ApplyResources(this.rdbSelectTemp, "rdbSelectTemp");
            this.rdbSelectTemp.Name = "rdbSelectTemp";
            this.rdbSelectTemp.UseVisualStyleBackColor = true;
            this.rdbSelectTemp.CheckedChanged += new System.EventHandler(this.rdbSelectTemp_CheckedChanged);
            // 
            // cbTemplate
            // 
            this.cbTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTemplate.FormattingEnabled = true;
            resources.ApplyResources(this.cbTemplate, "cbTemplate");
            this.cbTemplate.Name = "cbTemplate";
            // 
            // frmGenerateTemplate
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rdbSelectTemp);
            this.Controls.Add(this.cbTemplate);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.rdbAdvanced);
            this.Controls.Add(this.rdbBasic);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmGenerateTemplate";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmGenerateTemplate_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
