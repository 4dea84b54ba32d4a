using System;
using System.Data;
using System.Windows.Forms;

namespace Search
{
    /// <summary>
    /// The program's searches that the module opens: the project picker and the list of the
    /// stored import templates without a field mapping.
    /// </summary>
    public class CommomSearch
    {
        private Shared.Tools oTools;

        /// <summary>
        /// Searches run through the program's Tools.
        /// </summary>
        public CommomSearch(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Lets the user pick a project (ORDER_MASTER) in a dialog. With vbShowSubProjects the
        /// list holds one row per work breakdown (WBS_HEADER, the project's sub-project) and only
        /// projects that have one; without it one row per project. On a pick roDs gets one table
        /// with one row: ORDER_ID, ORDER_NO and, with sub-projects, WBS_ID and WBS_NAME
        /// (frmImportWizard.Navigation.cs:503-509); rsSubProjName the picked work breakdown's name,
        /// rbSubVisible whether sub-projects were listed, riEventId 1. On cancel roDs is an empty
        /// DataSet, rsSubProjName empty, rbSubVisible false and riEventId 0. Returns 1, or -1 with
        /// the error in rsErr.
        /// </summary>
        public int Get_Order(ref DataSet roDs, ref string rsSubProjName, ref bool rbSubVisible, ref string rsErr, bool vbShowSubProjects, ref int riEventId)
        {
            DataSet oDsOrders = null;
            string[] sSql = new string[1];
            try
            {
                if (vbShowSubProjects)
                    sSql[0] = "*,SELECT OM.ORDER_ID, OM.ORDER_NO, WH.WBS_ID, WH.WBS_NAME, OM.CUSTOMER FROM ORDER_MASTER OM " +
                              "INNER JOIN WBS_HEADER WH ON WH.ORDER_ID = OM.ORDER_ID ORDER BY OM.ORDER_NO, WH.WBS_NAME";
                else
                    sSql[0] = "*,SELECT ORDER_ID, ORDER_NO, CUSTOMER FROM ORDER_MASTER ORDER BY ORDER_NO";
                if (oTools.GetData(oTools.Native, sSql, ref oDsOrders, ref rsErr) != 1)
                    throw new Exception(rsErr);

                DataRow oDrChosen = null;
                using (frmOrderSearch oForm = new frmOrderSearch(oDsOrders.Tables[0]))
                {
                    if (oForm.ShowDialog() == DialogResult.OK)
                        oDrChosen = oForm.oDrSelected;
                }

                roDs = new DataSet();
                rsSubProjName = string.Empty;
                rbSubVisible = false;
                riEventId = 0;
                if (oDrChosen != null)
                {
                    DataTable oDtChosen = oDsOrders.Tables[0].Clone();
                    oDtChosen.ImportRow(oDrChosen);
                    roDs.Tables.Add(oDtChosen);
                    if (vbShowSubProjects)
                    {
                        rsSubProjName = oDrChosen["WBS_NAME"].ToString();
                        rbSubVisible = true;
                    }
                    riEventId = 1;
                }
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "Get_Order", "CommomSearch", "Search");
                }
                catch
                {
                }
                return -1;
            }
        }

        /// <summary>
        /// The stored import templates (EXPORT_TEMPLATE_MST, TEMP_TYPE 1) that have no field
        /// mapping (no EXPORT_TEMPLATE_MAPPING_FIELDS rows), i.e. those that import every property
        /// (frmBulkImport.cs:966-982): FILE_ID, the template's file in the file store, and
        /// ORIGINAL_F_NAME, its file name, the first template first. Returns 1 with at least one
        /// row, as the callers read row 0 (WBSTools.cs:585, frmBulkImport.cs:986); -1 with rsErr
        /// when there is none or the query fails.
        /// </summary>
        public int Get_NonMappedTemplates(ref DataSet roDs, ref string rsErr)
        {
            string[] sSql = new string[1];
            try
            {
                sSql[0] = "*,SELECT T.TEMPLATE_ID, T.TEMPLATE_NAME, T.FILE_ID, T.ORIGINAL_F_NAME FROM EXPORT_TEMPLATE_MST T " +
                          "WHERE T.TEMP_TYPE = 1 AND T.FILE_ID IS NOT NULL " +
                          "AND NOT EXISTS (SELECT 1 FROM EXPORT_TEMPLATE_MAPPING_FIELDS F WHERE F.TEMPLATE_ID = T.TEMPLATE_ID) " +
                          "ORDER BY T.TEMPLATE_ID";
                if (oTools.GetData(oTools.Native, sSql, ref roDs, ref rsErr) != 1)
                    throw new Exception(rsErr);
                if (roDs.Tables[0].Rows.Count == 0)
                    throw new Exception("No import template without a field mapping is stored.");
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "Get_NonMappedTemplates", "CommomSearch", "Search");
                }
                catch
                {
                }
                return -1;
            }
        }
    }
}
