/*
 * Prepares an uploaded task sheet for a bulk update. It rewrites cells in place and records
 * problems as text instead of rejecting rows. BulkUpdateTaskValidations first loads the project
 * start and end dates, the origin rows and the custom property definitions. It then shortens
 * over-long text columns to fixed limits ending in "...". Next it walks every row to normalise
 * date columns into one text pattern, look up values in the oDsMastersClone tables and fixed
 * option lists, test interim percentages against workflow stages, and check date-type custom
 * properties. Row messages go into the EWI column, a thrown exception ends the run with -1, and on
 * success the sheet is copied into oDsUpdate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

using System.Data;
using DevExpress.XtraEditors;
using Microsoft.VisualBasic;
using Shared;
using System.Globalization;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList;
using SpreadsheetGear;


namespace ImportWizard
{
    public partial class frmImportWizard 
    {
        #region BulkUpdateTaskValidations

        /// <summary>
        /// Validates and normalises the bulk-update sheet in place, appending per-row problems to
        /// its EWI column, then copies the result into oDsUpdate. Returns 1 on success and -1 on
        /// any exception, with the message placed in sErr.
        /// </summary>
        private int BulkUpdateTaskValidations(ref DataSet oDsExcelData, DataSet oDsWrenchFields, ref string sErr, int iWBSID, int iOrderID)
        {
            // Holds the status of the first GetData call only. The later custom property fetch is
            // tested inline and does not change this variable, so the two date and origin guards
            // depend on this value alone.
            int iRetVal = 0;
            // Set from TASK_ID at the start of each row and embedded in the two workflow stage
            // queries. It must be assigned before the interim block of the same row runs, which
            // the loop order ensures.
            int iTaskID = -1;
            // Receives the row's Genealogy Identifier as an integer. Its only use is to choose
            // which custom property definitions in oDsTaskCustom apply to the row.
            int iCodingStructureId = -1;
            int iCustomPropFieldId = -1;
            int iCustomClassId = -1;
            int iCustomFieldId = -1;
            // Scratch text reused for three different jobs: shortened task names, shortened task
            // codes, and the trimmed value of the custom property being checked. Each use assigns
            // it before reading it.
            string sHoldError = string.Empty;
            string sFieldValue = string.Empty;
            string sDateValue = string.Empty;
            string sFieldName = string.Empty;
            // A comma-separated list of display names whose value failed a master lookup or an
            // option check in the current row. For example, a bad area plus a bad unit of measure
            // gives "Area Description(Area Code),Task UOM", because the checks run in that order.
            string sMandCountWrench = string.Empty;
            string sMandCount = string.Empty;
            string sLovVal = string.Empty;
            DataRow[] arrWrenchFields;
            DataRow[] arrWrenchField;
            DataRow[] arrStage;
            DataRow[] arrFields;
            DataRow[] arrFilTask;
            // Shared by every date block. It is passed by ref to ForceFormat and read only after
            // that call returns true, so a value left over from an earlier column or row is never
            // written to the sheet.
            DateTime dtRetDate = System.DateTime.Now;
            // One formatter instance serves all rows and all date columns for the whole call.
            CDateTimeFormatter oFormatter = new CDateTimeFormatter();
            // The target text pattern for every date column this method normalises. Custom
            // property dates are handled differently: they are reformatted with a slash pattern
            // and kept only in sHoldError.
            string sDateFormat = "yyyy-MM-dd  HH:mm:ss";
            // Two queries, so GetData fills dsDTG with table 0 for the order dates and table 1 for
            // the origin rows of the WBS.
            string[] arrSQL = new string[2];
            // The second query batch. Its results go into oDsTaskCustom, where table 0 is matched
            // per row by OBJ_TYPE_ID and table 1 holds the LOV values for the classes.
            string[] arrQuery = new string[2];
            // Holds the custom property definitions that match the current row's identifier. It is
            // set to null before each lookup so a previous row's matches cannot be reused.
            DataRow[] arrsql = null;
            DateTime dtDate = System.DateTime.Now;
            string[] DTGSql = new string[1];
            DataSet dsDTG = null;
            DataSet dsTASKafterUpdate = new DataSet();
            // These stay at default(DateTime) when the order query fails or returns no row. In
            // that case no realistic sheet date lands on them, and the start and end adjustment
            // calls do not run.
            DateTime dtRuleFrom = default(DateTime);
            DateTime dtRuleTo = default(DateTime);
            // Passed to GetData for each row that reaches the workflow stage queries. Only the
            // first row of each of its two tables is read afterwards.
            DataSet dsWorkFlowRecords = new DataSet();
            try
            {
                // Appends a Start entry to BulkUpdateErrorLog.txt in the application folder.
                // Together with the End entry written in finally, each call leaves a matching pair
                // in the file, with an Error line between them when the run fails.
                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "BulkUpdateTaskValidations() --> Start " + "\t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                // dsDTG is created fresh here, so the two result tables read below belong to this
                // call.
                dsDTG = new DataSet();
                // oDtOriginDetails is a form member. Resetting it to an empty table means that a
                // WBS with no origin rows leaves it empty, instead of holding the rows from a
                // previous call.
                oDtOriginDetails = new DataTable();
                // The leading "*," on each query string is part of the format that oTools.GetData
                // expects. Table 0 supplies the project start and end dates, and table 1 supplies
                // the origin rows for the WBS.
                arrSQL[0] = "*,SELECT START_DATE,END_DATE FROM ORDER_MASTER WHERE ORDER_ID =" + iOrderID;
                // The WBS filter uses the WbsId member. Only rows whose DOC_ORGIN_CODE is
                // non-empty and joins to ORIGIN are returned.
                arrSQL[1] = "*,SELECT DOC_ORGIN_CODE,ORGIN_NAME_CODE,TASK_ID,WBS_ID,ORIGIN_TYPE FROM WBS_DETAILS INNER JOIN ORIGIN ON ORIGIN=DOC_ORGIN_CODE WHERE WBS_ID =" + WbsId + " AND ISNULL(DOC_ORGIN_CODE,'')<>''";
                // iRetVal is checked before either result table is read, so a failed fetch leaves
                // dtRuleFrom and dtRuleTo at default(DateTime) and oDtOriginDetails empty.
                iRetVal = oTools.GetData(oTools.Native, arrSQL, ref dsDTG, ref sErr);
                // Custom property definitions for object type 1. Later, rows are matched to these
                // through OBJ_TYPE_ID and their values are read through CHAR_NAME.
                arrQuery[0] = string.Format(@"*, SELECT  CCM.CLASS_ID,CM.CHAR_ID,CCM.IS_MANDATORY,CM.LOV_TYPE,CM.DATA_TYPE,CM.CHAR_NAME,OBJ_TYPE_ID
                                        ,COT.FIELD_NAME FROM CUSTOM_OBJ_TYPE_CLASS_LINK CCL INNER JOIN CUSTOM_CLASS_CHAR_MSTR CCM  ON CCM.CLASS_ID=CCL.CLASS_ID
                                        INNER JOIN CUSTOM_CHAR_MSTR CM ON  CCM.CHAR_ID=CM.CHAR_ID INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = CCL.FIELD_OBJECT_TYPE
                                        WHERE CCL.OBJ_TYPE=1");
                // The LEFT JOIN keeps every LOV value for the class. ORDER_ID stays null where the
                // value is not linked to this project.
                arrQuery[1] = "*,SELECT  CLM.LOV_ID,CLM.LOV_VALUE,CLM.LOV_DISPLAY,CLM.CHAR_ID,CLM.CLASS_ID,CPL.ORDER_ID " +
                                    "FROM CUSTOM_LOV_MSTR CLM INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK CCL ON CCL.CLASS_ID=CLM.CLASS_ID AND CCL.OBJ_TYPE=1 " +
                                    "LEFT JOIN CUSTOM_PROJECT_LOV CPL ON CPL.LOV_ID=CLM.LOV_ID AND CPL.ORDER_ID=" + iOrderId + "";
                // A negative result with an empty sErr does not throw. In that case, processing
                // continues with whatever oDsTaskCustom holds.
                if (oTools.GetData(oTools.Native, arrQuery, ref oDsTaskCustom, ref sErr) < 0)
                    if (sErr.Length > 0) throw new Exception(sErr);
                // Only the first row of the order result is used for the two project dates.
                // Further rows, if any, are ignored.
                if (iRetVal == 1 && dsDTG != null && dsDTG.Tables.Count > 0 && dsDTG.Tables[0].Rows.Count > 0)
                {
                    // TryParse leaves the date at DateTime.MinValue if the column is null or
                    // unparsable. With that value, the start-date adjustment below never fires for
                    // realistic dates.
                    DateTime.TryParse(dsDTG.Tables[0].Rows[0]["START_DATE"].ToString(), out dtRuleFrom);
                    // dtRuleTo is the reference for the finish-type columns handled after the
                    // silent block, such as SCH_FINISH_DATE and PLAN_FINISH_DATE. dtRuleFrom
                    // serves the start-type columns.
                    DateTime.TryParse(dsDTG.Tables[0].Rows[0]["END_DATE"].ToString(), out dtRuleTo);
                }

                // This reads Tables[1] without checking that Tables.Count is greater than 1. It
                // relies on GetData returning one table per query.
                if (iRetVal == 1 && dsDTG != null && dsDTG.Tables.Count > 0 && dsDTG.Tables[1].Rows.Count > 0)
                {
                    // Copy detaches the origin rows from dsDTG, so the form member still holds
                    // them after this method returns.
                    oDtOriginDetails = dsDTG.Tables[1].Copy();
                }
                //removes the characters more than the specified value in task name
                if (oDsExcelData.Tables[0].Columns.Contains("TASK_NAME"))
                {
                    // The helper expression column is dropped before it is added, so that a
                    // leftover from an earlier run cannot cause a duplicate-column error.
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_TASK_NAME"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_TASK_NAME");
                    }

                    // The computed column flags rows longer than 255 characters, so that Select
                    // can find them without looping over every row.
                    oDsExcelData.Tables[0].Columns.Add("TRIM_TASK_NAME", typeof(string), "IIF((LEN(TASK_NAME) > 255 ),1,0)");
                    // Only flagged rows are returned. A name of exactly 255 characters gives 0 and
                    // is left unchanged.
                    DataRow[] dr = oDsExcelData.Tables[0].Select("TRIM_TASK_NAME = 1");
                    if (dr.Length > 0)
                    {
                        // Editing TASK_NAME makes the flag column recompute. However, dr was
                        // captured before the loop, so every selected row is still processed
                        // exactly once.
                        for (int i = 0; i < dr.Length; i++)
                        {
                            // Every selected name has at least 256 characters, so the Substring(0,
                            // 252) below cannot run past the end of the string.
                            sHoldError = dr[i]["TASK_NAME"].ToString();
                            // The value is cut to 252 characters and "..." is appended, which
                            // gives exactly 255. For example, a 300-character name becomes 252
                            // characters plus "...".
                            sHoldError = sHoldError.Substring(0, 252);
                            sHoldError += "...";
                            dr[i]["TASK_NAME"] = sHoldError;
                        }
                        // AcceptChanges commits the edits to the whole DataSet, so these rows no
                        // longer show as Modified.
                        oDsExcelData.AcceptChanges();
                    }
                    // The helper column is removed again so that it does not travel into
                    // oDsUpdate.
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_TASK_NAME"))
                    {
                        // The helper column is removed even when no row needed trimming, so the
                        // sheet has the same columns after this block as before it.
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_TASK_NAME");
                    }
                }

                //removes the characters more than the specified value in Approval Requirement Code
                if (oDsExcelData.Tables[0].Columns.Contains("Approval Requirement Code"))
                {
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_Approval Requirement Code"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_Approval Requirement Code");
                    }

                    // The limit is 16, so 13 characters plus "..." gives 16. The brackets are
                    // needed because the column name contains spaces.
                    oDsExcelData.Tables[0].Columns.Add("TRIM_Approval Requirement Code", typeof(string), "IIF((LEN([Approval Requirement Code]) > 16 ),1,0)");
                    // arrFilTask is reused by each of the later trimming blocks. Every block
                    // assigns it from its own Select before reading it.
                    arrFilTask = oDsExcelData.Tables[0].Select("[TRIM_Approval Requirement Code] = 1");
                    if (arrFilTask.Length > 0)
                    {
                        for (int i = 0; i < arrFilTask.Length; i++)
                        {
                            sFieldValue = arrFilTask[i]["Approval Requirement Code"].ToString();
                            // Every selected code has at least 17 characters, so taking 13 stays
                            // in range. For example, a 20-character code keeps its first 13
                            // characters and ends with "...".
                            sFieldValue = sFieldValue.Substring(0, 13);
                            sFieldValue += "...";
                            arrFilTask[i]["Approval Requirement Code"] = sFieldValue;
                        }
                        // AcceptChanges runs once per block, after all of that block's rows have
                        // been edited.
                        oDsExcelData.AcceptChanges();
                    }
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_Approval Requirement Code"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_Approval Requirement Code");
                    }
                }
                //removes the characters more than the specified value in Sheet_no
                if (oDsExcelData.Tables[0].Columns.Contains("SHEET_NO"))
                {
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_SHEET_NO"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_SHEET_NO");
                    }

                    // The limit here is also 16, so values are cut to 13 characters and "..." is
                    // appended.
                    oDsExcelData.Tables[0].Columns.Add("TRIM_SHEET_NO", typeof(string), "IIF((LEN(SHEET_NO) > 16 ),1,0)");
                    // No brackets are needed in this filter, because SHEET_NO contains no spaces,
                    // unlike Approval Requirement Code above.
                    arrFilTask = oDsExcelData.Tables[0].Select("TRIM_SHEET_NO = 1");
                    if (arrFilTask.Length > 0)
                    {
                        for (int i = 0; i < arrFilTask.Length; i++)
                        {
                            sFieldValue = arrFilTask[i]["SHEET_NO"].ToString();
                            // A 17-character sheet number becomes 13 characters plus "...". That
                            // is 16 in all, one character shorter than before.
                            sFieldValue = sFieldValue.Substring(0, 13);
                            sFieldValue += "...";
                            arrFilTask[i]["SHEET_NO"] = sFieldValue;
                        }
                        oDsExcelData.AcceptChanges();
                    }
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_SHEET_NO"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_SHEET_NO");
                    }
                }

                //removes the characters more than the specified value in Doc_no
                if (oDsExcelData.Tables[0].Columns.Contains("DOC_NO"))
                {
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_DOC_NO"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_DOC_NO");
                    }

                    // The limit is 100, so 97 characters plus "..." gives 100. The same pattern is
                    // used for CLIENT_DOC_NO, VENDOR_DOC_NO, WF_TEAM_NAME, WBS_CODE and TASK_CODE.
                    oDsExcelData.Tables[0].Columns.Add("TRIM_DOC_NO", typeof(string), "IIF((LEN(DOC_NO) > 100 ),1,0)");
                    // A DOC_NO of exactly 100 characters is not selected, because the test is
                    // strictly greater than 100.
                    arrFilTask = oDsExcelData.Tables[0].Select("TRIM_DOC_NO = 1");
                    if (arrFilTask.Length > 0)
                    {
                        for (int i = 0; i < arrFilTask.Length; i++)
                        {
                            sFieldValue = arrFilTask[i]["DOC_NO"].ToString();
                            // Every selected value has at least 101 characters, so Substring(0,
                            // 97) stays in range.
                            sFieldValue = sFieldValue.Substring(0, 97);
                            sFieldValue += "...";
                            arrFilTask[i]["DOC_NO"] = sFieldValue;
                        }
                        oDsExcelData.AcceptChanges();
                    }
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_DOC_NO"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_DOC_NO");
                    }
                }

                //removes the characters more than the specified value in CLIENT_DOC_NO
                if (oDsExcelData.Tables[0].Columns.Contains("CLIENT_DOC_NO"))
                {
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_CLIENT_DOC_NO"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_CLIENT_DOC_NO");
                    }

                    // A 150-character client document number ends up as its first 97 characters
                    // plus "...", which is 100 in all.
                    oDsExcelData.Tables[0].Columns.Add("TRIM_CLIENT_DOC_NO", typeof(string), "IIF((LEN(CLIENT_DOC_NO) > 100 ),1,0)");
                    arrFilTask = oDsExcelData.Tables[0].Select("TRIM_CLIENT_DOC_NO = 1");
                    if (arrFilTask.Length > 0)
                    {
                        for (int i = 0; i < arrFilTask.Length; i++)
                        {
                            sFieldValue = arrFilTask[i]["CLIENT_DOC_NO"].ToString();
                            sFieldValue = sFieldValue.Substring(0, 97);
                            sFieldValue += "...";
                            arrFilTask[i]["CLIENT_DOC_NO"] = sFieldValue;
                        }
                        oDsExcelData.AcceptChanges();
                    }
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_CLIENT_DOC_NO"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_CLIENT_DOC_NO");
                    }
                }

                //removes the characters more than the specified value in VENDOR_DOC_NO
                if (oDsExcelData.Tables[0].Columns.Contains("VENDOR_DOC_NO"))
                {
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_VENDOR_DOC_NO"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_VENDOR_DOC_NO");
                    }

                    oDsExcelData.Tables[0].Columns.Add("TRIM_VENDOR_DOC_NO", typeof(string), "IIF((LEN(VENDOR_DOC_NO) > 100 ),1,0)");
                    arrFilTask = oDsExcelData.Tables[0].Select("TRIM_VENDOR_DOC_NO = 1");
                    if (arrFilTask.Length > 0)
                    {
                        for (int i = 0; i < arrFilTask.Length; i++)
                        {
                            sFieldValue = arrFilTask[i]["VENDOR_DOC_NO"].ToString();
                            sFieldValue = sFieldValue.Substring(0, 97);
                            sFieldValue += "...";
                            arrFilTask[i]["VENDOR_DOC_NO"] = sFieldValue;
                        }
                        oDsExcelData.AcceptChanges();
                    }
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_VENDOR_DOC_NO"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_VENDOR_DOC_NO");
                    }
                }
                // removes the Task Level Character if it exceeds the specified limit

                if (oDsExcelData.Tables[0].Columns.Contains("Task Level Number"))
                {
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_Task Level"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_Task Level");
                    }

                    // 50 is the field length of TASKLevel
                    oDsExcelData.Tables[0].Columns.Add("TRIM_Task Level", typeof(string), "IIF((LEN([Task Level Number]) > 50 ),1,0)");
                    // The flag column's name contains a space, so the filter must bracket it, just
                    // as the expression above brackets [Task Level Number].
                    arrFilTask = oDsExcelData.Tables[0].Select("[TRIM_Task Level] = 1");
                    if (arrFilTask.Length > 0)
                    {
                        for (int i = 0; i < arrFilTask.Length; i++)
                        {
                            sFieldValue = arrFilTask[i]["Task Level Number"].ToString();
                            sFieldValue = sFieldValue.Substring(0, 47);//This is to arrive at total of 50 with the appended ...
                            sFieldValue += "...";
                            arrFilTask[i]["Task Level Number"] = sFieldValue;
                        }
                        oDsExcelData.AcceptChanges();
                    }
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_Task Level"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_Task Level");
                    }
                }

                //removes the characters more than the specified value in system code 

                if (oDsExcelData.Tables[0].Columns.Contains("SYSTEM_CODE"))
                {
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_SYSTEM_CODE"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_SYSTEM_CODE");
                    }

                    // SYSTEM_CODE is limited to 16 characters, so 13 characters plus "..." are
                    // kept.
                    oDsExcelData.Tables[0].Columns.Add("TRIM_SYSTEM_CODE", typeof(string), "IIF((LEN(SYSTEM_CODE) > 16 ),1,0)");
                    // This is the value later looked up in the OrderSystem master table. A code
                    // longer than 16 characters is therefore searched for with its "..." ending.
                    arrFilTask = oDsExcelData.Tables[0].Select("TRIM_SYSTEM_CODE = 1");
                    if (arrFilTask.Length > 0)
                    {
                        for (int i = 0; i < arrFilTask.Length; i++)
                        {
                            sFieldValue = arrFilTask[i]["SYSTEM_CODE"].ToString();
                            sFieldValue = sFieldValue.Substring(0, 13);
                            sFieldValue += "...";
                            arrFilTask[i]["SYSTEM_CODE"] = sFieldValue;
                        }
                        oDsExcelData.AcceptChanges();
                    }
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_SYSTEM_CODE"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_SYSTEM_CODE");
                    }
                }

                if (oDsExcelData.Tables[0].Columns.Contains("SYSTEM_DESC"))
                {
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_SYSTEM_DESC"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_SYSTEM_DESC");
                    }

                    // SYSTEM_DESC is limited to 400 characters, so 397 characters plus "..." are
                    // kept.
                    oDsExcelData.Tables[0].Columns.Add("TRIM_SYSTEM_DESC", typeof(string), "IIF((LEN(SYSTEM_DESC) > 400 ),1,0)");
                    arrFilTask = oDsExcelData.Tables[0].Select("TRIM_SYSTEM_DESC = 1");
                    if (arrFilTask.Length > 0)
                    {
                        for (int i = 0; i < arrFilTask.Length; i++)
                        {
                            sFieldValue = arrFilTask[i]["SYSTEM_DESC"].ToString();
                            // A 401-character description keeps 397 characters and gains "...",
                            // giving exactly 400.
                            sFieldValue = sFieldValue.Substring(0, 397);
                            sFieldValue += "...";
                            arrFilTask[i]["SYSTEM_DESC"] = sFieldValue;
                        }
                        oDsExcelData.AcceptChanges();
                    }
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_SYSTEM_DESC"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_SYSTEM_DESC");
                    }
                }

                //removes the characters in WF_TEAM_NAME field more than 100
                if (oDsExcelData.Tables[0].Columns.Contains("WF_TEAM_NAME"))
                {
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_WF_TEAM_NAME"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_WF_TEAM_NAME");
                    }

                    // Team names over 100 characters are shortened before the WF_TEAM_MST lookup
                    // further down, so that lookup searches for the shortened text.
                    oDsExcelData.Tables[0].Columns.Add("TRIM_WF_TEAM_NAME", typeof(string), "IIF((LEN(WF_TEAM_NAME) > 100 ),1,0)");
                    arrFilTask = oDsExcelData.Tables[0].Select("TRIM_WF_TEAM_NAME = 1");
                    if (arrFilTask.Length > 0)
                    {
                        for (int i = 0; i < arrFilTask.Length; i++)
                        {
                            sFieldValue = arrFilTask[i]["WF_TEAM_NAME"].ToString();
                            // For example, a 120-character team name keeps its first 97
                            // characters, and "..." brings it to exactly 100.
                            sFieldValue = sFieldValue.Substring(0, 97);
                            sFieldValue += "...";
                            arrFilTask[i]["WF_TEAM_NAME"] = sFieldValue;
                        }
                        oDsExcelData.AcceptChanges();
                    }
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_WF_TEAM_NAME"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_WF_TEAM_NAME");
                    }
                }

                //removes the characters in AREA_DESCRIPTION(AREA_CODE) field more than 352
                if (oDsExcelData.Tables[0].Columns.Contains("AREA_DESCRIPTION(AREA_CODE)"))
                {
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_AREA"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_AREA");
                    }
                    if (oDsExcelData.Tables[0].Columns.Contains("AREA_DESCRIPTION(AREA_CODE)"))
                    {
                        // The column is renamed for a moment because a DataColumn expression
                        // cannot refer to a name containing parentheses. The expression binds to
                        // the column, so renaming it back afterwards leaves TRIM_AREA working.
                        oDsExcelData.Tables[0].Columns["AREA_DESCRIPTION(AREA_CODE)"].ColumnName = "WRENCH_AREA";
                    }

                    // The limit is 352, so 349 characters plus "..." gives 352.
                    oDsExcelData.Tables[0].Columns.Add("TRIM_AREA", typeof(string), "IIF((LEN(WRENCH_AREA) > 352 ),1,0)");

                    if (oDsExcelData.Tables[0].Columns.Contains("WRENCH_AREA"))
                    {
                        // The original header is restored before the rows are selected, because
                        // all later code uses "AREA_DESCRIPTION(AREA_CODE)".
                        oDsExcelData.Tables[0].Columns["WRENCH_AREA"].ColumnName = "AREA_DESCRIPTION(AREA_CODE)";
                    }

                    arrFilTask = oDsExcelData.Tables[0].Select("TRIM_AREA = 1");
                    if (arrFilTask.Length > 0)
                    {
                        for (int i = 0; i < arrFilTask.Length; i++)
                        {
                            sFieldValue = arrFilTask[i]["AREA_DESCRIPTION(AREA_CODE)"].ToString();
                            // Every selected value has at least 353 characters, so taking 349
                            // stays in range. A 400-character value ends up as 349 characters plus
                            // "...".
                            sFieldValue = sFieldValue.Substring(0, 349);
                            sFieldValue += "...";
                            arrFilTask[i]["AREA_DESCRIPTION(AREA_CODE)"] = sFieldValue;
                        }
                        oDsExcelData.AcceptChanges();
                    }
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_AREA"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_AREA");
                    }
                }

                if (oDsExcelData.Tables[0].Columns.Contains("WBS_CODE"))
                {
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_WBS_CODE"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_WBS_CODE");
                    }

                    // WBS_CODE uses the same 100-character limit. PARENT_WBS_CODE is not shortened
                    // anywhere, so the parent lookup below sees its full text.
                    oDsExcelData.Tables[0].Columns.Add("TRIM_WBS_CODE", typeof(string), "IIF((LEN(WBS_CODE) > 100),1,0)");
                    arrFilTask = oDsExcelData.Tables[0].Select("TRIM_WBS_CODE = 1");
                    if (arrFilTask.Length > 0)
                    {
                        for (int i = 0; i < arrFilTask.Length; i++)
                        {
                            sFieldValue = arrFilTask[i]["WBS_CODE"].ToString();
                            sFieldValue = sFieldValue.Substring(0, 97);
                            sFieldValue += "...";
                            arrFilTask[i]["WBS_CODE"] = sFieldValue;
                        }
                        oDsExcelData.AcceptChanges();
                    }
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_WBS_CODE"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_WBS_CODE");
                    }
                }

                // removes the Task Priority Character if it exceeds the specified limit

                if (oDsExcelData.Tables[0].Columns.Contains("Task Priority"))
                {
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_Task Priority"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_Task Priority");
                    }

                    // Task Priority shares the 50-character limit of Task Level Number. Both names
                    // hold spaces, so they are bracketed in the expression and in the filter.
                    oDsExcelData.Tables[0].Columns.Add("TRIM_Task Priority", typeof(string), "IIF((LEN([Task Priority]) > 50 ),1,0)");
                    arrFilTask = oDsExcelData.Tables[0].Select("[TRIM_Task Priority] = 1");
                    if (arrFilTask.Length > 0)
                    {
                        for (int i = 0; i < arrFilTask.Length; i++)
                        {
                            sFieldValue = arrFilTask[i]["Task Priority"].ToString();
                            sFieldValue = sFieldValue.Substring(0, 47);//This is to arrive at total of 50 with the appended ...
                            sFieldValue += "...";
                            arrFilTask[i]["Task Priority"] = sFieldValue;
                        }
                        oDsExcelData.AcceptChanges();
                    }
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_Task Priority"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_Task Priority");
                    }
                }

                //Task Information--> Origin Type
                if (oDsExcelData.Tables[0].Columns.Contains("Origin Type"))
                {
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_Origin Type"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_Origin Type");
                    }

                    // Origin Type is limited to 64 characters, so 61 characters plus "..." are
                    // kept.
                    oDsExcelData.Tables[0].Columns.Add("TRIM_Origin Type", typeof(string), "IIF((LEN([Origin Type]) > 64 ),1,0)");
                    arrFilTask = oDsExcelData.Tables[0].Select("[TRIM_Origin Type] = 1");
                    if (arrFilTask.Length > 0)
                    {
                        for (int i = 0; i < arrFilTask.Length; i++)
                        {
                            // For example, a 70-character origin type keeps its first 61
                            // characters, and "..." brings it to 64.
                            sFieldValue = arrFilTask[i]["Origin Type"].ToString();
                            sFieldValue = sFieldValue.Substring(0, 61);//This is to arrive at total of 64 with the appended ...
                            sFieldValue += "...";
                            arrFilTask[i]["Origin Type"] = sFieldValue;
                        }
                        oDsExcelData.AcceptChanges();
                    }
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_Origin Type"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_Origin Type");
                    }
                }


                if (oDsExcelData.Tables[0].Columns.Contains("RuleSet Name"))
                {
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_RuleSet Name"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_RuleSet Name");
                    }

                    // RuleSet Name is limited to 128 characters, so 125 characters plus "..." are
                    // kept.
                    oDsExcelData.Tables[0].Columns.Add("TRIM_RuleSet Name", typeof(string), "IIF((LEN([RuleSet Name]) > 128 ),1,0)");
                    arrFilTask = oDsExcelData.Tables[0].Select("[TRIM_RuleSet Name] = 1");
                    if (arrFilTask.Length > 0)
                    {
                        for (int i = 0; i < arrFilTask.Length; i++)
                        {
                            sFieldValue = arrFilTask[i]["RuleSet Name"].ToString();
                            sFieldValue = sFieldValue.Substring(0, 125);//This is to arrive at total of 128 with the appended ...
                            sFieldValue += "...";
                            arrFilTask[i]["RuleSet Name"] = sFieldValue;
                        }
                        oDsExcelData.AcceptChanges();
                    }
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_RuleSet Name"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_RuleSet Name");
                    }
                }


                //removes the characters more than the specified value in task code
                if (oDsExcelData.Tables[0].Columns.Contains("TASK_CODE"))
                {
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_TASK_CODE"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_TASK_CODE");
                    }

                    // LEN works only on strings. A numeric TASK_CODE column is therefore converted
                    // with CONVERT before its length is measured.
                    if (oDsExcelData.Tables[0].Columns["TASK_CODE"].DataType == typeof(string))
                        oDsExcelData.Tables[0].Columns.Add("TRIM_TASK_CODE", typeof(string), "IIF((LEN(TASK_CODE) > 100 ),1,0)");
                    else
                        oDsExcelData.Tables[0].Columns.Add("TRIM_TASK_CODE", typeof(string), "IIF((LEN(CONVERT(TASK_CODE,'System.String')) > 100 ),1,0)");
                    // This dr is a separate local from the one in the TASK_NAME block, because
                    // each is declared inside its own if block.
                    DataRow[] dr = oDsExcelData.Tables[0].Select("TRIM_TASK_CODE = 1");
                    if (dr.Length > 0)
                    {
                        for (int i = 0; i < dr.Length; i++)
                        {
                            sHoldError = dr[i]["TASK_CODE"].ToString();
                            // Every selected code has at least 101 characters in its text form, so
                            // Substring(0, 97) stays in range.
                            sHoldError = sHoldError.Substring(0, 97);
                            sHoldError += "...";
                            dr[i]["TASK_CODE"] = sHoldError;
                        }
                        oDsExcelData.AcceptChanges();
                    }
                    if (oDsExcelData.Tables[0].Columns.Contains("TRIM_TASK_CODE"))
                    {
                        oDsExcelData.Tables[0].Columns.Remove("TRIM_TASK_CODE");
                    }
                }

                if (oDsExcelData.Tables[0].Columns.Contains("CUST_WEIGHTAGE"))
                {
                    // Only non-null weightages are reformatted. Empty cells are left as they are.
                    DataRow[] drRows = oDsExcelData.Tables[0].Select("CUST_WEIGHTAGE is not null");
                    if (drRows.Length > 0)
                    {
                        // Formatted text for the current weightage. A value whose formatted form
                        // has 18 characters or fewer is written back whole.
                        string sTotalWgt = string.Empty;
                        for (int i = 0; i < drRows.Length; i++)
                        {
                            // The value is formatted with thousand separators and three decimals,
                            // for example 1234.5 becomes "1,234.500". A non-numeric cell throws
                            // here and aborts the whole validation through the outer catch.
                            sTotalWgt = Convert.ToDecimal(Convert.ToDecimal(drRows[i]["CUST_WEIGHTAGE"].ToString())).ToString("#,##0.000");
                            // The formatted text is cut to 18 characters. This can drop trailing
                            // digits, or the decimal part of very large values.
                            if (sTotalWgt.Length > 18)
                            {
                                sTotalWgt = sTotalWgt.Substring(0, 18);
                            }
                            // The cell now holds formatted text such as "1,234.500". Unlike the
                            // trimming blocks, no AcceptChanges follows, so these edits stay
                            // pending in the row state that DataSet.Copy carries into oDsUpdate.
                            drRows[i]["CUST_WEIGHTAGE"] = sTotalWgt;
                        }
                    }
                }
                // This is the per-row pass. Each row's messages build up in EWI, and invalid LOV
                // names are collected in sMandCountWrench.
                for (int i = 0; i < oDsExcelData.Tables[0].Rows.Count; i++)
                {
                    // The progress bar advances by one for each row. This assumes its Maximum
                    // leaves room for the row count.
                    pgrsBar1.Value = pgrsBar1.Value + 1;
                    // The list of invalid LOV fields is reset for each row, so that one row's
                    // errors do not carry into the next.
                    sMandCountWrench = string.Empty;
                    // Both lookup arrays are cleared at the start of each row. Every block that
                    // reads them assigns them first.
                    arrFields = null;
                    arrWrenchField = null;
                    // TASK_ID must be present and integer-convertible in every row. Otherwise the
                    // outer catch ends the whole run.
                    iTaskID = Convert.ToInt32(oDsExcelData.Tables[0].Rows[i]["TASK_ID"].ToString());
                    // Errors in the early and late date blocks are swallowed here, so a bad value
                    // in those columns is left unchanged and is not reported in EWI.
                    try
                    {
                        //Date Validations has been coded specifically to avoid conflict.


                        if (oDsExcelData.Tables[0].Columns.Contains("EARLY_START_DATE"))
                        {
                            // Both sides of the || test the same thing, so the condition is true
                            // even for an empty value. The inner check on sDateValue is what
                            // actually skips blanks.
                            if (oDsExcelData.Tables[0].Rows[i]["EARLY_START_DATE"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["EARLY_START_DATE"].ToString() != "")
                            {
                                sDateValue = oDsExcelData.Tables[0].Rows[i]["EARLY_START_DATE"].ToString();
                                // DBNull.ToString() gives an empty string, so a null cell stops
                                // here in the same way as a blank one.
                                if (sDateValue != "")
                                {

                                    // Starts at -1, so that only an explicit success result from
                                    // ValidateDate lets the value through to ForceFormat.
                                    int iRet = -1;
                                    string sFormat = string.Empty;
                                    // starting  to validate date formats
                                    if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0 && oDsWrenchFields.Tables[0].Rows.Count > 0)
                                    {
                                        // The expected input format for the column comes from the
                                        // field-mapping table. If it is not found, an empty format
                                        // is passed to ValidateDate.
                                        if (oDsWrenchFields.Tables[0].Columns.Contains("ORGINAL") && oDsWrenchFields.Tables[0].Columns.Contains("Field"))
                                        {
                                            // The mapping table is searched by the column's own
                                            // name. If several rows match, the Field value of the
                                            // first one is used as the format.
                                            arrWrenchField = oDsWrenchFields.Tables[0].Select("ORGINAL='EARLY_START_DATE'");
                                            if (arrWrenchField != null && arrWrenchField.Length > 0)
                                            {
                                                sFormat = arrWrenchField[0]["Field"].ToString();
                                            }
                                        }
                                    }

                                    // ValidateDate can rewrite sDateValue through ref before
                                    // ForceFormat parses it.
                                    iRet = oTools.ValidateDate(ref sDateValue, sFormat, ref sErr);
                                    if (iRet == 1 && sErr.Length == 0)
                                    {
                                        // In the four early and late blocks, neither a failed
                                        // ValidateDate nor a false ForceFormat has an else branch.
                                        // The cell keeps its original text, and nothing is added
                                        // to EWI.
                                        if (oFormatter.ForceFormat(sDateValue, ref dtRetDate, ref sErr))
                                        {
                                            // A value that falls on the project start date at
                                            // exactly midnight is passed to
                                            // ValidateDateWithProjectStartDate, which may change
                                            // its time. Comparing via Date.ToString() ignores the
                                            // time of day.
                                            if (dtRetDate.Date.ToString() == dtRuleFrom.Date.ToString() && (dtRetDate.Hour == 0 && dtRetDate.Minute == 0))
                                            {
                                                // ValidateDateWithProjectStartDate receives
                                                // dtRuleFrom and the iOrderId member, and it may
                                                // replace dtRetDate through ref before the value is
                                                // written back.
                                                ValidateDateWithProjectStartDate(ref dtRetDate, dtRuleFrom, iOrderId);
                                            }

                                            // The date is stored as text in a fixed en-US
                                            // "yyyy-MM-dd  HH:mm:ss" pattern, which has two
                                            // spaces, so that later steps see one layout whatever
                                            // the machine culture is.
                                            oDsExcelData.Tables[0].Rows[i]["EARLY_START_DATE"] = dtRetDate.ToString(sDateFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                    }
                                }
                            }
                        }

                        // Although this is a finish column, EARLY_FINISH_DATE is compared below
                        // with the project start date dtRuleFrom and adjusted by
                        // ValidateDateWithProjectStartDate, not with dtRuleTo.
                        if (oDsExcelData.Tables[0].Columns.Contains("EARLY_FINISH_DATE"))
                        {
                            if (oDsExcelData.Tables[0].Rows[i]["EARLY_FINISH_DATE"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["EARLY_FINISH_DATE"].ToString() != "")
                            {
                                sDateValue = oDsExcelData.Tables[0].Rows[i]["EARLY_FINISH_DATE"].ToString();
                                if (sDateValue != "")
                                {

                                    int iRet = -1;
                                    string sFormat = string.Empty;
                                    // starting  to validate date formats
                                    if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0 && oDsWrenchFields.Tables[0].Rows.Count > 0)
                                    {
                                        if (oDsWrenchFields.Tables[0].Columns.Contains("ORGINAL") && oDsWrenchFields.Tables[0].Columns.Contains("Field"))
                                        {
                                            arrWrenchField = oDsWrenchFields.Tables[0].Select("ORGINAL='EARLY_FINISH_DATE'");
                                            if (arrWrenchField != null && arrWrenchField.Length > 0)
                                            {
                                                sFormat = arrWrenchField[0]["Field"].ToString();
                                            }
                                        }
                                    }

                                    iRet = oTools.ValidateDate(ref sDateValue, sFormat, ref sErr);
                                    if (iRet == 1 && sErr.Length == 0)
                                    {

                                        if (oFormatter.ForceFormat(sDateValue, ref dtRetDate, ref sErr))
                                        {
                                            if (dtRetDate.Date.ToString() == dtRuleFrom.Date.ToString() && (dtRetDate.Hour == 0 && dtRetDate.Minute == 0))
                                            {
                                                ValidateDateWithProjectStartDate(ref dtRetDate, dtRuleFrom, iOrderId);
                                            }

                                            oDsExcelData.Tables[0].Rows[i]["EARLY_FINISH_DATE"] = dtRetDate.ToString(sDateFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                    }
                                }
                            }
                        }

                        if (oDsExcelData.Tables[0].Columns.Contains("LATE_START_DATE"))
                        {
                            if (oDsExcelData.Tables[0].Rows[i]["LATE_START_DATE"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["LATE_START_DATE"].ToString() != "")
                            {
                                sDateValue = oDsExcelData.Tables[0].Rows[i]["LATE_START_DATE"].ToString();
                                if (sDateValue != "")
                                {

                                    int iRet = -1;
                                    string sFormat = string.Empty;
                                    // starting  to validate date formats
                                    if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0 && oDsWrenchFields.Tables[0].Rows.Count > 0)
                                    {
                                        if (oDsWrenchFields.Tables[0].Columns.Contains("ORGINAL") && oDsWrenchFields.Tables[0].Columns.Contains("Field"))
                                        {
                                            arrWrenchField = oDsWrenchFields.Tables[0].Select("ORGINAL='LATE_START_DATE'");
                                            if (arrWrenchField != null && arrWrenchField.Length > 0)
                                            {
                                                sFormat = arrWrenchField[0]["Field"].ToString();
                                            }
                                        }
                                    }

                                    iRet = oTools.ValidateDate(ref sDateValue, sFormat, ref sErr);
                                    if (iRet == 1 && sErr.Length == 0)
                                    {
                                        if (oFormatter.ForceFormat(sDateValue, ref dtRetDate, ref sErr))
                                        {
                                            if (dtRetDate.Date.ToString() == dtRuleFrom.Date.ToString() && (dtRetDate.Hour == 0 && dtRetDate.Minute == 0))
                                            {
                                                ValidateDateWithProjectStartDate(ref dtRetDate, dtRuleFrom, iOrderId);
                                            }

                                            oDsExcelData.Tables[0].Rows[i]["LATE_START_DATE"] = dtRetDate.ToString(sDateFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                    }
                                }
                            }
                        }

                        // LATE_FINISH_DATE, like EARLY_FINISH_DATE, is adjusted against
                        // dtRuleFrom. The finish columns handled after the silent block use
                        // dtRuleTo instead.
                        if (oDsExcelData.Tables[0].Columns.Contains("LATE_FINISH_DATE"))
                        {
                            if (oDsExcelData.Tables[0].Rows[i]["LATE_FINISH_DATE"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["LATE_FINISH_DATE"].ToString() != "")
                            {
                                sDateValue = oDsExcelData.Tables[0].Rows[i]["LATE_FINISH_DATE"].ToString();
                                if (sDateValue != "")
                                {

                                    int iRet = -1;
                                    string sFormat = string.Empty;
                                    // starting  to validate date formats
                                    if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0 && oDsWrenchFields.Tables[0].Rows.Count > 0)
                                    {
                                        if (oDsWrenchFields.Tables[0].Columns.Contains("ORGINAL") && oDsWrenchFields.Tables[0].Columns.Contains("Field"))
                                        {
                                            arrWrenchField = oDsWrenchFields.Tables[0].Select("ORGINAL='LATE_FINISH_DATE'");
                                            if (arrWrenchField != null && arrWrenchField.Length > 0)
                                            {
                                                sFormat = arrWrenchField[0]["Field"].ToString();
                                            }
                                        }
                                    }

                                    iRet = oTools.ValidateDate(ref sDateValue, sFormat, ref sErr);
                                    if (iRet == 1 && sErr.Length == 0)
                                    {
                                        if (oFormatter.ForceFormat(sDateValue, ref dtRetDate, ref sErr))
                                        {
                                            if (dtRetDate.Date.ToString() == dtRuleFrom.Date.ToString() && (dtRetDate.Hour == 0 && dtRetDate.Minute == 0))
                                            {
                                                ValidateDateWithProjectStartDate(ref dtRetDate, dtRuleFrom, iOrderId);
                                            }
                                            oDsExcelData.Tables[0].Rows[i]["LATE_FINISH_DATE"] = dtRetDate.ToString(sDateFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                    }
                                }
                            }
                        }

                    }
                    catch
                    {
                    }


                    // From this point, date blocks are outside the silent try. A failed parse
                    // appends a message to EWI when that column exists.
                    if (oDsExcelData.Tables[0].Columns.Contains("SCH_START_DATE"))
                    {
                        // A sheet without this column skips the block entirely. A sheet that has
                        // it but has no EWI column still gets the value rewritten on success, but
                        // the failure text is dropped.
                        if (oDsExcelData.Tables[0].Rows[i]["SCH_START_DATE"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["SCH_START_DATE"].ToString() != "")
                        {
                            sDateValue = oDsExcelData.Tables[0].Rows[i]["SCH_START_DATE"].ToString();
                            if (sDateValue != "")
                            {

                                int iRet = -1;
                                string sFormat = string.Empty;
                                // starting  to validate date formats
                                if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0 && oDsWrenchFields.Tables[0].Rows.Count > 0)
                                {
                                    if (oDsWrenchFields.Tables[0].Columns.Contains("ORGINAL") && oDsWrenchFields.Tables[0].Columns.Contains("Field"))
                                    {
                                        arrWrenchField = oDsWrenchFields.Tables[0].Select("ORGINAL='SCH_START_DATE'");
                                        if (arrWrenchField != null && arrWrenchField.Length > 0)
                                        {
                                            sFormat = arrWrenchField[0]["Field"].ToString();
                                        }
                                    }
                                }

                                // As with the early and late dates, the format comes from
                                // oDsWrenchFields. sFormat stays empty when no mapping row exists
                                // for SCH_START_DATE.
                                iRet = oTools.ValidateDate(ref sDateValue, sFormat, ref sErr);
                                if (iRet == 1 && sErr.Length == 0)
                                {
                                    if (oFormatter.ForceFormat(sDateValue, ref dtRetDate, ref sErr))
                                    {
                                        if (dtRetDate.Date.ToString() == dtRuleFrom.Date.ToString() && (dtRetDate.Hour == 0 && dtRetDate.Minute == 0))
                                        {
                                            ValidateDateWithProjectStartDate(ref dtRetDate, dtRuleFrom, iOrderId);
                                        }

                                        oDsExcelData.Tables[0].Rows[i]["SCH_START_DATE"] = dtRetDate.ToString(sDateFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        // When ForceFormat fails after validation has passed, a
                                        // generic message (M_9449) is used rather than sErr.
                                        if (sDateValue.Length > 0 && sErr.Length > 0)
                                        {
                                            // Each message is prefixed with one space. A row that
                                            // fails two date columns therefore carries both texts
                                            // in EWI, separated by spaces, with a leading space.
                                            if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                                oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + WMsg.MsgManager.GetMessage("M_9449");
                                        }
                                    }                                    
                                }
                                else
                                {
                                    // When ValidateDate fails, its own sErr text is appended.
                                    if (sDateValue.Length > 0 && sErr.Length > 0)
                                    {
                                        // Here the text that ValidateDate left in sErr is shown,
                                        // so its wording decides what the user reads for this
                                        // column.
                                        if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                            oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }

                    if (oDsExcelData.Tables[0].Columns.Contains("SCH_FINISH_DATE"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["SCH_FINISH_DATE"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["SCH_FINISH_DATE"].ToString() != "")
                        {
                            sDateValue = oDsExcelData.Tables[0].Rows[i]["SCH_FINISH_DATE"].ToString();
                            if (sDateValue != "")
                            {
                                
                                int iRet = -1;
                                string sFormat = string.Empty;
                                // starting  to validate date formats
                                if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0 && oDsWrenchFields.Tables[0].Rows.Count > 0)
                                {
                                    if (oDsWrenchFields.Tables[0].Columns.Contains("ORGINAL") && oDsWrenchFields.Tables[0].Columns.Contains("Field"))
                                    {
                                        arrWrenchField = oDsWrenchFields.Tables[0].Select("ORGINAL='SCH_FINISH_DATE'");
                                        if (arrWrenchField != null && arrWrenchField.Length > 0)
                                        {
                                            sFormat = arrWrenchField[0]["Field"].ToString();
                                        }
                                    }
                                }

                                iRet = oTools.ValidateDate(ref sDateValue, sFormat, ref sErr);
                                if (iRet == 1 && sErr.Length == 0)
                                {
                                    if (oFormatter.ForceFormat(sDateValue, ref dtRetDate, ref sErr))
                                    {
                                        // Finish-type dates are compared with the project end
                                        // date. At midnight on that day,
                                        // ValidateDateWithProjectEndDate may adjust them.
                                        if (dtRetDate.Date.ToString() == dtRuleTo.Date.ToString() && (dtRetDate.Hour == 0 && dtRetDate.Minute == 0))
                                        {
                                            ValidateDateWithProjectEndDate(ref dtRetDate, dtRuleTo, iOrderId);
                                        }
                                        oDsExcelData.Tables[0].Rows[i]["SCH_FINISH_DATE"] = dtRetDate.ToString(sDateFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        if (sDateValue.Length > 0 && sErr.Length > 0)
                                        {
                                            if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                                oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + WMsg.MsgManager.GetMessage("M_9449");
                                        }
                                    }
                                }
                                else
                                {
                                    if (sDateValue.Length > 0 && sErr.Length > 0)
                                    {
                                        if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                            oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }

                    // For Actual Start, Actual Finish, Internal Start, Internal Finish, Constraint
                    // Start and Constraint Finish, oDsWrenchFields is not consulted at all.
                    if (oDsExcelData.Tables[0].Columns.Contains("Actual Start"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["Actual Start"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["Actual Start"].ToString() != "")
                        {
                            sDateValue = oDsExcelData.Tables[0].Rows[i]["Actual Start"].ToString();
                            if (sDateValue != "")
                            {

                                int iRet = -1;
                                string sFormat = string.Empty;

                                // For these columns, the column's own header is passed as the
                                // format argument instead of a value looked up in the mapping
                                // table.
                                sFormat = "Actual Start";
                                iRet = oTools.ValidateDate(ref sDateValue, sFormat, ref sErr);

                                if (iRet == 1 && sErr.Length == 0)
                                {
                                    // Actual Start is adjusted against the project start date.
                                    // Actual Finish below uses the project end date dtRuleTo.
                                    if (oFormatter.ForceFormat(sDateValue, ref dtRetDate, ref sErr))
                                    {
                                        if (dtRetDate.Date.ToString() == dtRuleFrom.Date.ToString() && (dtRetDate.Hour == 0 && dtRetDate.Minute == 0))
                                        {
                                            ValidateDateWithProjectStartDate(ref dtRetDate, dtRuleFrom, iOrderId);
                                        }

                                        oDsExcelData.Tables[0].Rows[i]["Actual Start"] = dtRetDate.ToString(sDateFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        if (sDateValue.Length > 0 && sErr.Length > 0)
                                        {
                                            if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                                oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + WMsg.MsgManager.GetMessage("M_9449");
                                        }
                                    }                                    
                                }
                                else
                                {
                                    if (sDateValue.Length > 0 && sErr.Length > 0)
                                    {
                                        if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                            oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }
                    if (oDsExcelData.Tables[0].Columns.Contains("Actual Finish"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["Actual Finish"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["Actual Finish"].ToString() != "")
                        {
                            sDateValue = oDsExcelData.Tables[0].Rows[i]["Actual Finish"].ToString();
                            if (sDateValue != "")
                            {

                                int iRet = -1;
                                string sFormat = string.Empty;

                                sFormat = "Actual Finish";
                                iRet = oTools.ValidateDate(ref sDateValue, sFormat, ref sErr);
                                if (iRet == 1 && sErr.Length == 0)
                                {
                                    if (oFormatter.ForceFormat(sDateValue, ref dtRetDate, ref sErr))
                                    {
                                        if (dtRetDate.Date.ToString() == dtRuleTo.Date.ToString() && (dtRetDate.Hour == 0 && dtRetDate.Minute == 0))
                                        {
                                            ValidateDateWithProjectEndDate(ref dtRetDate, dtRuleTo, iOrderId);
                                        }
                                        oDsExcelData.Tables[0].Rows[i]["Actual Finish"] = dtRetDate.ToString(sDateFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        if (sDateValue.Length > 0 && sErr.Length > 0)
                                        {
                                            if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                                oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + WMsg.MsgManager.GetMessage("M_9449");
                                        }
                                    }
                                }
                                else
                                {
                                    if (sDateValue.Length > 0 && sErr.Length > 0)
                                    {
                                        if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                            oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }

                    if (oDsExcelData.Tables[0].Columns.Contains("Internal Start"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["Internal Start"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["Internal Start"].ToString() != "")
                        {
                            sDateValue = oDsExcelData.Tables[0].Rows[i]["Internal Start"].ToString();
                            if (sDateValue != "")
                            {

                                int iRet = -1;
                                string sFormat = string.Empty;

                                sFormat = "Internal Start";
                                iRet = oTools.ValidateDate(ref sDateValue, sFormat, ref sErr);
                                if (iRet == 1 && sErr.Length == 0)
                                {
                                    if (oFormatter.ForceFormat(sDateValue, ref dtRetDate, ref sErr))
                                    {
                                        if (dtRetDate.Date.ToString() == dtRuleFrom.Date.ToString() && (dtRetDate.Hour == 0 && dtRetDate.Minute == 0))
                                        {
                                            ValidateDateWithProjectStartDate(ref dtRetDate, dtRuleFrom, iOrderId);
                                        }
                                        oDsExcelData.Tables[0].Rows[i]["Internal Start"] = dtRetDate.ToString(sDateFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        if (sDateValue.Length > 0 && sErr.Length > 0)
                                        {
                                            if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                                oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + WMsg.MsgManager.GetMessage("M_9449");
                                        }
                                    }                                    
                                }
                                else
                                {
                                    if (sDateValue.Length > 0 && sErr.Length > 0)
                                    {
                                        if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                            oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }

                    // Internal Finish is compared with dtRuleTo, matching the other finish columns
                    // handled outside the silent block.
                    if (oDsExcelData.Tables[0].Columns.Contains("Internal Finish"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["Internal Finish"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["Internal Finish"].ToString() != "")
                        {
                            sDateValue = oDsExcelData.Tables[0].Rows[i]["Internal Finish"].ToString();
                            if (sDateValue != "")
                            {

                                int iRet = -1;
                                string sFormat = string.Empty;

                                sFormat = "Internal Finish";
                                iRet = oTools.ValidateDate(ref sDateValue, sFormat, ref sErr);
                                if (iRet == 1 && sErr.Length == 0)
                                {
                                    if (oFormatter.ForceFormat(sDateValue, ref dtRetDate, ref sErr))
                                    {
                                        if (dtRetDate.Date.ToString() == dtRuleTo.Date.ToString() && (dtRetDate.Hour == 0 && dtRetDate.Minute == 0))
                                        {
                                            ValidateDateWithProjectEndDate(ref dtRetDate, dtRuleTo, iOrderId);
                                        }
                                        oDsExcelData.Tables[0].Rows[i]["Internal Finish"] = dtRetDate.ToString(sDateFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        if (sDateValue.Length > 0 && sErr.Length > 0)
                                        {
                                            if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                                oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + WMsg.MsgManager.GetMessage("M_9449");
                                        }
                                    }
                                }
                                else
                                {
                                    if (sDateValue.Length > 0 && sErr.Length > 0)
                                    {
                                        if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                            oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }

                    // PLAN_START_DATE goes back to the mapping-table lookup for its format, like
                    // SCH_START_DATE, and is compared with dtRuleFrom.
                    if (oDsExcelData.Tables[0].Columns.Contains("PLAN_START_DATE"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["PLAN_START_DATE"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["PLAN_START_DATE"].ToString() != "")
                        {
                            sDateValue = oDsExcelData.Tables[0].Rows[i]["PLAN_START_DATE"].ToString();
                            if (sDateValue != "")
                            {

                                int iRet = -1;
                                string sFormat = string.Empty;
                                // starting  to validate date formats
                                if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0 && oDsWrenchFields.Tables[0].Rows.Count > 0)
                                {
                                    if (oDsWrenchFields.Tables[0].Columns.Contains("ORGINAL") && oDsWrenchFields.Tables[0].Columns.Contains("Field"))
                                    {
                                        arrWrenchField = oDsWrenchFields.Tables[0].Select("ORGINAL='PLAN_START_DATE'");
                                        if (arrWrenchField != null && arrWrenchField.Length > 0)
                                        {
                                            sFormat = arrWrenchField[0]["Field"].ToString();
                                        }
                                    }
                                }

                                iRet = oTools.ValidateDate(ref sDateValue, sFormat, ref sErr);
                                if (iRet == 1 && sErr.Length == 0)
                                {
                                    if (oFormatter.ForceFormat(sDateValue, ref dtRetDate, ref sErr))
                                    {
                                        if (dtRetDate.Date.ToString() == dtRuleFrom.Date.ToString() && (dtRetDate.Hour == 0 && dtRetDate.Minute == 0))
                                        {
                                            ValidateDateWithProjectStartDate(ref dtRetDate, dtRuleFrom, iOrderId);
                                        }

                                        oDsExcelData.Tables[0].Rows[i]["PLAN_START_DATE"] = dtRetDate.ToString(sDateFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        if (sDateValue.Length > 0 && sErr.Length > 0)
                                        {
                                            if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                                oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + WMsg.MsgManager.GetMessage("M_9449");
                                        }
                                    }
                                }
                                else
                                {
                                    if (sDateValue.Length > 0 && sErr.Length > 0)
                                    {
                                        if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                            oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }

                    // PLAN_FINISH_DATE takes its format from the mapping table and is checked
                    // against the project end date dtRuleTo.
                    if (oDsExcelData.Tables[0].Columns.Contains("PLAN_FINISH_DATE"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["PLAN_FINISH_DATE"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["PLAN_FINISH_DATE"].ToString() != "")
                        {
                            sDateValue = oDsExcelData.Tables[0].Rows[i]["PLAN_FINISH_DATE"].ToString();
                            if (sDateValue != "")
                            {

                                int iRet = -1;
                                string sFormat = string.Empty;
                                // starting  to validate date formats
                                if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0 && oDsWrenchFields.Tables[0].Rows.Count > 0)
                                {
                                    if (oDsWrenchFields.Tables[0].Columns.Contains("ORGINAL") && oDsWrenchFields.Tables[0].Columns.Contains("Field"))
                                    {
                                        arrWrenchField = oDsWrenchFields.Tables[0].Select("ORGINAL='PLAN_FINISH_DATE'");
                                        if (arrWrenchField != null && arrWrenchField.Length > 0)
                                        {
                                            sFormat = arrWrenchField[0]["Field"].ToString();
                                        }
                                    }
                                }

                                iRet = oTools.ValidateDate(ref sDateValue, sFormat, ref sErr);
                                if (iRet == 1 && sErr.Length == 0)
                                {
                                    if (oFormatter.ForceFormat(sDateValue, ref dtRetDate, ref sErr))
                                    {
                                        if (dtRetDate.Date.ToString() == dtRuleTo.Date.ToString() && (dtRetDate.Hour == 0 && dtRetDate.Minute == 0))
                                        {
                                            ValidateDateWithProjectEndDate(ref dtRetDate, dtRuleTo, iOrderId);
                                        }
                                        oDsExcelData.Tables[0].Rows[i]["PLAN_FINISH_DATE"] = dtRetDate.ToString(sDateFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        if (sDateValue.Length > 0 && sErr.Length > 0)
                                        {
                                            if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                                oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + WMsg.MsgManager.GetMessage("M_9449");
                                        }
                                    }                                    
                                }
                                else
                                {
                                    if (sDateValue.Length > 0 && sErr.Length > 0)
                                    {
                                        if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                            oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }
                    if (oDsExcelData.Tables[0].Columns.Contains("DOC_CREATED_ON"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["DOC_CREATED_ON"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["DOC_CREATED_ON"].ToString() != "")
                        {
                            sDateValue = oDsExcelData.Tables[0].Rows[i]["DOC_CREATED_ON"].ToString();
                            if (sDateValue != "")
                            {

                                int iRet = -1;
                                string sFormat = string.Empty;
                                // starting  to validate date formats
                                if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0 && oDsWrenchFields.Tables[0].Rows.Count > 0)
                                {
                                    if (oDsWrenchFields.Tables[0].Columns.Contains("ORGINAL") && oDsWrenchFields.Tables[0].Columns.Contains("Field"))
                                    {
                                        arrWrenchField = oDsWrenchFields.Tables[0].Select("ORGINAL='DOC_CREATED_ON'");
                                        if (arrWrenchField != null && arrWrenchField.Length > 0)
                                        {
                                            sFormat = arrWrenchField[0]["Field"].ToString();
                                        }
                                    }
                                }

                                iRet = oTools.ValidateDate(ref sDateValue, sFormat, ref sErr);
                                if (iRet == 1 && sErr.Length == 0)
                                {
                                    if (oFormatter.ForceFormat(sDateValue, ref dtRetDate, ref sErr))
                                    {
                                        // Creation and interface dates are normalised without any
                                        // adjustment against the project start or end.
                                        oDsExcelData.Tables[0].Rows[i]["DOC_CREATED_ON"] = dtRetDate.ToString(sDateFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        if (sDateValue.Length > 0 && sErr.Length > 0)
                                        {
                                            if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                                oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + WMsg.MsgManager.GetMessage("M_9449");
                                        }
                                    }
                                }
                                else
                                {
                                    if (sDateValue.Length > 0 && sErr.Length > 0)
                                    {
                                        if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                            oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }

                    // INTRFDATE and INTRSDATE follow the same path as DOC_CREATED_ON: mapped
                    // format, ValidateDate, ForceFormat, then a write-back with no comparison
                    // against dtRuleFrom or dtRuleTo.
                    if (oDsExcelData.Tables[0].Columns.Contains("INTRFDATE"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["INTRFDATE"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["INTRFDATE"].ToString() != "")
                        {
                            sDateValue = oDsExcelData.Tables[0].Rows[i]["INTRFDATE"].ToString();
                            if (sDateValue != "")
                            {

                                int iRet = -1;
                                string sFormat = string.Empty;
                                // starting  to validate date formats
                                if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0 && oDsWrenchFields.Tables[0].Rows.Count > 0)
                                {
                                    if (oDsWrenchFields.Tables[0].Columns.Contains("ORGINAL") && oDsWrenchFields.Tables[0].Columns.Contains("Field"))
                                    {
                                        arrWrenchField = oDsWrenchFields.Tables[0].Select("ORGINAL='INTRFDATE'");
                                        if (arrWrenchField != null && arrWrenchField.Length > 0)
                                        {
                                            sFormat = arrWrenchField[0]["Field"].ToString();
                                        }
                                    }
                                }

                                iRet = oTools.ValidateDate(ref sDateValue, sFormat, ref sErr);
                                if (iRet == 1 && sErr.Length == 0)
                                {
                                    if (oFormatter.ForceFormat(sDateValue, ref dtRetDate, ref sErr))
                                    {
                                        oDsExcelData.Tables[0].Rows[i]["INTRFDATE"] = dtRetDate.ToString(sDateFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        if (sDateValue.Length > 0 && sErr.Length > 0)
                                        {
                                            if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                                oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + WMsg.MsgManager.GetMessage("M_9449");
                                        }
                                    }
                                }
                                else
                                {
                                    if (sDateValue.Length > 0 && sErr.Length > 0)
                                    {
                                        if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                            oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }

                    if (oDsExcelData.Tables[0].Columns.Contains("INTRSDATE"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["INTRSDATE"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["INTRSDATE"].ToString() != "")
                        {
                            sDateValue = oDsExcelData.Tables[0].Rows[i]["INTRSDATE"].ToString();
                            if (sDateValue != "")
                            {

                                int iRet = -1;
                                string sFormat = string.Empty;
                                // starting  to validate date formats
                                if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0 && oDsWrenchFields.Tables[0].Rows.Count > 0)
                                {
                                    if (oDsWrenchFields.Tables[0].Columns.Contains("ORGINAL") && oDsWrenchFields.Tables[0].Columns.Contains("Field"))
                                    {
                                        arrWrenchField = oDsWrenchFields.Tables[0].Select("ORGINAL='INTRSDATE'");
                                        if (arrWrenchField != null && arrWrenchField.Length > 0)
                                        {
                                            sFormat = arrWrenchField[0]["Field"].ToString();
                                        }
                                    }
                                }

                                iRet = oTools.ValidateDate(ref sDateValue, sFormat, ref sErr);
                                if (iRet == 1 && sErr.Length == 0)
                                {
                                    if (oFormatter.ForceFormat(sDateValue, ref dtRetDate, ref sErr))
                                    {
                                        oDsExcelData.Tables[0].Rows[i]["INTRSDATE"] = dtRetDate.ToString(sDateFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        if (sDateValue.Length > 0 && sErr.Length > 0)
                                        {
                                            if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                                oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + WMsg.MsgManager.GetMessage("M_9449");
                                        }
                                    }
                                }
                                else
                                {
                                    if (sDateValue.Length > 0 && sErr.Length > 0)
                                    {
                                        if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                            oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }

                    // Constraint Start and Constraint Finish pass their own headers as the format.
                    // They are compared with dtRuleFrom and dtRuleTo respectively.
                    if (oDsExcelData.Tables[0].Columns.Contains("Constraint Start"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["Constraint Start"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["Constraint Start"].ToString() != "")
                        {
                            sDateValue = oDsExcelData.Tables[0].Rows[i]["Constraint Start"].ToString();
                            if (sDateValue != "")
                            {

                                int iRet = -1;
                                string sFormat = string.Empty;

                                sFormat = "Constraint Start";
                                iRet = oTools.ValidateDate(ref sDateValue, sFormat, ref sErr);
                                if (iRet == 1 && sErr.Length == 0)
                                {
                                    if (oFormatter.ForceFormat(sDateValue, ref dtRetDate, ref sErr))
                                    {
                                        if (dtRetDate.Date.ToString() == dtRuleFrom.Date.ToString() && (dtRetDate.Hour == 0 && dtRetDate.Minute == 0))
                                        {
                                            ValidateDateWithProjectStartDate(ref dtRetDate, dtRuleFrom, iOrderId);
                                        }
                                        oDsExcelData.Tables[0].Rows[i]["Constraint Start"] = dtRetDate.ToString(sDateFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        if (sDateValue.Length > 0 && sErr.Length > 0)
                                        {
                                            if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                                oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + WMsg.MsgManager.GetMessage("M_9449");
                                        }
                                    }
                                }
                                else
                                {
                                    if (sDateValue.Length > 0 && sErr.Length > 0)
                                    {
                                        if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                            oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }

                    if (oDsExcelData.Tables[0].Columns.Contains("Constraint Finish"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["Constraint Finish"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["Constraint Finish"].ToString() != "")
                        {
                            sDateValue = oDsExcelData.Tables[0].Rows[i]["Constraint Finish"].ToString();
                            if (sDateValue != "")
                            {

                                int iRet = -1;
                                string sFormat = string.Empty;

                                sFormat = "Constraint Finish";
                                iRet = oTools.ValidateDate(ref sDateValue, sFormat, ref sErr);
                                if (iRet == 1 && sErr.Length == 0)
                                {
                                    if (oFormatter.ForceFormat(sDateValue, ref dtRetDate, ref sErr))
                                    {
                                        if (dtRetDate.Date.ToString() == dtRuleTo.Date.ToString() && (dtRetDate.Hour == 0 && dtRetDate.Minute == 0))
                                        {
                                            ValidateDateWithProjectEndDate(ref dtRetDate, dtRuleTo, iOrderId);
                                        }
                                        oDsExcelData.Tables[0].Rows[i]["Constraint Finish"] = dtRetDate.ToString(sDateFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        if (sDateValue.Length > 0 && sErr.Length > 0)
                                        {
                                            if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                                oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + WMsg.MsgManager.GetMessage("M_9449");
                                        }
                                    }
                                }
                                else
                                {
                                    if (sDateValue.Length > 0 && sErr.Length > 0)
                                    {
                                        if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                            oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }

                    // Intermin_Date is normalised here and again further down. After the first
                    // pass, it is already in sDateFormat.
                    if (oDsExcelData.Tables[0].Columns.Contains("Intermin_Date"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["Intermin_Date"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["Intermin_Date"].ToString() != "")
                        {
                            sDateValue = oDsExcelData.Tables[0].Rows[i]["Intermin_Date"].ToString();
                            if (sDateValue != "")
                            {

                                int iRet = -1;
                                string sFormat = string.Empty;
                                // starting  to validate date formats
                                if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0 && oDsWrenchFields.Tables[0].Rows.Count > 0)
                                {
                                    if (oDsWrenchFields.Tables[0].Columns.Contains("ORGINAL") && oDsWrenchFields.Tables[0].Columns.Contains("Field"))
                                    {
                                        arrWrenchField = oDsWrenchFields.Tables[0].Select("ORGINAL='Intermin_Date'");
                                        if (arrWrenchField != null && arrWrenchField.Length > 0)
                                        {
                                            sFormat = arrWrenchField[0]["Field"].ToString();
                                        }
                                    }
                                }

                                iRet = oTools.ValidateDate(ref sDateValue, sFormat, ref sErr);
                                if (iRet == 1 && sErr.Length == 0)
                                {
                                    if (oFormatter.ForceFormat(sDateValue, ref dtRetDate, ref sErr))
                                    {
                                        // After this write, the second Intermin_Date pass further
                                        // down reads the already normalised text instead of the
                                        // sheet's original value.
                                        oDsExcelData.Tables[0].Rows[i]["Intermin_Date"] = dtRetDate.ToString(sDateFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        if (sDateValue.Length > 0 && sErr.Length > 0)
                                        {
                                            if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                                oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + WMsg.MsgManager.GetMessage("M_9449");
                                        }
                                    }
                                }
                                else
                                {
                                    if (sDateValue.Length > 0 && sErr.Length > 0)
                                    {
                                        if (oDsExcelData.Tables[0].Columns.Contains("EWI"))
                                            oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }
                    if (oDsExcelData.Tables[0].Columns.Contains("AREA_DESCRIPTION(AREA_CODE)"))
                    {
                        // The master lookup runs on the value after the 352-character cut applied
                        // earlier, so a shortened description is searched for with its "..."
                        // ending.
                        if (oDsExcelData.Tables[0].Rows[i]["AREA_DESCRIPTION(AREA_CODE)"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["AREA_DESCRIPTION(AREA_CODE)"].ToString() != "")
                        {
                            // This indexes Tables["ORDER_AREA"] by name. If that table is missing
                            // from oDsMastersClone, it throws and aborts the run.
                            if (oDsMastersClone != null && oDsMastersClone.Tables.Count > 0 && oDsMastersClone.Tables["ORDER_AREA"].Rows.Count > 0)
                            {
                                // The sheet value is escaped with CompileSQL so that it can be
                                // embedded in the Select filter string.
                                arrFields = oDsMastersClone.Tables["ORDER_AREA"].Select("[AREA_DESCRIPTION(AREA_CODE)] = '" +
                                    oTools.CompileSQL(oDsExcelData.Tables[0].Rows[i]["AREA_DESCRIPTION(AREA_CODE)"].ToString()) + "'");
                                // When no master row matches, the field is added to the
                                // invalid-LOV list rather than stopping the run.
                                if (arrFields.Length == 0)
                                {
                                    // The comma is added only when the list already has an entry,
                                    // so a single failure yields just "Area Description(Area
                                    // Code)" with no separator.
                                    if (sMandCountWrench.Length > 0) sMandCountWrench += ",";
                                    sMandCountWrench += "Area Description(Area Code)";
                                }
                            }
                        }
                    }
                    //System Area
                    if (oDsExcelData.Tables[0].Columns.Contains("SYSTEM_CODE"))
                    {
                        // This block indexes its master table by name, as the area check does. The
                        // same holds for TaskGeno, DocumentGenealogy, WF_TEAM_MST, WBSCode,
                        // RuleNames and UOM_MST below, so a missing table throws and ends the run.
                        if (oDsExcelData.Tables[0].Rows[i]["SYSTEM_CODE"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["SYSTEM_CODE"].ToString() != "")
                        {
                            if (oDsMastersClone != null && oDsMastersClone.Tables.Count > 0 &&
                                oDsMastersClone.Tables["OrderSystem"].Rows.Count > 0)
                            {
                                // CompileSQL prepares the sheet value before it is placed between
                                // the quotes of the filter text.
                                arrFields = oDsMastersClone.Tables["OrderSystem"].Select("SYSTEM_CODE='" +
                                oTools.CompileSQL(oDsExcelData.Tables[0].Rows[i]["SYSTEM_CODE"].ToString()) + "'");
                                if (arrFields.Length == 0)
                                {
                                    if (sMandCountWrench.Length > 0) sMandCountWrench += ",";
                                    sMandCountWrench += "System Code";
                                }
                            }
                        }
                    }

                    if (oDsExcelData.Tables[0].Columns.Contains("TASK_GENO_KEY"))
                    {
                        // An empty TASK_GENO_KEY drops to the else branch below. That branch is
                        // the only lookup in this loop that reports a missing value rather than an
                        // unmatched one.
                        if (oDsExcelData.Tables[0].Rows[i]["TASK_GENO_KEY"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["TASK_GENO_KEY"].ToString() != "")
                        {
                            if (oDsMastersClone != null && oDsMastersClone.Tables.Count > 0 &&
                                oDsMastersClone.Tables["TaskGeno"].Rows.Count > 0)
                            {
                                // The sheet holds the genealogy string. The matching master row
                                // supplies the GENO_KEY that is written into Genealogy Identifier.
                                arrFields = oDsMastersClone.Tables["TaskGeno"].Select("GENEALOGY_STRING='" +
                                oTools.CompileSQL(oDsExcelData.Tables[0].Rows[i]["TASK_GENO_KEY"].ToString()) + "'");
                                if (arrFields.Length == 0)
                                {
                                    if (sMandCountWrench.Length > 0) sMandCountWrench += ",";
                                    sMandCountWrench += "Task Genealogy";
                                }
                                else if (arrFields != null && arrFields.Length > 0)
                                {
                                    // On a match, the genealogy key is copied into "Genealogy
                                    // Identifier". The custom property check further down depends
                                    // on it.
                                    if (oDsExcelData.Tables[0].Columns.Contains("Genealogy Identifier"))
                                        oDsExcelData.Tables[0].Rows[i]["Genealogy Identifier"] = arrFields[0]["GENO_KEY"].ToString();
                                }
                            }
                        }
                        else if (oDsExcelData.Tables[0].Rows[i]["TASK_GENO_KEY"].ToString() == string.Empty || oDsExcelData.Tables[0].Rows[i]["TASK_GENO_KEY"].ToString() == "")
                        {
                            // An empty task genealogy is reported only when
                            // chkAcceptalldatefromExcel is checked. The message is written to EWI
                            // even if that column is absent.
                            if (chkAcceptalldatefromExcel.Checked) oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " Task Genealogy is Mandatory.";
                        }
                    }
                    // Document Genealogy is only checked for existence. Unlike task genealogy, no
                    // key is copied back, and an empty value is not reported.
                    if (oDsExcelData.Tables[0].Columns.Contains("Document Genealogy"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["Document Genealogy"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["Document Genealogy"].ToString() != "")
                        {
                            if (oDsMastersClone != null && oDsMastersClone.Tables.Count > 0 &&
                                oDsMastersClone.Tables["DocumentGenealogy"].Rows.Count > 0)
                            {
                                arrFields = oDsMastersClone.Tables["DocumentGenealogy"].Select("GENEALOGY_STRING='" +
                                oTools.CompileSQL(oDsExcelData.Tables[0].Rows[i]["Document Genealogy"].ToString()) + "'");
                                if (arrFields.Length == 0)
                                {
                                    if (sMandCountWrench.Length > 0) sMandCountWrench += ",";
                                    sMandCountWrench += "Document Genealogy";
                                }
                            }
                        }     
                    }
                    //Wf Team Master
                    if (oDsExcelData.Tables[0].Columns.Contains("WF_TEAM_NAME"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["WF_TEAM_NAME"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["WF_TEAM_NAME"].ToString() != "")
                        {
                            if (oDsMastersClone != null && oDsMastersClone.Tables.Count > 0 &&
                                oDsMastersClone.Tables["WF_TEAM_MST"].Rows.Count > 0)
                            {
                                arrFields = oDsMastersClone.Tables["WF_TEAM_MST"].Select("WF_TEAM_NAME ='" +
                                 oTools.CompileSQL(oDsExcelData.Tables[0].Rows[i]["WF_TEAM_NAME"].ToString()) + "'");
                                if (arrFields.Length == 0)
                                {
                                    if (sMandCountWrench.Length > 0) sMandCountWrench += ",";
                                    sMandCountWrench += "Workflow Team Name";
                                }
                            }
                        }
                    }

                    if (oDsExcelData.Tables[0].Columns.Contains("PARENT_WBS_CODE"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["PARENT_WBS_CODE"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["PARENT_WBS_CODE"].ToString() != "")
                        {
                            // PARENT_WBS_CODE is matched against the WBS_CODE column of the
                            // WBSCode master table.
                            if (oDsMastersClone != null && oDsMastersClone.Tables.Count > 0 && oDsMastersClone.Tables["WBSCode"].Rows.Count > 0)
                            {
                                arrFields = oDsMastersClone.Tables["WBSCode"].Select("WBS_CODE ='" +
                                 oTools.CompileSQL(oDsExcelData.Tables[0].Rows[i]["PARENT_WBS_CODE"].ToString()) + "'");
                                if (arrFields.Length == 0)
                                {
                                    if (sMandCountWrench.Length > 0) sMandCountWrench += ",";
                                    sMandCountWrench += "Parent WBS Level Code";
                                }
                            }
                        }
                    }
                    if (oDsExcelData.Tables[0].Columns.Contains("RuleSet Name"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["RuleSet Name"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["RuleSet Name"].ToString() != "")
                        {
                            // The filter below is built without CompileSQL; only single quotes are
                            // doubled. For example, A'B is searched for as 'A''B'.
                            if (oDsMastersClone != null && oDsMastersClone.Tables.Count > 0 && oDsMastersClone.Tables["RuleNames"].Rows.Count > 0)
                            {
                                // Quotes are doubled inline here instead of going through
                                // CompileSQL.
                                arrFields = oDsMastersClone.Tables["RuleNames"].Select("RULE_SET_NAME ='" + oDsExcelData.Tables[0].Rows[i]["RuleSet Name"].ToString().Replace("'", "''") + "'");
                                if (arrFields.Length == 0)
                                {
                                    if (sMandCountWrench.Length > 0) sMandCountWrench += ",";
                                    sMandCountWrench += "RuleSet Name";
                                }
                            }
                        }
                    }
                    if (oDsExcelData.Tables[0].Columns.Contains("PROGRESS_VALUE_TYPE_STRING"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["PROGRESS_VALUE_TYPE_STRING"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["PROGRESS_VALUE_TYPE_STRING"].ToString() != "")
                        {
                            sLovVal = oDsExcelData.Tables[0].Rows[i]["PROGRESS_VALUE_TYPE_STRING"].ToString();
                            // These are fixed option lists. Matching is exact and case-sensitive,
                            // so "date" is rejected.
                            switch (sLovVal)
                            {
                                // Only these four exact strings pass. Anything else, such as
                                // "Percent", adds "Progress Captured As" to the list.
                                case "Date":
                                case "Percentage":
                                case "Quantity":
                                case "Hybrid":
                                    break;
                                default:
                                    if (sMandCountWrench.Length > 0) sMandCountWrench += ",";
                                    sMandCountWrench += "Progress Captured As";
                                    break;
                            }
                        }     
                    }

                    if (oDsExcelData.Tables[0].Columns.Contains("BETA_INTERVAL_STRING"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["BETA_INTERVAL_STRING"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["BETA_INTERVAL_STRING"].ToString() != "")
                        {
                            // Interval accepts only "Weekly" or "Monthly", in exactly that case.
                            sLovVal = oDsExcelData.Tables[0].Rows[i]["BETA_INTERVAL_STRING"].ToString();
                            switch (sLovVal)
                            {
                                case "Weekly":
                                case "Monthly":
                                    break;
                                default:
                                    if (sMandCountWrench.Length > 0) sMandCountWrench += ",";
                                    sMandCountWrench += "Interval";
                                    break;
                            }
                        }     
                    }

                    if (oDsExcelData.Tables[0].Columns.Contains("BETA_DISTRIBUTION_TYPE_STRING"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["BETA_DISTRIBUTION_TYPE_STRING"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["BETA_DISTRIBUTION_TYPE_STRING"].ToString() != "")
                        {
                            sLovVal = oDsExcelData.Tables[0].Rows[i]["BETA_DISTRIBUTION_TYPE_STRING"].ToString();
                            switch (sLovVal)
                            {
                                // Distribution Type accepts only "Cumulative" or "Periodic".
                                case "Cumulative":
                                case "Periodic":
                                    break;
                                default:
                                    if (sMandCountWrench.Length > 0) sMandCountWrench += ",";
                                    sMandCountWrench += "Distribution Type";
                                    break;
                            }
                        }     
                    }

                    if (oDsExcelData.Tables[0].Columns.Contains("CONTRIBUTION_TOWARDS_STRING"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["CONTRIBUTION_TOWARDS_STRING"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["CONTRIBUTION_TOWARDS_STRING"].ToString() != "")
                        {
                            sLovVal = oDsExcelData.Tables[0].Rows[i]["CONTRIBUTION_TOWARDS_STRING"].ToString();
                            switch (sLovVal)
                            {
                                // Three values pass, including the two-word "Planned And Actual"
                                // with a capital A on "And" and on "Actual".
                                case "Actual":
                                case "Planned":
                                case "Planned And Actual":
                                    break;
                                default:
                                    if (sMandCountWrench.Length > 0) sMandCountWrench += ",";
                                    sMandCountWrench += "Progress Contribution Towards";
                                    break;
                            }
                        }     
                    }

                    if (oDsExcelData.Tables[0].Columns.Contains("IS_CUST_SCH"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["IS_CUST_SCH"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["IS_CUST_SCH"].ToString() != "")
                        {
                            // Customer Schedule needs upper-case "YES" or "NO". Values such as
                            // "Yes" or "Y" are listed as invalid.
                            sLovVal = oDsExcelData.Tables[0].Rows[i]["IS_CUST_SCH"].ToString();
                            switch (sLovVal)
                            {
                                case "YES":
                                case "NO":
                                    break;
                                default:
                                    if (sMandCountWrench.Length > 0) sMandCountWrench += ",";
                                    sMandCountWrench += "Customer Schedule";
                                    break;
                            }
                        }     
                    }

                    if (oDsExcelData.Tables[0].Columns.Contains("UOM_STRING"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["UOM_STRING"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["UOM_STRING"].ToString() != "")
                        {
                            if (oDsMastersClone != null && oDsMastersClone.Tables.Count > 0 &&
                                oDsMastersClone.Tables["UOM_MST"].Rows.Count > 0)
                            {
                                // Task UOM is matched against the UOM column of UOM_MST.
                                arrFields = oDsMastersClone.Tables["UOM_MST"].Select("UOM='" +
                                oTools.CompileSQL(oDsExcelData.Tables[0].Rows[i]["UOM_STRING"].ToString()) + "'");
                                if (arrFields.Length == 0)
                                {
                                    if (sMandCountWrench.Length > 0) sMandCountWrench += ",";
                                    sMandCountWrench += "Task UOM";
                                }
                            }
                        }
                    }

                    // By now, a value that parsed in the first pass is already in sDateFormat, so
                    // this pass parses the normalised text again.
                    if (oDsExcelData.Tables[0].Columns.Contains("Intermin_Date"))
                    {
                        if (oDsExcelData.Tables[0].Rows[i]["Intermin_Date"].ToString() != string.Empty || oDsExcelData.Tables[0].Rows[i]["Intermin_Date"].ToString() != "")
                        {
                            sDateValue = oDsExcelData.Tables[0].Rows[i]["Intermin_Date"].ToString();
                            if (sDateValue != "")
                            {

                                int iRet = -1;
                                string sFormat = string.Empty;
                                // starting  to validate date formats
                                if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0 && oDsWrenchFields.Tables[0].Rows.Count > 0)
                                {
                                    if (oDsWrenchFields.Tables[0].Columns.Contains("ORGINAL") && oDsWrenchFields.Tables[0].Columns.Contains("Field"))
                                    {
                                        arrWrenchField = oDsWrenchFields.Tables[0].Select("ORGINAL='Intermin_Date'");
                                        if (arrWrenchField != null && arrWrenchField.Length > 0)
                                        {
                                            sFormat = arrWrenchField[0]["Field"].ToString();
                                        }
                                    }
                                }

                                iRet = oTools.ValidateDate(ref sDateValue, sFormat, ref sErr);
                                if (iRet == 1 && sErr.Length == 0)
                                {
                                    if (oFormatter.ForceFormat(sDateValue, ref dtRetDate, ref sErr))
                                    {
                                        oDsExcelData.Tables[0].Rows[i]["Intermin_Date"] = dtRetDate.ToString(sDateFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        if (sDateValue.Length > 0 && sErr.Length > 0)
                                        {
                                            // Unlike the other date blocks, this pass adds a
                                            // message only if EWI does not already contain it. A
                                            // value that fails in both passes is therefore
                                            // reported once.
                                            if (oDsExcelData.Tables[0].Columns.Contains("EWI") && !oDsExcelData.Tables[0].Rows[i]["EWI"].ToString().Contains(WMsg.MsgManager.GetMessage("M_9449")))
                                                oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + WMsg.MsgManager.GetMessage("M_9449");
                                        }
                                    }
                                }
                                else
                                {
                                    if (sDateValue.Length > 0 && sErr.Length > 0)
                                    {
                                        if (oDsExcelData.Tables[0].Columns.Contains("EWI") && !oDsExcelData.Tables[0].Rows[i]["EWI"].ToString().Contains(sErr))
                                            oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }

                    // The interim check runs only when both a percentage and a date are given for
                    // the row.
                    if (oDsExcelData.Tables[0].Columns.Contains("Intermin_Percentage") && oDsExcelData.Tables[0].Columns.Contains("Intermin_Date"))
                    {
                        // Null cells give empty text through ToString. A row with either value
                        // missing skips all of the interim checks.
                        if (oDsExcelData.Tables[0].Rows[i]["Intermin_Percentage"].ToString() != "" && oDsExcelData.Tables[0].Rows[i]["Intermin_Date"].ToString() != "")
                        {
                            // Holds two stage queries, one for the upper bound and one for the
                            // lower bound, which are sent to GetData in one call.
                            string[] strArray = new string[2];
                            int iRuleId = 0;
                            Boolean IsVariable = false;     //getting current rule status with in the task
                            double dblStageCompletion = 0;
                            double dblUplimit = 0;
                            // The percentage must be numeric. A non-numeric value throws to the
                            // outer catch and stops all rows.
                            dblUplimit = Convert.ToDouble(oDsExcelData.Tables[0].Rows[i]["Intermin_Percentage"].ToString());
                            // The interim date is reformatted as en-US text with minute precision,
                            // so seconds are dropped, and it is parsed again for the current-date
                            // comparison below. A value that cannot be parsed throws to the outer
                            // catch.
                            string ActualFinishDate = Convert.ToDateTime(oDsExcelData.Tables[0].Rows[i]["Intermin_Date"].ToString()).ToString("dd-MMM-yyyy hh:mm tt", CultureInfo.CreateSpecificCulture("en-US"));
                            // The text from oWBSTools.GetDate is kept as CurrentDateTime and
                            // parsed with en-US rules in the date comparison below.
                            string CurrentDateTime = oWBSTools.GetDate();
                            // HasWorkFlow sets IsVariable and iRuleId. A result other than 1 skips
                            // the interim checks entirely.
                            if (HasWorkFlow(Convert.ToInt32(oDsExcelData.Tables[0].Rows[i]["TASK_ID"].ToString()), "TSK", ref IsVariable, ref iRuleId, ref sErr) == 1)
                            {
                                if (IsVariable)         //checking the workflow's state, whether its state is variable or dependant
                                {
                                    // This gets the lowest non-zero percentage among unfinished
                                    // stages, which is the upper bound.
                                    strArray[0] = @"*,   SELECT TOP 1 COMPLETION_PERCENTAGE 
                                                    FROM		WBS_TASK_RULES 
                                                    WHERE		TASK_ID=" + iTaskID + @"
		                                                    AND ACT_FINISH_DATE IS NULL 
		                                                    AND ISNULL(COMPLETION_PERCENTAGE,0)<>0 
                                                    ORDER BY COMPLETION_PERCENTAGE ASC";
                                    // This gets the highest non-zero percentage among finished
                                    // stages, which is the lower bound.
                                    strArray[1] = @"*,   SELECT TOP 1 COMPLETION_PERCENTAGE 
                                                    FROM		WBS_TASK_RULES 
                                                    WHERE		TASK_ID=" + iTaskID + @"
		                                                    AND ACT_FINISH_DATE IS NOT NULL 
		                                                    AND ISNULL(COMPLETION_PERCENTAGE,0)<>0 
                                                    ORDER BY COMPLETION_PERCENTAGE DESC";

                                    // A GetData failure throws and ends the whole validation, not
                                    // just this row.
                                    if (oTools.GetData(oTools.Native, strArray, ref dsWorkFlowRecords, ref sErr) < 1) throw new ApplicationException(sErr);

                                    // If the task has no unfinished stage with a non-zero
                                    // percentage, table 0 is empty and no interim message is
                                    // written for the row.
                                    if (dsWorkFlowRecords != null && dsWorkFlowRecords.Tables.Count > 0 && dsWorkFlowRecords.Tables[0].Rows.Count > 0)
                                    {
                                        

                                        double dblUpLimitValue = 0;
                                        double dblDownLimitValue = 0;

                                        // Example: if the unfinished stages hold 60 and 80 and the
                                        // finished ones hold 20 and 30, the bounds are 60 and 30.
                                        // An input of 60 or more reports a maximum of 59.9. An
                                        // input of 30 or less reports a minimum of 30.1. An input
                                        // of 45 goes on to the date check.
                                        dblUpLimitValue = Convert.ToDouble(dsWorkFlowRecords.Tables[0].Rows[0]["COMPLETION_PERCENTAGE"].ToString());
                                        // Tables[1] is read only when it has rows. A task with
                                        // no finished stages keeps a lower bound of 0.
                                        if (dsWorkFlowRecords.Tables.Count > 1 && dsWorkFlowRecords.Tables[1].Rows.Count > 0)
                                            dblDownLimitValue = Convert.ToDouble(dsWorkFlowRecords.Tables[1].Rows[0]["COMPLETION_PERCENTAGE"].ToString());
                                        //Condition to check whether the intermidiate percentage is given greater than or equal to the upper limits.
                                        if (dblUplimit > dblUpLimitValue || dblUplimit == dblUpLimitValue)
                                        {
                                            dblStageCompletion = dblUpLimitValue - 0.1;
                                            // This message starts with a full stop instead of a
                                            // space, so it reads ". The stage has attained..."
                                            // after any earlier text.
                                            oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + ". The stage has attained maximum interim percentage. Maximum possible value is : " + dblStageCompletion;
                                        }
                                        //Condition to check whether the intermidiate percentage is given less than or equal to the lower limits.
                                        else if (dblUplimit < dblDownLimitValue || dblUplimit == dblDownLimitValue)
                                        {
                                            dblStageCompletion = dblDownLimitValue + 0.1;
                                            oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " The interim percentage must be greater than the completed stage percentage. Minimum possible value is : " + dblStageCompletion;
                                        }
                                        //Condition to check whether the actual finish date is greater than current system date.
                                        else if (Convert.ToDateTime(ActualFinishDate, CultureInfo.CreateSpecificCulture("en-US")) > Convert.ToDateTime(CurrentDateTime, CultureInfo.CreateSpecificCulture("en-US")))
                                        {
                                            // Reached only when the percentage lies strictly
                                            // between the two bounds. The interim date, at minute
                                            // precision, is then compared with the current date.
                                            oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " Failed to update actual finish date of intermediate rule. Actual Finish date cannot be greater that the current date.";
                                        }
                                    }
                                }
                                else
                                {
                                    // This message is written when IsVariable is false. A
                                    // HasWorkFlow result other than 1 adds nothing to EWI.
                                    oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " This operation can be performed only on task with active workflow.";
                                }
                            }
                        }
                    }

                    // Custom property checks apply only to rows whose genealogy identifier matches
                    // OBJ_TYPE_ID in the custom definition table.
                    if (oDsTaskCustom != null && oDsTaskCustom.Tables.Count > 0 && oDsTaskCustom.Tables[0].Rows.Count > 0)
                    {
                        // Without a Genealogy Identifier column, no custom properties are checked,
                        // and the row falls through to the LOV message at the end of the loop.
                        if (oDsExcelData.Tables[0].Columns.Contains("Genealogy Identifier"))
                        {
                            if (oDsExcelData.Tables[0].Rows[i]["Genealogy Identifier"].ToString().Length > 0)
                            {
                                arrsql = null;
                                iCodingStructureId = -1;
                                // If the identifier is not an integer, TryParse sets it to 0, and
                                // the Select then looks for OBJ_TYPE_ID '0'.
                                int.TryParse(oDsExcelData.Tables[0].Rows[i]["Genealogy Identifier"].ToString(), out iCodingStructureId);
                                // The identifier is quoted in the filter and compared with
                                // OBJ_TYPE_ID. Every definition row for that object type is
                                // returned.
                                arrsql = oDsTaskCustom.Tables[0].Select("OBJ_TYPE_ID='" + iCodingStructureId + "'");
                                if (arrsql != null && arrsql.Length > 0)
                                {
                                    // Each definition for the row's type is checked in turn. The
                                    // counter is c, so it does not clash with the row index i.
                                    for (int c = 0; c < arrsql.Length; c++)
                                    {
                                        sHoldError = string.Empty;
                                        sFieldName = string.Empty;
                                        iCustomPropFieldId = -1;
                                        arrWrenchField = null;
                                        sFieldName = arrsql[c]["FIELD_NAME"].ToString().Trim();

                                        int.TryParse(arrsql[c]["CHAR_ID"].ToString(), out iCustomFieldId);
                                        int.TryParse(arrsql[c]["CLASS_ID"].ToString(), out iCustomClassId);
                                        
                                       

                                        // The sheet column for a custom property is the CHAR_NAME
                                        // header. Properties without a matching column are
                                        // skipped.
                                        if (oDsExcelData.Tables[0].Columns.Contains(arrsql[c]["CHAR_NAME"].ToString()))
                                        {
                                            // Only properties whose header exists in the sheet and
                                            // whose trimmed cell is non-empty are checked further.
                                            sHoldError = oDsExcelData.Tables[0].Rows[i][arrsql[c]["CHAR_NAME"].ToString()].ToString().Trim();
                                            if (sHoldError != "" && sHoldError.Length > 0)
                                            {

                                                //For Date Validation
                                                if (arrsql[c]["DATA_TYPE"].ToString() == "3")
                                                {
                                                    try
                                                    {
                                                            // A value that parses under the current culture
                                                            // passes without any change.
                                                            if (DateTime.TryParse(sHoldError, out dtDate))
                                                            {

                                                            }
                                                            else
                                                            {
                                                                // A value that fails TryParse is tried again with
                                                                // en-US rules. If that also fails, the exception
                                                                // goes to the catch below.
                                                                dtDate = Convert.ToDateTime(sHoldError, CultureInfo.GetCultureInfo("en-US").DateTimeFormat);
                                                                // The reformatted value is held only in sHoldError
                                                                // and is not written back to the row.
                                                                sHoldError = dtDate.ToString("yyyy/MM/dd HH:mm:ss");
                                                            }
                                                        
                                                    }
                                                    catch
                                                    {
                                                        // The message is appended without a leading space.
                                                        // continue then moves on to the next custom property
                                                        // of the same row.
                                                        oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + "Custom property '" + arrsql[c]["CHAR_NAME"].ToString() + "' is date type and the value given is invalid.";
                                                        continue;
                                                    }
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // An empty Genealogy Identifier takes this branch, which runs only
                                // when oDsTaskCustom has definitions. The LOV list is reported
                                // here, and continue skips the report at the end of the loop, so
                                // the message is not written twice.
                                if (sMandCountWrench != "" && sMandCountWrench.Length > 0)
                                    oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " Invalid LOV values for " + sMandCountWrench;
                                continue;
                            }

                        }
                    }
                    // All invalid LOV fields for the row are reported in one message as a
                    // comma-separated list.
                    if (sMandCountWrench != "" && sMandCountWrench.Length > 0)
                    {
                        // Example: a row with a bad system code and an unknown unit of measure
                        // gains " Invalid LOV values for System Code,Task UOM".
                        oDsExcelData.Tables[0].Rows[i]["EWI"] = oDsExcelData.Tables[0].Rows[i]["EWI"] + " Invalid LOV values for " + sMandCountWrench;
                    }
                }
                // When iBulkCopy is 1, pgrsBar1 jumps by 50 before the copy and is set to its
                // Maximum after it.
                if (iBulkCopy == 1) pgrsBar1.Value = pgrsBar1.Value + 50;
                // The cleaned sheet is handed on as a copy, so later changes to oDsUpdate do not
                // touch oDsExcelData.
                oDsUpdate = oDsExcelData.Copy();
                if (iBulkCopy == 1) pgrsBar1.Value = pgrsBar1.Maximum;

                // Returning 1 means every row was visited, not that every row is valid. Problems
                // found in rows are recorded only in EWI.
                return 1;
            }
            catch (Exception ex)
            {
                // The log records only that an error happened. The message itself is returned
                // through sErr.
                System.IO.File.AppendAllText(System.IO.Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "BulkUpdateTaskValidations() --> Error \t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
                // The exception's message is the only detail handed back to the caller. The stack
                // trace is not kept.
                sErr = ex.Message;
                // On -1, rows already processed keep their rewritten cells and EWI messages,
                // because all edits are made directly in oDsExcelData.
                return -1;
            }
            finally
            {

                // The End entry is written on both the success and failure paths.
                System.IO.File.AppendAllText(System.IO.Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "BulkUpdateTaskValidations() --> End \t" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\t" + Environment.NewLine);
            }
        }
        #endregion
    }
}
