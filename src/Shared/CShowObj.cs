using System;
using System.Data;
using System.Windows.Forms;

namespace Shared
{
    /// <summary>
    /// Opens the program's dialogs for the module and hands the user's choice back through ref
    /// arguments.
    /// </summary>
    public class CShowObj
    {
        /// <summary>
        /// Lets the user choose the layout of a task template for the work breakdown viWbsId.
        /// rbFail comes back true when the user confirmed, so that the caller goes on to generate
        /// the template; rbCancel carries the basic (true) or advanced (false) layout,
        /// rbSpreadSheetGear true when a saved template was chosen, and roDsTemplateInfo that
        /// template's mapping fields.
        /// </summary>
        public int WBSGenerateTemplate(ref Tools roTools, int viWbsId, ref bool rbSpreadSheetGear, ref bool rbFail, ref bool rbCancel, ref DataSet roDsTemplateInfo)
        {
            try
            {
                using (ImportWizard.frmGenerateTemplate oForm = new ImportWizard.frmGenerateTemplate(ref roTools))
                {
                    oForm.iWbsId = viWbsId;
                    oForm.ShowDialog();
                    rbFail = oForm.bOk;
                    rbCancel = oForm.bBasic;
                    rbSpreadSheetGear = oForm.bChooseCols;
                    roDsTemplateInfo = oForm.oDsTemplateFiels;
                }
                return 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, roTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                try
                {
                    roTools.ErrorLog(ex.ToString(), ex.Message, "WBSGenerateTemplate", "CShowObj", "Shared");
                }
                catch
                {
                }
                return -1;
            }
        }
    }
}
