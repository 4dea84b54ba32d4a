/*
 * Code for an import wizard form that loads lookup data for Excel templates, caches master tables
 * for bulk update, and handles the links that show validation errors or write them to Excel.
 * `eOperation` chooses the path in both link handlers: update, Excel import, or MS Project
 * subtask/checklist import. Each path hands a copy of the shared data set to an editing form. If
 * that form asks for it, the path takes the edited data back and reruns validation, import, or the
 * earlier wizard page. The shared fields involved are `oDsUpdateErrors`, `oDsWrenchVsExcel`,
 * `oDsExcel` and `dsIMPORT`. Writing errors to Excel rebuilds the sheet layout from `oDsExcel`,
 * fills it from `oDsWrenchVsExcel`, reloads masters into `oDsMasters`, and generates and opens a
 * template.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using WMsg;
using DevExpress.Utils;
using DevExpress.XtraWizard;
using SpreadsheetGear;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Data;
using DevExpress.XtraEditors;
using AppLink;

namespace ImportWizard
{
    public partial class frmImportWizard : System.Windows.Forms.Form
    {
        #region Get Task and Dependency Master    

        /// <summary>
        /// Runs one query when `bBasic` is true, otherwise sixteen, through a single
        /// `oTools.GetData` call that fills a new `oDsMasters`. It then renames the resulting
        /// tables by position. Returns 1 on success; on any failure it returns -1 with the message
        /// in `rsErr`. `oDsMasters` is always replaced with a fresh DataSet, so anything the caller
        /// held in it before is dropped.
        /// </summary>
        private int GetMasterDetails(int iOrderId, ref DataSet oDsMasters, bool bBasic, ref string rsErr)
        {
            int iReturn = -1;
            string sTxt = string.Empty;
            // The array must be sized to exactly the number of queries filled in below. Adding a
            // query means enlarging the 16, filling the new slot, and naming the new table at the
            // same index further down.
            string[] sqls = new string[1];
            if (!bBasic)
            {
                sqls = new string[16];
            }
            try
            {
                oDsMasters = new DataSet();

                // Lists only leaf task genealogy strings. A `GENO_KEY` is kept when no `OBJECT=1`
                // row names it as its parent, and the list is sorted in descending order.
                sqls[0] = "*,SELECT GENEALOGY_STRING  AS TASK_GENEALOGY FROM GENEALOGY WHERE GENO_KEY " +
                    "NOT IN (SELECT PARENT_GENO_KEY FROM GENEALOGY WHERE OBJECT=1) AND OBJECT=1 ORDER BY GENEALOGY_STRING DESC";

                if (!bBasic)
                {
                    sqls[1] = "*, SELECT TASK_CHAR_GROUP FROM WBS_TASK_CHAR_GROUP";
                    sqls[2] = "*, SELECT LOGIN_NAME FROM USER_MSTR WHERE USERDISABLED<>1 ORDER BY LOGIN_NAME ASC";
                    // `iOrderId` is an int, so the text appended here is a plain number. The same
                    // order filter is used by several later queries.
                    sqls[3] = "*, SELECT SYSTEM_CODE FROM ORDER_SYSTEM WHERE ORDER_ID=" + iOrderId;
                    sqls[4] = "*, SELECT PART_ID FROM ORDER_SYSTEM WHERE ORDER_ID=" + iOrderId;
                    // Same leaf test as the first query, applied to `OBJECT=0` rows and aliased
                    // `DOCUMENT_GENEALOGY`.
                    sqls[5] = "*,SELECT GENEALOGY_STRING AS DOCUMENT_GENEALOGY FROM GENEALOGY WHERE GENO_KEY " +
                        "NOT IN (SELECT PARENT_GENO_KEY FROM GENEALOGY WHERE OBJECT=0) AND OBJECT=0" +
                        "  ORDER BY GENEALOGY_STRING DESC";
                    sqls[6] = "*, SELECT DESCR FROM DOC_ORG_MSTR ORDER BY DESCR DESC";
                    // Merges customer, vendor, other-unit and discipline codes into one `CODE`
                    // column. `UNION` drops a code that appears in more than one source, so each
                    // value is listed once.
                    sqls[7] = "*, SELECT CUSTOMER_CODE AS CODE " +
                        "FROM CUSTOMER_MSTR UNION SELECT VENDOR_CODE AS CODE FROM VENDOR_HDR_MST " +
                        "UNION SELECT OTHER_UNIT_CODE AS CODE FROM OTHUNIT_HDR_MSTR UNION " +
                        " SELECT DISPLN_CODE AS CODE FROM DISCIPLINE_MSTR ORDER BY CUSTOMER_CODE DESC ";
                    sqls[8] = "*, SELECT APR_REQ_CODE FROM DOC_APR_REQ_CODES_MSTR ORDER BY APR_REQ_CODE DESC";
                    // Lists the approval status codes mapped to the customer of this order, joined
                    // through `ORDER_MASTER.CUSTOMER`.
                    sqls[9] = "*, SELECT CUSTOMER_APPR_MAP.APP_STAT_CODE FROM ORDER_MASTER INNER JOIN CUSTOMER_APPR_MAP " +
                        " ON ORDER_MASTER.CUSTOMER = " +
                        "CUSTOMER_APPR_MAP.CUSTOMER_CODE WHERE  ORDER_MASTER.ORDER_ID=" + iOrderId + " ORDER BY CUSTOMER_APPR_MAP.APP_STAT_CODE DESC";
                    // Chooses between two lists on the server. If any team is registered for
                    // module 1, only active teams linked to module 1 are returned, in descending
                    // order. Otherwise all active teams are returned in ascending order. Both
                    // lists exclude `WF_ID` 1.
                    sqls[10] = "*, IF EXISTS (SELECT WF_TEAM_ID FROM WF_MODULE_MANGER WHERE MODULE_ID=1) SELECT WF_TEAM_NAME " +
                        "FROM WF_TEAM_MST WTM " +
                        "INNER JOIN WF_MODULE_MANGER WM " +
                        "ON  WTM.WF_TEAM_ID=WM.WF_TEAM_ID" +
                        " WHERE  STATUS=1 AND WF_ID <>1 AND WM.MODULE_ID =1 ORDER BY WF_TEAM_NAME DESC " + 
                        " ELSE SELECT WF_TEAM_NAME FROM WF_TEAM_MST " +
                        " WHERE  STATUS=1 AND WF_ID <>1 ORDER BY WF_TEAM_NAME ASC";
                    sqls[11] = "*, SELECT SHT_DESC FROM DOC_SIZE_MSTR ORDER BY SHT_DESC DESC";
                    // Builds each area as description followed by code in brackets. For example,
                    // description Pump House with code PH gives "Pump House(PH)". This is the same
                    // text later copied between the task and Excel area columns.
                    sqls[12] = "*,SELECT AREA_DESCRIPTION +'('+ AREA_CODE +')' AS 'AREA DESCRIPTION(AREA CODE)' from ORDER_AREA WHERE ORDER_ID=" + iOrderId + " ORDER BY AREA_CODE DESC";
                    // Returns the external revision numbers of the revision series assigned to
                    // this order's documents.
                    sqls[13] = "*, SELECT REV_SERIES_DTL_MSTR.EXTERNAL_REV_NO FROM ORDER_MASTER INNER JOIN " +
                        "REV_SERIES_DTL_MSTR ON ORDER_MASTER.DOC_REV_SERIES_ID = REV_SERIES_DTL_MSTR.REV_SERIES_ID " +
                        "INNER JOIN REV_SERIES_HDR_MST ON REV_SERIES_DTL_MSTR.REV_SERIES_ID = REV_SERIES_HDR_MST.REV_SERIES_ID" +
                        " WHERE ORDER_MASTER.ORDER_ID =" + iOrderId;
                    // Each row's `DESCRIPTION` is the rule set name, a hyphen, then the rule
                    // description. Rows are ordered by rule set and then by serial number, keeping
                    // the rules of one set together.
                    sqls[14] = @"*,SELECT DISTINCT ORS.RULE_SET_NAME+'-'+ OWT.RULE_DESCRIPTION AS DESCRIPTION,
                        SL_NO,OWT.RULE_SET_ID, ORS.RULE_SET_NAME,OWT.RULE_ID,OWT.RULE_DESCRIPTION AS RULE_NAME,ORS.PROGRESS_VALUE_TYPE 
                        FROM ORDER_RULE OWT 
                        INNER JOIN ORDER_RULE_SET_MSTR ORS  ON OWT.RULE_SET_ID = ORS.RULE_SET_ID
                        WHERE ORS.ORDER_ID= " + iOrderId + " ORDER BY " +
                        "OWT.RULE_SET_ID,SL_NO";
                    sqls[15] = "*,SELECT DISTINCT RULE_SET_NAME AS RULE_SET_NAME FROM ORDER_RULE_SET_MSTR " +
                     "WHERE ORDER_ID=" + iOrderId;
                }
                // `GetData` signals success with 1. Any other value is turned into an exception so
                // the catch block sets `rsErr` and returns -1.
                iReturn = oTools.GetData(oTools.Native, sqls, ref oDsMasters, ref rsErr);
                if (iReturn != 1)
                    throw new Exception(rsErr);

                // The renaming relies on `GetData` returning tables in the same order as the
                // `sqls` array. Query 0 becomes `IP`, query 15 becomes `HZ`, and so on.
                oDsMasters.Tables[0].TableName = "IP";
                if (!bBasic)
                {
                    oDsMasters.Tables[1].TableName = "IO";
                    oDsMasters.Tables[2].TableName = "IN";
                    oDsMasters.Tables[3].TableName = "IM";
                    oDsMasters.Tables[4].TableName = "IL";
                    oDsMasters.Tables[5].TableName = "IK";
                    oDsMasters.Tables[6].TableName = "IJ";
                    oDsMasters.Tables[7].TableName = "II";
                    oDsMasters.Tables[8].TableName = "IH";
                    oDsMasters.Tables[9].TableName = "IG";
                    oDsMasters.Tables[10].TableName = "IF";
                    oDsMasters.Tables[11].TableName = "IE";
                    oDsMasters.Tables[12].TableName = "ID";
                    oDsMasters.Tables[13].TableName = "IC";
                    oDsMasters.Tables[14].TableName = "IA";
                    oDsMasters.Tables[15].TableName = "HZ";
                }
                return 1;
            }
            catch (Exception ex)
            {
                // Every failure, including one raised from the `GetData` result, ends here. The
                // message is copied into `rsErr` and -1 is returned.
                rsErr = ex.Message;
                return -1;
            }
            finally
            {
                sTxt = null;
                sqls = null;
            }
        }

        #endregion

        #region  Fill Clones for Bulk Update
        /// <summary>
        /// Fills `oDsMastersClone` once and keeps it. Later calls return true at once without
        /// reloading, even if the data has since changed. `sFields[i]` and `sFrom[i]` are paired by
        /// index and passed together to `SelectGeneric`. On failure the cache is set back to null,
        /// so the next call tries again.
        /// </summary>
        private bool FillMasterClonesforUpdate()
        {
            bool bRet;
            int i;
            string sError = string.Empty;

            string[][] sFields = null;

            string[] sFrom = null;

            if (oDsMastersClone != null)
                return true;

            // Eight field lists, one per `FROM` clause below. The second list adds constant
            // columns: -1 for `PLAN_ID` and `TASK_ID`, and 'A' for `ROW_STATUS`. This gives each
            // workflow stage row the shape of a new plan row.
            sFields = new string[][]{ new string[] { "AREA_CODE,AREACODE_ID"},
            new string[] { "DISTINCT -1 PLAN_ID, -1 TASK_ID, SL_NO, WT.STAGE_NAME, DESCRIPTION, 'A' ROW_STATUS,WT.WF_TEAM_ID "},
 new string[] { "  TASK_ID,CLIENT_DOC_NO,VENDOR_DOC_NO "},
 new string[] { " GENEALOGY.GENO_KEY,DP_LEVEL_TASK.DOC_NO_REQ_SCHE,GENEALOGY.GENEALOGY_STRING "},
 new string[] { " OBJECT_ID,TASK_ID "},
new string[] { " ORDER_SYSTEM.ORD_SYS_ID,PART_GROUP_MSTR.GROUP_DESC,ORDER_SYSTEM.SYSTEM_CODE "},
new string[] { " WBS_TASK_USERS.TASK_ID,WBS_TASK_USERS.LOGIN_NAME "},
 new string[] { " DISTINCT LOGIN_NAME,WBS_PERMISSION "}};

            // Every clause except the `WBS_OBJECTS` one is filtered with `WbsId`. The
            // `WBS_OBJECTS` clause filters only on `LINK_TYPE` and `OBJECT_TYPE`. The access-user
            // clause matches users and tasks on both `TASK_ID` and `TASK_REVNO`.
            sFrom = new string[]{"ORDER_AREA WHERE ORDER_ID=" + WbsId,
                "ORDER_WFPLAN_TEMPLATE OT " +
                " INNER JOIN WBS_HEADER WH ON WH.ORDER_ID = OT.PROJECT_ID "+
                " INNER JOIN WF_TEAM_STAGE_DET WT ON WT.STAGE_NAME = OT.STAGE_NAME " +
                " WHERE WH.WBS_ID = "+WbsId+" ORDER BY SL_NO",
                " WBS_DETAILS WHERE WBS_ID = "+WbsId+" AND ((CLIENT_DOC_NO IS NOT NULL AND CLIENT_DOC_NO !='') OR( VENDOR_DOC_NO IS NOT NULL AND VENDOR_DOC_NO!='' )) ",
                 "GENEALOGY INNER JOIN DP_LEVEL_TASK ON GENEALOGY.GENO_KEY=DP_LEVEL_TASK.GENO_KEY ",
                 "WBS_OBJECTS WHERE LINK_TYPE=0 AND OBJECT_TYPE=0",
                 "ORDER_SYSTEM INNER JOIN PART_GROUP_MSTR ON ORDER_SYSTEM.SYSTEM_CODE=PART_GROUP_MSTR.GROUP_CODE WHERE ORDER_SYSTEM.ORDER_ID="+WbsId,
                "WBS_TASK_USERS INNER JOIN WBS_DETAILS ON WBS_TASK_USERS.TASK_ID=WBS_DETAILS.TASK_ID WHERE WBS_DETAILS.WBS_ID="+WbsId+ " and WBS_DETAILS.TASK_REVNO=WBS_TASK_USERS.TASK_REVNO",
                "ORDER_RESOURCES " +
                "WHERE ORDER_ID="+WbsId};      

            // On failure the cache is cleared and the user sees a localized message with the error
            // text appended. The method still returns false so the caller can stop.
            bRet = SelectGeneric(sFields, sFrom, null, ref oDsMastersClone, ref sError);
            if (bRet == false)
            {
                oDsMastersClone = null;
                MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_1946"), 2100052, true) + "\n\n" + sError, oTools.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // Gives each table a fixed name by index so later code can look tables up by name
                // rather than position. Index 2, for example, becomes `CLIENT_VENDOR_DOC_NOS`.
                for (i =0;i<sFrom.Length;i++ )
                {
                    switch (i)
                    {
                        case 0:
                            oDsMastersClone.Tables[i].TableName = "ORDER_AREA";
                            break;
                        case 1:
                            oDsMastersClone.Tables[i].TableName = "ORDER_WFPLAN_STAGES";
                            break;
                        case 2: //Client 
                            oDsMastersClone.Tables[i].TableName = "CLIENT_VENDOR_DOC_NOS";
                            break;
                        case 3: //Task-Geno
                            oDsMastersClone.Tables[i].TableName = "TaskGeno";
                            break;
                        case 4:  //Docs;
                            oDsMastersClone.Tables[i].TableName = "LinkedDocs";
                            break;
                        case 5: //OrderSystem
                            oDsMastersClone.Tables[i].TableName = "OrderSystem";
                            break;
                        case 6:  //Access Users
                            oDsMastersClone.Tables[i].TableName = "AccessUsers";
                            break;
                        case 7:  //Order Resources
                            oDsMastersClone.Tables[i].TableName = "OrderRes";
                            break;
                        default:
                            oDsMastersClone.Tables[i].TableName = sFrom[i];
                            break;
                    }
                }
            }
            sError = null;
            sFields = null;
            sFrom = null;
            return bRet;
        }
        #endregion

        #region  Validate Link

        /// <summary>
        /// Opens the error review for the current operation. Update errors go to the bulk-update
        /// error form. An Excel import goes to the MS Project subtask form or the Excel task
        /// editor. Subtask or MS Project checklist imports go to the subtask form. Each form works
        /// on a copy, and the wizard takes the edited data back only when the form reports a
        /// restart or import.
        /// </summary>
        private void lnlDisplayWreScr_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DataSet vDS = new DataSet();
            try
            {
                // The update path needs at least one error row. Otherwise an exception carries the
                // "no data" text to the message box in the outer catch.
                if (eOperation == (int)ImportTypes.UpdateExcel)
                {
                    DataRow viView;
                    string sSql = string.Empty;
                    if (oDsUpdateErrors == null || oDsUpdateErrors.Tables.Count == 0 || oDsUpdateErrors.Tables[0].Rows.Count == 0)
                        throw new Exception("There is no data available to display.");

                    // Moves the `EWI` and `WARNING` columns to the front, when present, before the
                    // copy is taken. The copy therefore starts with those columns.
                    if (oDsUpdateErrors.Tables[0].Columns.Contains("EWI"))
                        oDsUpdateErrors.Tables[0].Columns["EWI"].SetOrdinal(0);
                    if (oDsUpdateErrors.Tables[0].Columns.Contains("WARNING"))
                        oDsUpdateErrors.Tables[0].Columns["WARNING"].SetOrdinal(1);
                    // Renaming below works on this copy, so `oDsUpdateErrors` keeps its original
                    // column names for later validation runs.
                    vDS = oDsUpdateErrors.Copy();
                    // Change caption
                    if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0)
                    {
                        // Each row of the wrench field table maps an internal column name
                        // (`ORGINAL`) to a display name (`FIELD`). Both the caption and the
                        // `ColumnName` of the matching column are replaced. `PREDECESSORS` is
                        // skipped and keeps its internal name. An exception while mapping one row
                        // is caught, and the loop moves on to the next row.
                        for (int i = 0; i < oDsWrenchFields.Tables[0].Rows.Count; i++)
                        {
                            try
                            {
                                if (vDS != null && vDS.Tables.Count > 0 && vDS.Tables[0].Columns.Count > 0)
                                {
                                    if (oDsWrenchFields.Tables[0].Rows[i]["ORGINAL"].ToString() == "PREDECESSORS")
                                        continue;

                                    if (vDS.Tables[0].Columns.Contains(oDsWrenchFields.Tables[0].Rows[i]["ORGINAL"].ToString()))
                                    {
                                        vDS.Tables[0].Columns[oDsWrenchFields.Tables[0].Rows[i]["ORGINAL"].ToString()].Caption =
                                            oDsWrenchFields.Tables[0].Rows[i]["FIELD"].ToString();
                                        vDS.Tables[0].Columns[oDsWrenchFields.Tables[0].Rows[i]["ORGINAL"].ToString()].ColumnName =
                                            oDsWrenchFields.Tables[0].Rows[i]["FIELD"].ToString();
                                   }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    // If the user confirms, the edited rows become the new `oDsExcel`. The page is
                    // reset to a waiting state with its error links hidden, and `ValidateUpdate`
                    // reruns on the grid data because `bBulkUpdateonGrid` is now true.
                    frmBulkUpdateErrors vFrm = new frmBulkUpdateErrors(ref oTools);
                    vFrm.oDsDetails = vDS;
                    vFrm.ShowDialog();
                    if (vFrm.bImport)
                    {
                        oDsExcel = new DataSet();
                        oDsExcel = vFrm.oDsDetails.Copy();
                        vFrm.oDsDetails.Dispose();
                        bBulkUpdateonGrid = true;
                        wpPage6.Text = "";
                        wpPage6.DescriptionText = "Please wait while wrench completes the validations";
                        lblErrorMessage.Text = "";
                        lnlWriteExcel.Visible = false;
                        label14.Visible = false;
                        lnlDisplayWreScr.Visible = false;
                        label15.Visible = false;
                        chkDelTask.Checked = false;
                        lblValidation.Visible = false;
                        wpPage6.Refresh();
                        ValidateUpdate();
                    }
                }
                else if (eOperation == (int)ImportTypes.ImportExcel)
                {
                    // For MS Project files the form edits a copy of `oDsWrenchVsExcel`. Only when
                    // it reports `iRestartImport` 1 is the edited set kept and the wizard moved
                    // back to `wpPage5`.
                    if (oImportFileType == ImportFileTypes.MsProject)
                    {
                        FrmMSProjectImportSubtask oMS = new FrmMSProjectImportSubtask(ref oTools);
                        oMS.oDsDetails = oDsWrenchVsExcel.Copy();
                        oMS.ShowDialog();

                        if (oMS.iRestartImport == 1)
                        {
                            oDsWrenchVsExcel = oMS.oDsDetails;
                            wizardControl.SelectedPage = wpPage5;
                        }
                    }
                    else
                    {
                        // Before opening the task editor, area values in the task table are
                        // refreshed from the Excel sheet. The task's area column is first given
                        // the description-and-code name and caption used by the Excel sheet.
                        if (oDsExcel != null && oDsExcel.Tables.Count > 0 && oDsExcel.Tables["EXCEL_SHEET"].Rows.Count > 0)
                        {
                            if (oDsWrenchVsExcel != null && oDsWrenchVsExcel.Tables.Count > 0 && oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Rows.Count > 0)
                            {
                                //update the Area Description(Area) and Area in oDswrenchexcel aacoding to oDsExcel values
                                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("AREA_CODE\\W"))
                                    oDsWrenchVsExcel.Tables[0].Columns["AREA_CODE\\W"].ColumnName = "AREA_DESCRIPTION(AREA_CODE)\\W";
                                // The `\W` suffix stays on the column name while only the caption
                                // shown to the user is changed.
                                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("AREA_DESCRIPTION(AREA_CODE)\\W"))
                                    oDsWrenchVsExcel.Tables[0].Columns["AREA_DESCRIPTION(AREA_CODE)\\W"].Caption = "Area Description(Area Code)";
                                oDsWrenchVsExcel.Tables[0].AcceptChanges();
                                // The filter below refers to the serial column by the plain name
                                // `TASK_SL_NO`, so the column carries that name during the loop.
                                // It is renamed back to `TASK_SL_NO\W` after the loop.
                                foreach (DataRow vRow in oDsExcel.Tables["EXCEL_SHEET"].Rows)
                                {
                                    //update slno column
                                    if (oDsWrenchVsExcel.Tables[0].Columns.Contains("TASK_SL_NO\\W"))
                                        oDsWrenchVsExcel.Tables[0].Columns["TASK_SL_NO\\W"].ColumnName = "TASK_SL_NO";
                                    // Matches on serial number as text, and only the first
                                    // matching task row is updated. For example, Excel row "12"
                                    // with area "Pump House(PH)" sets that area on the task whose
                                    // `TASK_SL_NO` is '12'.
                                    DataRow[] oDr = oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Select("TASK_SL_NO='" + vRow["Sl. No:*"].ToString() + "'");
                                    if (oDr != null && oDr.Length != 0)
                                    {
                                        if (oDsWrenchVsExcel.Tables[0].Columns.Contains("AREA_DESCRIPTION(AREA_CODE)\\W") && oDsExcel.Tables["EXCEL_SHEET"].Columns.Contains("Area Description(Area Code)"))
                                            oDr[0]["AREA_DESCRIPTION(AREA_CODE)\\W"] = vRow["Area Description(Area Code)"].ToString();
                                        if (oDsWrenchVsExcel.Tables[0].Columns.Contains("AREA_CODE\\W") && oDsExcel.Tables["EXCEL_SHEET"].Columns.Contains("Area Description(Area Code)"))
                                            oDr[0]["AREA_CODE\\W"] = vRow["Area Description(Area Code)"].ToString();
                                    }
                                }
                                if (oDsWrenchVsExcel.Tables[0].Columns.Contains("TASK_SL_NO"))
                                    oDsWrenchVsExcel.Tables[0].Columns["TASK_SL_NO"].ColumnName = "TASK_SL_NO\\W";
                                }
                            }
                        // Commits the edits so the task editor starts with all rows in the
                        // unchanged state.
                        oDsWrenchVsExcel.Tables[0].AcceptChanges();
                        frmExcelTaskEdit vFrm = new frmExcelTaskEdit(ref oTools, oDsWrenchVsExcel, WbsId, bIsWarning);
                        vFrm.ShowDialog();
                        
                        // After a restart request, an empty first table means nothing is left to
                        // import, so the wizard jumps to the completion page. Otherwise page 6 is
                        // shown with Next disabled, `bFailure` is cleared, and `ValidateImport`
                        // runs again on the edited data.
                        if (vFrm.iRestartImport == 1)
                        {
                            oDsWrenchVsExcel = vFrm.oDsWrenchVsExcel;
                            if ((oDsWrenchVsExcel != null && oDsWrenchVsExcel.Tables.Count > 0 && oDsWrenchVsExcel.Tables[0].Rows.Count == 0))
                            {
                                wizardControl.SelectedPage = wpComplition;
                            }
                            else
                            {
                                wizardControl.SelectedPage = wpPage6;
                                wpPage6.AllowNext = false;
                                Cursor = Cursors.WaitCursor;
                                bFailure = false;
                                ValidateImport();
                            }
                        }

                    }
                }
                else if (eOperation == (int)ImportTypes.SubTaskImport || (eOperation == (int)ImportTypes.CheckList && oImportFileType == ImportFileTypes.MsProject))
                {
                    // Subtask imports, and checklist imports from MS Project, edit a copy of
                    // `dsIMPORT`. The edited set replaces `dsIMPORT` and the subtask import reruns
                    // only when the form reports a restart.
                    FrmMSProjectImportSubtask oMS = new FrmMSProjectImportSubtask(ref oTools);
                    oMS.oDsDetails = dsIMPORT.Copy();

                   
                    oMS.ShowDialog();

                    if (oMS.iRestartImport == 1)
                    {
                        dsIMPORT = oMS.oDsDetails;
                        ImportSubTaskFromMSProject();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error from the branches is shown to the user as an information message. The
                // cursor is reset in `finally`.
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        #endregion

        #region  Import

        private void wpPage4_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Does nothing when `eFrom` is 0. When the form becomes visible it is localized. If no
        /// comparison data exists but Excel data is loaded, the task list is filled, and the form
        /// closes if that fails. If comparison data already exists, it is only cleared on this
        /// visible change. The list is rebuilt on a later visible change.
        /// </summary>
        private void frmImportWizard_VisibleChanged(object sender, System.EventArgs e)
        {
            int iNo = -1;
            try
            {
                if (eFrom == 0)
                    return;
                if (Visible == true)
                {
                    oTools.Localize(this, Shared.Enumerators.FormID.RsExcelImportExport);
                    //To Fill and Show the Task List
                    if (oDsWrenchVsExcel == null)
                    {
                        if (oDsExcel != null)
                        {
                            if (FillTaskList() == false)
                                Close();
                        }
                    }
                    else
                    {
                        oDsWrenchVsExcel = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are written to the log, and a failure of the logging itself is ignored so
                // this event never raises.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "frmExcelTaskEdit_VisibleChanged");
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Sends the update operation to `WriteToExcelAndUpdate` and every other operation to
        /// `WriteToExcelAndImport`. Any return other than 1 becomes an exception that is shown to
        /// the user and then logged.
        /// </summary>
        private void lnlWriteExcel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            int iReturn = -1;
            string sErrorMessage = "";
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                if (eOperation == (int)ImportTypes.UpdateExcel)
                {
                    if (WriteToExcelAndUpdate(ref sErrorMessage) != 1)
                        throw new Exception(sErrorMessage);
                }
                else
                {
                    if (WriteToExcelAndImport(ref sErrorMessage) != 1)
                        throw new Exception(sErrorMessage);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, " ", this.Name, " WorkBreakdown");
                }
                catch
                {
                }
            }
            finally
            {
                sErrorMessage = null;
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Builds a table with the Excel sheet's columns plus task error and warning columns,
        /// filling one row per task from `WRENCH_EXCEL_TASK`. It then loads custom properties and
        /// masters, generates an Excel template from them, and opens the file. Returns 1 on
        /// success, or -1 with the message in `sError`.
        /// </summary>
        private int WriteToExcelAndImport(ref string sError)
        {
            int iReturn = -1;
            bool bHeaderTask = true;
            string sErr = string.Empty;
            DataRow[] oCheckRows;
            Excel_Interface oEInterface = new Excel_Interface(ref oTools);
            AppLink.ExcelInterface vExcelInterface = new ExcelInterface(ref oTools);
            DataSet oExDsMastersClone = new DataSet();
            Utilities.DocumentTools oDocTools = new Utilities.DocumentTools(ref oTools);
            WBSTools oTool = new WBSTools(ref oTools);
            DataTable oDTs = new DataTable();
            DataTable oDt = new DataTable();
            DataTable oDtdocs = new DataTable();
            DataRow vrowchk;
            ArrayList oAl = new ArrayList();
            string sColumns = string.Empty; string[] sColumnHeaders = null; string sField;
            string[] vCols;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // At least two tables are needed, because both `WRENCH_EXCEL_TASK` and
                // `WRENCH_EXCEL_DOCS` are read below.
                if (oDsWrenchVsExcel == null || oDsWrenchVsExcel.Tables.Count < 2)
                    throw new Exception("There is no associated data to write.");
                if (oDsExcel == null && oDsExcel.Tables.Count < 5 && oDsExcel.Tables["EXCEL_SHEET"].Rows.Count < 1)
                    throw new Exception("There is no associated data to write.");

                DataRow vRow;
                DataRow[] vRows;
                string sCaption, sName;
                // A 'Rule Set Name' column caption among the Excel task columns turns
                // `bHeaderTask` off. This changes which columns are ordered below.
                if (oDsExcel != null && oDsExcel.Tables.Contains("EXCEL_TASK_COLUMNS") && oDsExcel.Tables["EXCEL_TASK_COLUMNS"].Rows.Count > 0)
                {
                    DataRow[] sRsfilter = oDsExcel.Tables["EXCEL_TASK_COLUMNS"].Select("EXCEL_COLUMN_CAPTION = 'Rule Set Name'");
                    if (sRsfilter != null && sRsfilter.Length > 0)
                        bHeaderTask = false;
                }

                // `Clone` copies only the schema of the Excel sheet, so `oDTs` starts empty with
                // the same columns.
                oDTs = oDsExcel.Tables["EXCEL_SHEET"].Clone();

                // Filters are cleared first because `ToTable` exports only the rows visible in the
                // view. `Copy` then detaches the results from the shared data set.
                oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].DefaultView.RowFilter = "";
                oDsWrenchVsExcel.Tables["WRENCH_EXCEL_DOCS"].DefaultView.RowFilter = "";
                oDt = oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].DefaultView.ToTable().Copy();
                oDtdocs = oDsWrenchVsExcel.Tables["WRENCH_EXCEL_DOCS"].DefaultView.ToTable().Copy();
                //REMOVE CONSTRAINTS
                oDtdocs.Constraints.Clear();
                oDtdocs.ParentRelations.Clear();
                oDtdocs.ChildRelations.Clear();
                oDtdocs.PrimaryKey = null;
                oDt.Constraints.Clear();
                oDt.ParentRelations.Clear();
                oDt.ChildRelations.Clear();
                oDt.PrimaryKey = null;
                if (RemoveCols(ref oDt, ref oDtdocs, ref sErr) != 1)
                    throw new Exception(sErr);

                // These two columns carry each task's errors and warnings into the generated
                // sheet.
                if (!oDTs.Columns.Contains("TASK ERRORS"))
                    oDTs.Columns.Add("TASK ERRORS");
                if (!oDTs.Columns.Contains("TASK WARNINGS"))
                    oDTs.Columns.Add("TASK WARNINGS");

                oDTs.AcceptChanges();
                vrowchk = null;
                oCheckRows = null;
                sCaption = string.Empty;
                sName = string.Empty;
                try
                {
                    // Makes sure the five fixed columns exist with proper types, then puts them
                    // first. The resulting order is `Sl. No:*`, `TASK ERRORS`, `TASK WARNINGS`,
                    // `Task Genealogy:*`, `Task Name:*`, then the forecast dates at positions 5
                    // and 6 when `bHeaderTask` is true.
                    if (!oDTs.Columns.Contains("Sl. No:*"))
                        oDTs.Columns.Add("Sl. No:*", typeof(int));
                    if (!oDTs.Columns.Contains("Task Genealogy:*"))
                        oDTs.Columns.Add("Task Genealogy:*", typeof(string));
                    if (!oDTs.Columns.Contains("Task Name:*"))
                        oDTs.Columns.Add("Task Name:*", typeof(string));
                    if (!oDTs.Columns.Contains("Forecasted Start"))
                        oDTs.Columns.Add("Forecasted Start", typeof(DateTime));
                    if (!oDTs.Columns.Contains("Forecasted Finish"))
                        oDTs.Columns.Add("Forecasted Finish", typeof(DateTime));
                    
                    
                    oDTs.Columns["Sl. No:*"].SetOrdinal(0);
                    oDTs.Columns["TASK ERRORS"].SetOrdinal(1);
                    oDTs.Columns["TASK WARNINGS"].SetOrdinal(2);
                    oDTs.Columns["Task Genealogy:*"].SetOrdinal(3);
                    oDTs.Columns["Task Name:*"].SetOrdinal(4);
                    if (bHeaderTask)
                    {
                        oDTs.Columns["Forecasted Start"].SetOrdinal(5);
                        oDTs.Columns["Forecasted Finish"].SetOrdinal(6);
                    }
                    
                    
                    // For each task and each output column, the column name is looked up as a
                    // `CAPTION` in `WRENCH_TASK_TABLE`. The value is copied from the task field
                    // named in `FIELD_NAME` when the task table has that field. Columns with no
                    // match stay empty.
                    for (int i = 0; i < oDt.Rows.Count; i++)
                    {
                        vRow = oDTs.NewRow();
                        sCaption = string.Empty;
                        for (int j = 0; j < oDTs.Columns.Count; j++)
                        {
                            sCaption = oDTs.Columns[j].ColumnName.ToString();
                            vRows = oDsExcel.Tables["WRENCH_TASK_TABLE"].Select("CAPTION='" + oTools.CompileSQL(sCaption) + "'");
                            if (vRows == null || vRows.Length == 0)
                            {
                                // If the serial caption has no entry, the lookup is retried with
                                // ":*" appended, giving "Sl. No:*:*".
                                if (sCaption == "Sl. No:*")
                                {
                                    vRows = oDsExcel.Tables["WRENCH_TASK_TABLE"].Select("CAPTION='" + oTools.CompileSQL(sCaption) + ":*'");

                                }
                            }
                            if (vRows != null && vRows.Length > 0)
                            {
                                sName = vRows[0]["FIELD_NAME"].ToString();
                                if (sName.Trim().Length > 0 && oDt.Columns.Contains(sName))
                                {
                                    // Set the main fields..
                                    vRow[sCaption] = oDt.Rows[i][sName];
                                    // A blank serial number falls back to the task's `SL_NO`
                                    // column. For example, a null mapped value with `SL_NO` 7
                                    // gives 7.
                                    if ((vRow[sCaption] == System.DBNull.Value || vRow[sCaption].ToString().Length == 0) && sCaption == "Sl. No:*")
                                    {
                                        vRow[sCaption] = oDt.Rows[i]["SL_NO"];
                                    }
                                }
                            }
                        }

                        // Errors and warnings are copied directly, so the task table must contain
                        // both columns. Any exception in this block stops the filling, keeps the
                        // rows already added, and lets the method continue.
                        vRow["TASK ERRORS"] = oDt.Rows[i]["TASK ERRORS"];
                        vRow["TASK WARNINGS"] = oDt.Rows[i]["TASK WARNINGS"];

                        oDTs.Rows.Add(vRow);
                    }
                }
                catch
                {
                }
                oDTs.AcceptChanges();
                // Joins the column names with commas and splits them back into `sColumnHeaders`.
                // For example, columns A, B, C give "A,B,C" and then three headers, in the table's
                // order.
                if (oDTs != null && oDTs.Rows.Count > 0)
                {
                    for (int i = 0; i < oDTs.Columns.Count; i++)
                    {
                        if (sColumns == "")
                            sColumns = oDTs.Columns[i].ToString();
                        else
                            sColumns = sColumns + "," + oDTs.Columns[i].ToString();
                    }
                }
                if (sColumns != "")
                {
                    // Once there is at least one row, `bHeaderTask` is set to false here. The
                    // calls below therefore receive false whenever a template is actually
                    // generated.
                    bHeaderTask = false;
                    oAl = new ArrayList(sColumns.Split(','));
                    if (oAl.Count > 0)
                    {
                        sColumnHeaders = new string[oAl.Count];
                        oAl.CopyTo(sColumnHeaders);
                    }
                }
                // `iWbsID` must be set before `GetCustomProperty` reads it. The next call replaces
                // the shared `oDsMasters` with freshly loaded masters.
                oTool.iWbsID = WbsId;
                if (oTool.GetCustomProperty(ref oExDsMastersClone, bHeaderTask, ref sErr) != 1)
                    throw new Exception(sErr);
                if (oTool.GetWBSMasterDetails(iOrderId, ref oDsMasters, bHeaderTask, ref sErr, 0) != 1)
                    throw new Exception(sErr);

                // Both Excel helpers are flagged before generation. The flag on `oEInterface` is
                // cleared again in `finally`.
                oEInterface.bCalFrmWriteErrs = true;
                vExcelInterface.bCalFrmWriteErrs = true;
                if (oDTs.Rows.Count == 0)
                    throw new Exception("There is no associated data to write.");

                // The template is built from custom properties, masters, the error table, the
                // order, `iPackageBasedProgress` and the header list. The generated file is then
                // opened. Any text left in `sErr` after opening is treated as a failure.
                if (vExcelInterface.GenerateExcelTemplate(oExDsMastersClone, oDsMasters, oDTs, bHeaderTask, iOrderId, iPackageBasedProgress, sColumnHeaders, ref sErr) != 1)
                    throw new Exception(sErr);
                oDocTools.OpenFile(vExcelInterface.sFileName, ref sErr);
                
                if (sErr.Trim().Length > 0)
                    throw new Exception(sErr);
                iReturn = 1;
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                iReturn = -1;
            }
            finally
            {
                // Runs on success and failure alike, resetting the error-writing flag and
                // releasing the local tables and helpers.
                oEInterface.bCalFrmWriteErrs = false;
                oDocTools = null;
                oTool = null;
                oExDsMastersClone = null;
                oDTs = null;
                sErr = null;
                oEInterface = null;
                Cursor.Current = Cursors.WaitCursor;
                oCheckRows = null;
                oDt = null;
                oDtdocs = null;
                vrowchk = null;
                vCols = null;
                sField = null;
            }
            return iReturn;
        }

        #endregion
    
    }
}
