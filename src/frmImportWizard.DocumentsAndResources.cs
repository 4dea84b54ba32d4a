/*
 * Pushes imported task data into the document and workflow layers, and builds the field list shown
 * when mapping import columns. The DataSet overload of UpdateDocumentDetails loads, in one query,
 * every object linked to the tasks of the current WbsId. It groups their OBJECT_IDs per task and
 * hands each comma-joined list to the string overload, which writes genealogy key, approval code
 * and document numbers through cDocument. The two AddWorkflowResourceToTask overloads look for
 * tasks whose workflow team changed and fetch that team's resources. One runs the resulting insert
 * statements at once; the other only records creations, removals and cost values in the caller's
 * oDs_NucleusInfo. FillWrenchDefaultFields rebuilds oDsWrenchFields from fixed name pairs, the IA
 * master rows and custom properties. The int methods report 1 for success and -1 for failure with
 * the reason in sErr.
 */
#region USING
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using WMsg;
#endregion

namespace ImportWizard
{
    public partial class frmImportWizard : Form
    {
        /// <summary>
        /// For each task row with a positive DOC_GENO_KEY or a non-empty APR_REQ_CODE, collects
        /// that task's linked OBJECT_IDs and sends them to the string overload. Returns 0 when the
        /// WBS has no such links at all, -1 when the query or an update fails, and 1 otherwise.
        /// There is no catch here, so a Convert.ToInt32 failure on a non-numeric DOC_GENO_KEY or
        /// TASK_ID reaches the caller as an exception rather than as -1.
        /// </summary>
        private int UpdateDocumentDetails(System.Data.DataSet oDsTaskDet, ref string sErr)
        {
            int iRet = 0;
            int iDocGenoKey = 0;
            string sAppReqCode = string.Empty;
            // GetData takes an array of queries, so the single query goes in a one-element array.
            string[] arrQry = new string[1];
            StringBuilder oSBIDoc = null;

            DataRow[] oDR_Row = null;

            DataSet dsIDoc = new DataSet();

            try
            {
                
                // One query fetches the links of every task in the WBS, restricted to LINK_TYPE 0
                // and OBJECT_TYPE 0. The per-task lookup below then runs in memory with
                // DataTable.Select instead of one database round trip per task.
                arrQry[0] = "*," + "SELECT WO.TASK_ID,WO.OBJECT_TYPE,WO.LINK_TYPE,WO.OBJECT_ID FROM WBS_OBJECTS WO INNER JOIN WBS_DETAILS WD ON WO.TASK_ID = WD.TASK_ID  WHERE WD.WBS_ID =" + WbsId + " AND LINK_TYPE=" + 0 + " AND OBJECT_TYPE=" + 0;
                  iRet = oTools.GetData(oTools.Native, arrQry, ref dsIDoc, ref sErr);
                if (iRet == -1)
                    return -1;

                // Returns 0 rather than 1 so the caller can tell "nothing linked in this WBS" from
                // "updated"; no task row is examined in this case.
                if ((dsIDoc == null) || (dsIDoc.Tables.Count == 0) || (dsIDoc.Tables[0].Rows.Count == 0))
                    return 0;

                // iDocGenoKey and sAppReqCode are declared outside this loop and reset for each
                // row. A row with an empty DOC_GENO_KEY or APR_REQ_CODE therefore does not keep
                // the value read from an earlier row.
                foreach (DataRow oRow in oDsTaskDet.Tables[0].Rows)
                {
                    iDocGenoKey = 0;
                    sAppReqCode = string.Empty;
                    // The Columns.Contains check lets a task table without this column count as
                    // "no key". The length check turns an empty value into 0 rather than a
                    // conversion error, so "125" gives 125 and "" leaves 0.
                    if (oRow.Table.Columns.Contains("DOC_GENO_KEY") && (oRow["DOC_GENO_KEY"] != DBNull.Value) && oRow["DOC_GENO_KEY"].ToString().Length > 0)
                        iDocGenoKey = Convert.ToInt32(oRow["DOC_GENO_KEY"].ToString());

                    if (oRow.Table.Columns.Contains("APR_REQ_CODE") && (oRow["APR_REQ_CODE"] != DBNull.Value) && oRow["APR_REQ_CODE"].ToString().Length > 0)
                        sAppReqCode = oRow["APR_REQ_CODE"].ToString();   

                     // Either value alone is enough. With key 0 and code "A", the row still
                     // passes, and the string overload writes only APR_REQ_CODE because it skips a
                     // key of 0 or less.
                     if(iDocGenoKey > 0 || sAppReqCode.Length >0)
                    {
                        
                        // The filter is built from the task's numeric ID. For TASK_ID "42" it
                        // reads TASK_ID=42 AND LINK_TYPE=0 AND OBJECT_TYPE=0, and matches only
                        // rows already loaded by the query above.
                        oDR_Row = dsIDoc.Tables[0].Select("TASK_ID=" + Convert.ToInt32(oRow["TASK_ID"].ToString()) + " AND LINK_TYPE=" + 0 + " AND OBJECT_TYPE=" + 0);
                       oSBIDoc = new System.Text.StringBuilder();
                        foreach (DataRow oDRow in oDR_Row)
                        {
                            // Joins the object IDs with commas and no trailing separator. For
                            // example, objects 7, 9 and 12 give "7,9,12", the format the string
                            // overload splits.
                            if (oSBIDoc.Length == 0)
                                oSBIDoc.Append(oDRow["OBJECT_ID"].ToString());
                            else
                            {
                                oSBIDoc.Append(",");
                                oSBIDoc.Append(oDRow["OBJECT_ID"].ToString());
                            }
                        }
                            // A task that has a key or code but no linked objects leaves the
                            // builder empty and is skipped without any update call.
                            if (oSBIDoc.Length > 0)
                            {
                                // The four empty strings make the overload leave DOC_NO,
                                // CLIENT_DOC_NO, VENDOR_DOC_NO and SHEET_NO unset. Only GENO_KEY
                                // and APR_REQ_CODE are written for these objects.
                                iRet = UpdateDocumentDetails(oSBIDoc.ToString(), iDocGenoKey, string.Empty, string.Empty, string.Empty, string.Empty, sAppReqCode, ref sErr);
                                // The first failing task stops the loop and returns -1. Updates
                                // already sent for earlier tasks are not undone here.
                                if (iRet == -1)
                                    return -1;
                            }

                            oSBIDoc = null;
                            oDR_Row = null;
                    }
                }
                return 1;
            }
            finally
            {
                // Clears the locals on every exit path; this does not change the value already
                // chosen for return.
                sAppReqCode = null;
                arrQry = null;
                oSBIDoc = null; 
                oDR_Row = null;
                dsIDoc = null;
            }
        }

        /// <summary>
        /// For each new task row that has a workflow team, is not marked deleted, and whose team
        /// differs from the existing row with the same TASK_ID, fetches the new team's resources.
        /// It then lets AddResourcesToTask produce insert statements for them. Statements from all
        /// such tasks are collected and run in a single ExecuteSQL call after the loop. Returns 1,
        /// or -1 with the message in sErr.
        /// </summary>
        private int AddWorkflowResourceToTask(DataTable oDtExtTaskDet, DataTable oDtNewTaskDet, int iOrderId, ref string sErr)
        {
            int iRet = 0;
            int iWFTid = 0;
            int iProcess_ID = 0;
            int iRevNo = 0;
            int iDocGenoKey = 0;
            int iSysID = 0;
            int iAreaID = 0;
            int iTotalTasks = 0;
            // These three values are filled by reference by GetTaskWorkflowResources for each
            // processed task and are not reset between rows.
            decimal dBudgCost = 0;
            decimal dCustWeightage = 0;
            decimal dProgressContribution = 0;
            bool bIsDocumentTask = false;

            // The three result sets are passed by reference, so GetTaskWorkflowResources may
            // replace them on every call.
            DataSet oDs_TaskRes = new System.Data.DataSet();
            DataSet oDs_ResourcesToAdd = new System.Data.DataSet();
            DataSet oDs_ResourcesToRemove = new System.Data.DataSet();

            string[] aInsRunTimeProc = null;
            string[] aInsRunTimeProcResult = null;
            // Accumulates insert statements across all processed tasks so that they can be
            // executed together at the end.
            System.Collections.ArrayList oAIns = new System.Collections.ArrayList();
            DataRow[] oDR_ResRow = null;
            string sUpdFormula = string.Empty;
            string sExecute = string.Empty;
            string sUpdWhereClause = string.Empty;

            try
            {
                foreach (DataRow oRow in oDtNewTaskDet.Rows)
                {
                    // Because && short-circuits, IS_DELETED is only converted when a team is set.
                    // An empty IS_DELETED there makes Convert.ToInt32 throw, and the catch below
                    // turns that into -1.
                    if (oRow["WF_TEAM_ID"].ToString().Length > 0 && Convert.ToInt32(oRow["IS_DELETED"].ToString()) == 0)
                    {
                        // TASK_ID goes into the filter unquoted, so it is compared as a number;
                        // only the first match is used afterwards.
                        oDR_ResRow = oDtExtTaskDet.Select("TASK_ID=" + oRow["TASK_ID"].ToString());
                        // Tasks with no existing row are skipped, and so are tasks whose team text
                        // is unchanged. For example, an existing team "5" and a new team "5" are
                        // skipped, while "5" changed to "8" goes on.
                        if (oDR_ResRow.Length != 0 && oDR_ResRow[0]["WF_TEAM_ID"].ToString() != oRow["WF_TEAM_ID"].ToString())
                        {
                            // TryParse sets the target to 0 when the text is empty or not a
                            // number, so these fields never throw.
                            int.TryParse(oRow["WF_TEAM_ID"].ToString(), out iWFTid);
                            int.TryParse(oRow["TASK_ID"].ToString(), out iProcess_ID);
                           int.TryParse(oDR_ResRow[0]["TASK_REVNO"].ToString(), out iRevNo);

                            // Unlike the TryParse fields, IS_DOCUMENTTASK is read with
                            // Convert.ToInt32, so an empty value throws and ends in the catch.
                            if (Convert.ToInt32(oDR_ResRow[0]["IS_DOCUMENTTASK"].ToString()) == 1)
                                bIsDocumentTask = true;
                            else
                                bIsDocumentTask = false;
                            int.TryParse(oRow["DOC_GENO_KEY"].ToString(), out iDocGenoKey);
                            // This overload takes the system ID from STRUCTURE_ID without checking
                            // that the column exists. A missing column throws and is reported as
                            // -1.
                            int.TryParse(oRow["STRUCTURE_ID"].ToString(), out iSysID);
                            int.TryParse(oRow["AREACODE_ID"].ToString(), out iAreaID);
                       
                            // Asks for the new team's resources for this task and revision, with
                            // the document-task flag, genealogy key, order, system and area. It
                            // returns costs, weightage and contribution through the ref decimals
                            // and the resources to add or remove through the ref data sets.
                            oTools.oIShowObj.GetTaskWorkflowResources
                                                (iWFTid, iProcess_ID, iRevNo, 
                                                bIsDocumentTask, iDocGenoKey, iOrderId, iSysID, iAreaID,
                                                (int)Workflow.WorkflowEnum.DataType.REPORT,
                                                ref dBudgCost, ref dCustWeightage, ref dProgressContribution,
                                                ref oDs_TaskRes, ref oDs_ResourcesToAdd, ref oDs_ResourcesToRemove, ref sErr);

                            // AddResourcesToTask fills aInsRunTimeProc only when there are
                            // resources to add. The array is cleared for each row, so a task with
                            // nothing to add does not pass the check below.
                            aInsRunTimeProc = null;
                            // AddResourcesToTask is only asked for statements when at least one
                            // resource row came back.
                            if ((oDs_ResourcesToAdd != null) && (oDs_ResourcesToAdd.Tables.Count > 0) && oDs_ResourcesToAdd.Tables[0].Rows.Count > 0)
                                oTools.oIShowObj.AddResourcesToTask(iProcess_ID, iRevNo, oDs_ResourcesToAdd, ref aInsRunTimeProc, ref sErr);
                            
                            

                            if (aInsRunTimeProc != null && aInsRunTimeProc.Length != 0)
                            {
                                if (sUpdWhereClause.Length > 0)
                                    sUpdWhereClause = iProcess_ID.ToString();
                                else
                                    sUpdWhereClause = "," + iProcess_ID.ToString();

                                // Copies this task's statements into the shared list, keeping
                                // their order.
                                for (int I = 0; I < aInsRunTimeProc.Length; I++)
                                {
                                    oAIns.Add(aInsRunTimeProc[I]);
                                }

                                if (oRow["CONTRIBUTION_TO_PROJECT"].ToString().Length == 0)
                                { }
                            }

                        }
                    }
                }

                //check if insert sql is needed at all
                if (oAIns.Count > 0)
                {
                    // ExecuteSQL takes arrays, so the collected statements are copied out of the
                    // ArrayList. A result array of the same length receives one entry per
                    // statement.
                    aInsRunTimeProc = new string[oAIns.Count];
                    aInsRunTimeProcResult = new string[aInsRunTimeProc.Length];
                    oAIns.CopyTo(aInsRunTimeProc);
                    // Runs every collected statement in one call. When it fails, -1 is returned
                    // with the error left in sErr.
                    iRet = oTools.ExecuteSQL(oTools.Native, aInsRunTimeProc, ref aInsRunTimeProcResult, ref sErr);
                    if (iRet == -1)
                        return -1;
                }

                return 1;
            }
            catch (Exception oEx)
            {
                // The exception message is stored in sErr, so the caller gets -1 with the reason.
                sExecute = oEx.Message;
                sErr = oEx.Message;
                return -1;
            }
            finally
            {
                // Clears the locals whether the method returned or failed.
                aInsRunTimeProc = null;
                aInsRunTimeProcResult = null;
                oDR_ResRow = null;
                oDs_TaskRes = null;
                oDs_ResourcesToAdd = null;
                oDs_ResourcesToRemove = null;
            }
        }

        /// <summary>
        /// Runs the same team-change detection as the other overload, but nothing is executed
        /// against the database except one read. New resources are queued in oDs_NucleusInfo's
        /// INPUT_TASK_RESOURCES_CREATE table. Weightage and budget cost go into INPUT_MAIN for
        /// tasks with no contribution given. The current resources of every changed task are then
        /// queued in INPUT_TASK_RESOURCES_REMOVE. The caller must supply a data set that already
        /// holds these three tables; a missing table causes an exception, which is returned as -1.
        /// </summary>
        private int AddWorkflowResourceToTask(DataTable oDtExtTaskDet, DataTable oDtNewTaskDet,
            int iOrderId, ref DataSet oDs_NucleusInfo, ref string sErr)
        {
            int iRet = 0;
            int iWFTid = 0;
            int iProcess_ID = 0;
            int iRevNo = 0;
            int iDocGenoKey = 0;
            int iSysID = 0;
            int iAreaID = 0;
            int iTotalTasks = 0;
            decimal dBudgCost = 0;
            decimal dCustWeightage = 0;
            decimal dProgressContribution = 0;
            bool bIsDocumentTask = false;

            DataSet oDs_TaskRes = new System.Data.DataSet();
            DataSet oDs_ResourcesToAdd = new System.Data.DataSet();
            DataSet oDs_ResourcesToRemove = new System.Data.DataSet();

            string[] aInsRunTimeProc = null;
            string[] aInsRunTimeProcResult = null;
            System.Collections.ArrayList oAIns = new System.Collections.ArrayList();
            DataRow[] oDR_ResRow = null;
            // Reused for the rows added to both the create table and the remove table.
            DataRow oDRIns=null;
            DataRow[] oDR_UpdateRow = null;

            string sUpdFormula = string.Empty;
            string sExecute = string.Empty;
            string sUpdWhereClause = string.Empty;
            
            string[] arrResQry = new string[1];
            // Stays without tables when no task changed team, because the query that fills it only
            // runs then. The removal step below then adds nothing.
            DataSet dsTaskResRemove = new System.Data.DataSet();

            try
            {
                foreach (DataRow oRow in oDtNewTaskDet.Rows)
                {
                    // Unlike the other overload, deleted rows are not filtered; only an empty
                    // WF_TEAM_ID skips a row.
                    if (oRow["WF_TEAM_ID"].ToString().Length > 0)
                    {
                        oDR_ResRow = oDtExtTaskDet.Select("TASK_ID=" + oRow["TASK_ID"].ToString());
                        if (oDR_ResRow.Length != 0 && oDR_ResRow[0]["WF_TEAM_ID"].ToString() != oRow["WF_TEAM_ID"].ToString())
                        {
                            int.TryParse(oRow["WF_TEAM_ID"].ToString(), out iWFTid);
                            int.TryParse(oRow["TASK_ID"].ToString(), out iProcess_ID);
                            // TryParse yields 0 for a missing or non-numeric revision.
                            int.TryParse(oDR_ResRow[0]["TASK_REVNO"].ToString(), out iRevNo);

                            if (Convert.ToInt32(oDR_ResRow[0]["IS_DOCUMENTTASK"].ToString()) == 1)
                                bIsDocumentTask = true;
                            else
                                bIsDocumentTask = false;

                            int.TryParse(oRow["DOC_GENO_KEY"].ToString(), out iDocGenoKey);
                            // Cleared for each row, so a task for which AddResourcesToTask is not
                            // called does not reuse the previous task's statements.
                            aInsRunTimeProc = null;
                            // When SYSTEM_ID or AREACODE_ID is not in the table, the value is
                            // never assigned and stays at its initial 0 for every row.
                            if(oRow.Table.Columns.Contains("SYSTEM_ID"))
                            {
                                 int.TryParse(oRow["SYSTEM_ID"].ToString(), out iSysID);
                            }
                            if (oRow.Table.Columns.Contains("AREACODE_ID"))
                            {
                                int.TryParse(oRow["AREACODE_ID"].ToString(), out iAreaID);
                            }
                            
                            // Same resource lookup as in the other overload. Its outputs feed the
                            // create table, the INPUT_MAIN update and the task list for removal.
                            oTools.oIShowObj.GetTaskWorkflowResources
                                                (iWFTid, iProcess_ID, iRevNo,
                                                bIsDocumentTask, iDocGenoKey, iOrderId, iSysID, iAreaID,
                                                (int)Workflow.WorkflowEnum.DataType.REPORT,
                                                ref dBudgCost, ref dCustWeightage, ref dProgressContribution,
                                                ref oDs_TaskRes, ref oDs_ResourcesToAdd, ref oDs_ResourcesToRemove, ref sErr);

                            // Statements are only produced when the team has resources to add; the
                            // loop below reads the same table.
                            if ((oDs_ResourcesToAdd != null) && (oDs_ResourcesToAdd.Tables.Count > 0) && oDs_ResourcesToAdd.Tables[0].Rows.Count > 0)
                                oTools.oIShowObj.AddResourcesToTask(iProcess_ID, iRevNo, oDs_ResourcesToAdd, ref aInsRunTimeProc, ref sErr);

                            if (aInsRunTimeProc != null && aInsRunTimeProc.Length != 0)
                            {
                                //Update input action sets
                                //If used then actions will only changes the wrench data
                                //no call is made to host system for insert

                                for (int ic = 0; ic < oDs_ResourcesToAdd.Tables[0].Rows.Count; ic++)
                                {
                                    // Adds a login/task pair only if it is not already queued, so
                                    // a task appearing twice, or a pair already present, is not
                                    // duplicated. Single quotes in the login are doubled for the
                                    // filter expression, so O'Neil becomes 'O''Neil'.
                                    if (oDs_NucleusInfo.Tables["INPUT_TASK_RESOURCES_CREATE"].Select("LOGIN_NAME='" + oDs_ResourcesToAdd.Tables[0].Rows[ic]["LOGIN_NAME"].ToString().Replace("'", "''") 
                                        + "'AND PROCESS_ID=" + Convert.ToInt32(oDs_ResourcesToAdd.Tables[0].Rows[ic]["TASK_ID"].ToString()) +"").Length == 0)
                                    {
                                        // Each queued row carries only PROCESS_ID, taken from the
                                        // resource's TASK_ID, and LOGIN_NAME.
                                        oDRIns = oDs_NucleusInfo.Tables["INPUT_TASK_RESOURCES_CREATE"].NewRow();
                                        oDRIns["PROCESS_ID"] = oDs_ResourcesToAdd.Tables[0].Rows[ic]["TASK_ID"];
                                        oDRIns["LOGIN_NAME"] = oDs_ResourcesToAdd.Tables[0].Rows[ic]["LOGIN_NAME"];
                                        oDs_NucleusInfo.Tables["INPUT_TASK_RESOURCES_CREATE"].Rows.Add(oDRIns);
                                    }
                                }

                                // Builds the comma list of changed task IDs for the IN clause
                                // below. For example, tasks 10 and then 12 give "10,12".
                                if (sUpdWhereClause.Length > 0)
                                    sUpdWhereClause = sUpdWhereClause + "," + iProcess_ID.ToString();
                                else
                                    sUpdWhereClause = iProcess_ID.ToString();

                                // Statements are gathered into oAIns in the same way as in the
                                // other overload.
                                for (int I = 0; I < aInsRunTimeProc.Length; I++)
                                {
                                    oAIns.Add(aInsRunTimeProc[I]);
                                }

                                //if upd sql is needed for this node then store the task_id and use for
                                //update query after the query execution
                                if (oRow["CONTRIBUTION_TO_PROJECT"].ToString().Length == 0)
                                {
                                    // Only the first INPUT_MAIN row for the task is changed.
                                    // Contribution is set from the customer weightage returned by
                                    // the lookup, for example 2.5, together with the budgeted
                                    // cost. Because of the check above, a contribution given in
                                    // the import is left as it was.
                                    oDR_UpdateRow = oDs_NucleusInfo.Tables["INPUT_MAIN"].Select("TASK_ID=" + iProcess_ID);

                                    if (oDR_UpdateRow != null && oDR_UpdateRow.Length != 0)
                                    {
                                        // Only the first INPUT_MAIN row with this TASK_ID receives
                                        // the values.
                                        oDR_UpdateRow[0]["CONTRIBUTION_TO_PROJECT"] = dCustWeightage;
                                        oDR_UpdateRow[0]["BUDGETED_COST"] = dBudgCost;
                                    }
                                }
                            }

                        }
                    }
                }

                //Remove only resources where the team has been assigned
                if (sUpdWhereClause.Length > 0)
                {
                    // Reads the resources currently stored for every task whose team changed. All
                    // of them are queued for removal, while the new team's resources were queued
                    // for creation in the loop.
                    arrResQry[0] = "*," + @"SELECT LOGIN_NAME,TASK_ID FROM  WBS_TASK_RESOURCE_DUR
                                 WHERE TASK_ID IN(" + sUpdWhereClause + ")";
                // When the query fails, -1 is returned before anything is queued for removal.
                iRet = oTools.GetData(oTools.Native, arrResQry, ref dsTaskResRemove, ref sErr);
                if (iRet == -1)
                    return -1;
                }

                //Take these existing resources and copy into the remove resource data set                
                if (dsTaskResRemove != null && dsTaskResRemove.Tables.Count > 0
                    && dsTaskResRemove.Tables[0].Rows.Count > 0)
                {
                    // Every existing resource row is copied without comparing it to the create
                    // table. A login that is both on the task and in the new team therefore
                    // appears in both tables.
                    for (int iT = 0; iT < dsTaskResRemove.Tables[0].Rows.Count; iT++)
                    {
                        oDRIns = oDs_NucleusInfo.Tables["INPUT_TASK_RESOURCES_REMOVE"].NewRow();
                        oDRIns["PROCESS_ID"] = dsTaskResRemove.Tables[0].Rows[iT]["TASK_ID"];
                        oDRIns["LOGIN_NAME"] = dsTaskResRemove.Tables[0].Rows[iT]["LOGIN_NAME"];
                        oDs_NucleusInfo.Tables["INPUT_TASK_RESOURCES_REMOVE"].Rows.Add(oDRIns);
                    }
                }

                // Reaching here means only the caller's tables were changed; nothing was written
                // to the database.
                return 1;
            }
            catch (Exception oEx)
            {
                // The message is stored in sErr so the caller receives -1 together with the
                // reason.
                sExecute = oEx.Message;
                sErr = oEx.Message;
                return -1;
            }
            finally
            {
                // Clears the locals on every exit path; the rows added to oDs_NucleusInfo stay
                // with the caller.
                aInsRunTimeProc = null;
                aInsRunTimeProcResult = null;
                oDR_ResRow = null;
                oDs_TaskRes = null;
                oDs_ResourcesToAdd = null;
                oDs_ResourcesToRemove = null;
            }
        }
        

        /// <summary>
        /// Writes document fields for every ID in a comma list through cDocument. It builds one
        /// INPUT_MAIN row per ID and sends them all in a single UpdateDocument call. Only non-empty
        /// text arguments and a key above 0 are set, so empty arguments leave those columns
        /// untouched. Any failure, including a null argument or a non-numeric ID, is caught and
        /// returned as -1 with the message in sErr.
        /// </summary>
        public int UpdateDocumentDetails(string sIdoc_IDList, int iDocGeno_Key, string sDocNo, string sClientDocNo, 
                                    string sVendorDocNo, string sSheetNo, string sAppReqCode, ref string sErr)
        {
            int iRet = 1;
            StringBuilder oSBUpd = new StringBuilder();
            string[] arrQry;

            DataSet oDS_Result = null;
            DataSet oDs_Update = new DataSet();

            try
            {
                // Empty entries are dropped, so "7,,9," yields the two IDs 7 and 9.
                arrQry = sIdoc_IDList.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                // When there is nothing to write, 1 is returned before any document object or
                // schema request is made.
                if ((sDocNo.Length <= 0) && (sClientDocNo.Length <= 0) && (sVendorDocNo.Length <= 0) && (sSheetNo.Length <= 0) && (sAppReqCode.Length <= 0) && (iDocGeno_Key <= 0))
                    return 1;

                // Update the details here
                Nucleus_GateWay.cDocument oDocument = new Nucleus_GateWay.cDocument(ref oTools);


                Shared.NucleusEnumerators.ReturnCode_Nucleus iRet_Schema = Shared.NucleusEnumerators.ReturnCode_Nucleus.ERROR;

                // The schema call supplies the empty INPUT_MAIN table whose rows are filled below;
                // without it NewRow has no table to use.
                iRet_Schema = oDocument.GetSchemaUpdateDocument(ref oDs_Update, ref sErr);
                if (iRet_Schema == Shared.NucleusEnumerators.ReturnCode_Nucleus.ERROR)
                {
                    oDocument = null;
                    // The thrown exception is caught below, which sets sErr to this looked-up
                    // message and returns -1.
                    throw new Exception(WMsg.MsgManager.GetMessage("M_5988"));
                }

                DataRow oDR;
                // The counter runs from 1, so each ID is read at I - 1.
                for (int I = 1; I <= arrQry.Length; I++)
                {
                    
                    oDR = oDs_Update.Tables["INPUT_MAIN"].NewRow();
                    // The same ID fills both PROCESS_ID and IDOC_ID. A non-numeric entry throws
                    // here, before UpdateDocument is called, so none of the IDs is updated.
                    oDR["PROCESS_ID"] = Convert.ToInt32(arrQry[I - 1].ToString());
                    oDR["IDOC_ID"] = Convert.ToInt32(arrQry[I - 1].ToString());
                    if (sDocNo.Length > 0)
                    {
                        oDR["DOC_NO"] = sDocNo.ToString();
                    }
                    if (iDocGeno_Key > 0)
                    {
                        // The genealogy key is stored as text.
                        oDR["GENO_KEY"] = iDocGeno_Key.ToString();
                    }
                    if (sClientDocNo.Length > 0)
                    {
                        oDR["CLIENT_DOC_NO"] = sClientDocNo.ToString();
                    }
                    if (sVendorDocNo.Length > 0)
                    {
                        oDR["VENDOR_DOC_NO"] = sVendorDocNo.ToString();
                    }
                    if (sAppReqCode.Length > 0)
                    {
                        oDR["APR_REQ_CODE"] = sAppReqCode.ToString();
                    }
                    if (sSheetNo.Length > 0)
                    {
                        oDR["SHEET_NO"] = sSheetNo.ToString();
                    }
                    oDs_Update.Tables["INPUT_MAIN"].Rows.Add(oDR);
                }

                // An ID list with no usable entries, such as "" or ",", adds no rows, so no update
                // is sent and 1 is returned.
                if (oDs_Update != null && oDs_Update.Tables.Count > 0 && oDs_Update.Tables["INPUT_MAIN"].Rows.Count > 0)
                {
                    iRet_Schema = Shared.NucleusEnumerators.ReturnCode_Nucleus.ERROR;
                    // All rows built above are sent in this single call.
                    iRet_Schema = oDocument.UpdateDocument(ref oDs_Update, ref sErr, false);
                    if (iRet_Schema == Shared.NucleusEnumerators.ReturnCode_Nucleus.ERROR)
                    {
                        oDocument = null;
                        // The error text joins the looked-up message with the sErr text returned
                        // by UpdateDocument.
                        throw new Exception(oTools.GetMessage("Failed to update document\n\n", 305071, true) + sErr);
                    }

                    oDocument = null;
                }

            }
            catch (Exception oEx)
            {
                sErr = oEx.Message;
                iRet = -1;
            }
            return iRet;
        }

        /// <summary>
        /// To fill in default fields like resources, percentage etc 
        /// </summary>
        public void FillWrenchDefaultFields()
        {
            oDsWrenchFields = new DataSet();
            DataSet oDS_Result=null;
          
            DataTable dtDefault = new DataTable();

            DataColumn dcField = new DataColumn("FIELD", typeof(string));
            DataColumn dcLink = new DataColumn("LINK", typeof(Int32));
            DataColumn dcOrg = new DataColumn("ORGINAL", typeof(string));
            DataRow oDr;

            string sBaseErr = "";

            int iRet = 1;
            // Masters are reloaded into oDsMasters only when an order is set; the IA rows read
            // further down come from oDsMasters.
            if (iOrderId > 0)
            {
                iRet = GetMasterDetails(iOrderId, ref oDsMasters, false, ref sBaseErr);
            }
            
            string[,] arrRes;

             // The two lists differ. For Excel, "Forecasted Start/Finish" map to the SCH_ dates
             // and Area Code, Area Description and Earned Quantity are included. Otherwise
             // forecast labels map to FORECAST_ columns, "Scheduled Start/Finish" take the SCH_
             // dates, and PredecessorValue maps to PREDECESSORS.
             if(oImportFileType==ImportFileTypes.MsExcel)
            {
                // Each pair is a label, stored as FIELD, and a source name, stored as ORGINAL.
                arrRes = new string[,] { 
                                       {"Task Identifier","TASK_ID"}, 
                                       {"WBS Identifier","WBS_ID"}, 
                                       {"Parent Task Identifier","PARENT_ID"}, 
                                       {"Task Name","TASK_NAME"}, 
                                       {"Task Code","TASK_CODE"}, 
                                       {"Task Status","STATUS"},
                                       {"Forecasted Start","SCH_START_DATE"}, 
                                       {"Forecasted Finish","SCH_FINISH_DATE"}, 
                                       {"Early Start Date","EARLY_START_DATE"}, 
                                       {"Early Finish Date","EARLY_FINISH_DATE"}, 
                                       {"Early Percentage","EARLY_PERCENT"}, 
                                       {"Late Start Date","LATE_START_DATE"}, 
                                       {"Late Finish Date","LATE_FINISH_DATE"},
                                       {"Late Percentage","LATE_PERCENT"}, 
                                       {"Planned Start","PLAN_START_DATE"}, 
                                       {"Planned Finish","PLAN_FINISH_DATE"}, 
                                       {"Document Created Date","DOC_CREATED_ON"},   
                                       {"Milestone Task","IS_MILESTONE"},
                                       {"Document Number","DOC_NO"}, 
                                       { "Sheet Number","SHEET_NO"}, 
                                       {"Vendor Document Number","VENDOR_DOC_NO"}, 
                                       {"Client Document Number","CLIENT_DOC_NO"}, 
                                       {"Task Remarks","REMARKS"}, 
                                       {"Predecessors","PR_TASK"}, 
                                       {"Successors","SUC_TASK"}, 
                                       {"System Code","SYSTEM_CODE"}, 
                                       {"System Description","SYSTEM_DESC"}, 
                                       {"Area Description(Area Code)","AREA_DESCRIPTION(AREA_CODE)"}, 
                                       {"Area Code","AREA_CODE"}, 
                                       {"Area Description","AREA_DESC"}, 
                                       {"Earned Quantity","EARNED_QUANTITY"}, 
                                       {"Task Genealogy","TASK_GENO_KEY"}, 
                                       {"Progress Contribution to Project","CONTRIBUTION_TO_PROJECT"}, 
                                       {"Customer Weightage Factor","CUST_WEIGHTAGE"}, 
                                       {"Privileged Task Resources","PRIVILEGED TASK RESOURCES"},  
                                       {"Origin Type","Origin Type"},
                                       {"Origin Name","Origin Name"}, 
                                       {"Workflow Team Name","WF_TEAM_NAME"}, 
                                       {"Approval Requirement Code","Approval Requirement Code"}, 
                                       {"Document Genealogy","Document Genealogy"}, 
                                       {"Sl No","SLNO"},
                                       {"Customer Schedule","IS_CUST_SCH"}, 
                                       {"RuleSet Name","RuleSet Name"}, 
                                       {"Progress Contribution Towards","CONTRIBUTION_TOWARDS_STRING"}, 
                                       {"Progress Captured As","PROGRESS_VALUE_TYPE_STRING"}, 
                                       {"Task UOM","UOM_STRING"}, 
                                       {"Budgeted Quantity","BUDGETED_QUANTITY"},  
                                       {"Weightage","WEIGHTAGE"},
                                       {"Conversion Factor","CONVERSION_FACTOR"}, 
                                       {"Interim Percentage","Intermin_Percentage"}, 
                                       {"Interim Date","Intermin_Date"}, 
                                       {"As Built Quantity","AS_BUILT_QUANTITY"}, 
                                       {"Alpha","ALPHA_VALUE"}, 
                                       {"Beta","BETA_VALUE"}, 
                                       {"Interval","BETA_INTERVAL_STRING"},
                                       {"Distribution Type","BETA_DISTRIBUTION_TYPE_STRING"}, 
                                       {"WBS Level Code","WBS_CODE"}, 
                                       {"Parent WBS Level Code","PARENT_WBS_CODE"}, 
                                       {"Forecasted Duration","FORECAST_DURATION"}, 
                                       {"Forecasted Cost","FORECAST_COST"}, 
                                       {"Forecasted Quantity","FORECAST_QUANTITY"}, 
                                       {"Actual Cost","ACTUAL_COST"},    
                                       {"Actual Quantity","ACTUAL_QUANTITY"},
                                       {"Budgeted Duration","BUDGETED_DURATION"},
                                       {"Edit Schedule Dates","PLANNING_MODE"},
                                       {"Edit Actual Dates","EDIT_ACTUAL"}
                                   };
             }
             else
             {
            arrRes = new string[,] {
                                       {"Task Identifier","TASK_ID"}, 
                                       {"WBS Identifier","WBS_ID"}, 
                                       {"Parent Task Identifier","PARENT_ID"}, 
                                       {"Task Name","TASK_NAME"}, 
                                       {"Task Code","TASK_CODE"}, 
                                       {"Task Status","STATUS"}, 
                                       {"Forecasted Start","FORECAST_START_DATE"}, 
                                       {"Forecasted Finish","FORECAST_FINISH_DATE"},
                                       {"Scheduled Start","SCH_START_DATE"},
                                       {"Scheduled Finish","SCH_FINISH_DATE"},
                                       {"Planned Start","PLAN_START_DATE"}, 
                                       {"Planned Finish","PLAN_FINISH_DATE"}, 
                                       {"Document Created On","DOC_CREATED_ON"},
                                       {"Early Start Date","EARLY_START_DATE"}, 
                                       {"Early Finish Date","EARLY_FINISH_DATE"}, 
                                       {"Early Percentage","EARLY_PERCENT"}, 
                                       {"Late Start Date","LATE_START_DATE"}, 
                                       {"Late Finish Date","LATE_FINISH_DATE"}, 
                                       {"Late Percentage","LATE_PERCENT"}, 
                                       {"Milestone Task","IS_MILESTONE"}, 
                                       {"Document Number","DOC_NO"}, 
                                       {"Sheet Number","SHEET_NO"}, 
                                       {"Vendor Document Number","VENDOR_DOC_NO"}, 
                                       {"Client Document Number","CLIENT_DOC_NO"}, 
                                       {"Task Remarks","REMARKS"}, 
                                       {"Predecessors","PR_TASK"}, 
                                       {"Successors","SUC_TASK"}, 
                                       {"System Code","SYSTEM_CODE"}, 
                                       {"System Description","SYSTEM_DESC"}, 
                                       {"Area Description(Area Code)","AREA_DESCRIPTION(AREA_CODE)"}, 

                                       {"Task Genealogy","TASK_GENO_KEY"}, 
                                       {"Progress Contribution to Project","CONTRIBUTION_TO_PROJECT"}, 
                                       {"Customer Weightage Factor","CUST_WEIGHTAGE"}, 
                                       {"PredecessorValue","PREDECESSORS"},
                                       {"Privileged Task Resources","PRIVILEGED TASK RESOURCES"},  
                                       {"Origin Type","Origin Type"},
                                       {"Origin Name","Origin Name"}, 
                                       {"Workflow Team Name","WF_TEAM_NAME"}, 
                                       {"Approval Requirement Code","Approval Requirement Code"}, 
                                       {"Document Genealogy","Document Genealogy"}, 
                                       {"Sl No","SLNO"},
                                       {"Customer Schedule","IS_CUST_SCH"}, 
                                       {"RuleSet Name","RuleSet Name"}, 
                                       {"Progress Contribution Towards","CONTRIBUTION_TOWARDS_STRING"}, 
                                       {"Progress Captured As","PROGRESS_VALUE_TYPE_STRING"}, 
                                       {"Task UOM","UOM_STRING"}, 
                                       {"Budgeted Quantity","BUDGETED_QUANTITY"},  
                                       {"Weightage","WEIGHTAGE"},
                                       {"Conversion Factor","CONVERSION_FACTOR"}, 
                                       {"Interim Percentage","Intermin_Percentage"}, 
                                       {"Interim Date","Intermin_Date"}, 
                                       {"As Built Quantity","AS_BUILT_QUANTITY"}, 
                                       {"Alpha","ALPHA_VALUE"}, 
                                       {"Beta","BETA_VALUE"}, 
                                       {"Interval","BETA_INTERVAL_STRING"},
                                       {"Distribution Type","BETA_DISTRIBUTION_TYPE_STRING"}, 
                                       {"WBS Level Code","WBS_CODE"}, 
                                       {"Parent WBS Level Code","PARENT_WBS_CODE"}, 
                                       {"Forecasted Duration","FORECAST_DURATION"}, 
                                       {"Forecasted Cost","FORECAST_COST"}, 
                                       {"Forecasted Quantity","FORECAST_QUANTITY"}, 
                                       {"Actual Cost","ACTUAL_COST"},    
                                       {"Actual Quantity","ACTUAL_QUANTITY"},
                                       {"Budgeted Duration","BUDGETED_DURATION"},
                                       {"Edit Schedule Dates","PLANNING_MODE"},
                                       {"Edit Actual Dates","EDIT_ACTUAL"}
                                   };
             }

            try
            {
                
                dtDefault.Columns.Add(dcField);
                dtDefault.Columns.Add(dcLink);
                dtDefault.Columns.Add(dcOrg);
                // Length counts every cell and Rank is the number of dimensions (2). The division
                // therefore gives the pair count only because each pair has two cells: 66 pairs
                // give 132 / 2 = 66.
                int iCount = arrRes.Length / arrRes.Rank;

                for (int I = 0; I < iCount; I++)
                {
                    oDr = dtDefault.NewRow();
                    oDr["FIELD"] = arrRes[I, 0];
                    oDr["ORGINAL"] = arrRes[I, 1];
                    oDr["LINK"] = System.DBNull.Value;
                    dtDefault.Rows.Add(oDr);
                }

                int iRes = 0;

                // Each IA row adds labelled variants of its DESCRIPTION, with ORGINAL kept as the
                // plain description. The variants are Forecasted, Planned, Actual and Schedule
                // Code, plus entries chosen by PROGRESS_VALUE_TYPE. For example, "Design" with
                // type 2 adds six rows, ending in "Design(Estimated Quantity)" and "Design(New
                // Quantity)".
                if (oDsMasters.Tables != null && oDsMasters.Tables["IA"] != null && oDsMasters.Tables["IA"].Rows.Count > 0)
                {
                    foreach (DataRow oDRCheck in oDsMasters.Tables["IA"].Rows)
                    {
                        // An error in one IA row stops the rest of that row's entries but lets the
                        // loop go on with the next row.
                        try
                        {

                            oDr = dtDefault.NewRow();
                            oDr["FIELD"] = oDRCheck["DESCRIPTION"].ToString() + "(Forecasted)";
                            oDr["ORGINAL"] = oDRCheck["DESCRIPTION"].ToString();
                            oDr["LINK"] = System.DBNull.Value;
                            dtDefault.Rows.Add(oDr);

                            oDr = dtDefault.NewRow();
                            oDr["FIELD"] = oDRCheck["DESCRIPTION"].ToString() + "(Planned)";
                            oDr["ORGINAL"] = oDRCheck["DESCRIPTION"].ToString();
                            oDr["LINK"] = System.DBNull.Value;
                            dtDefault.Rows.Add(oDr);

                            oDr = dtDefault.NewRow();
                            oDr["FIELD"] = oDRCheck["DESCRIPTION"].ToString() + "(Actual)";
                            oDr["ORGINAL"] = oDRCheck["DESCRIPTION"].ToString();
                            oDr["LINK"] = System.DBNull.Value;
                            dtDefault.Rows.Add(oDr);


                            oDr = dtDefault.NewRow();
                            oDr["FIELD"] = oDRCheck["DESCRIPTION"].ToString() + "(Schedule Code)";
                            oDr["ORGINAL"] = oDRCheck["DESCRIPTION"].ToString();
                            oDr["LINK"] = System.DBNull.Value;
                            dtDefault.Rows.Add(oDr);

                            // Types 0 and 3 add Percentage, 1 adds Weightage, and 2 adds Estimated
                            // Quantity; types 2 and 3 also add New Quantity. A missing column, an
                            // unparsable value or any other number adds nothing beyond the four
                            // entries above.
                            if (oDRCheck.Table.Columns.Contains("PROGRESS_VALUE_TYPE"))
                            {
                                if (int.TryParse(oDRCheck["PROGRESS_VALUE_TYPE"].ToString(), out iRes))
                                {
                                    if (iRes == 0)
                                    {

                                        oDr = dtDefault.NewRow();
                                        oDr["FIELD"] = oDRCheck["DESCRIPTION"].ToString() + "(Percentage)";
                                        oDr["ORGINAL"] = oDRCheck["DESCRIPTION"].ToString();
                                        oDr["LINK"] = System.DBNull.Value;
                                        dtDefault.Rows.Add(oDr);

                                    }
                                    else if (iRes == 1)
                                    {

                                        oDr = dtDefault.NewRow();
                                        oDr["FIELD"] = oDRCheck["DESCRIPTION"].ToString() + "(Weightage)";
                                        oDr["ORGINAL"] = oDRCheck["DESCRIPTION"].ToString();
                                        oDr["LINK"] = System.DBNull.Value;
                                        dtDefault.Rows.Add(oDr);
                                    }
                                    else if (iRes == 2)
                                    {

                                        oDr = dtDefault.NewRow();
                                        oDr["FIELD"] = oDRCheck["DESCRIPTION"].ToString() + "(Estimated Quantity)";
                                        oDr["ORGINAL"] = oDRCheck["DESCRIPTION"].ToString();
                                        oDr["LINK"] = System.DBNull.Value;
                                        dtDefault.Rows.Add(oDr);

                                        oDr = dtDefault.NewRow();
                                        oDr["FIELD"] = oDRCheck["DESCRIPTION"].ToString() + "(New Quantity)";
                                        oDr["ORGINAL"] = oDRCheck["DESCRIPTION"].ToString();
                                        oDr["LINK"] = System.DBNull.Value;
                                        dtDefault.Rows.Add(oDr);
                                    }
                                    else if (iRes == 3)
                                    {
                                        oDr = dtDefault.NewRow();
                                        oDr["FIELD"] = oDRCheck["DESCRIPTION"].ToString() + "(Percentage)";
                                        oDr["ORGINAL"] = oDRCheck["DESCRIPTION"].ToString();
                                        oDr["LINK"] = System.DBNull.Value;
                                        dtDefault.Rows.Add(oDr);

                                        oDr = dtDefault.NewRow();
                                        oDr["FIELD"] = oDRCheck["DESCRIPTION"].ToString() + "(New Quantity)";
                                        oDr["ORGINAL"] = oDRCheck["DESCRIPTION"].ToString();
                                        oDr["LINK"] = System.DBNull.Value;
                                        dtDefault.Rows.Add(oDr);
                                    }
                                }
                            }

                        }
                        catch { }
                    }
                }

                DataSet oDSCP = new DataSet();
                // Only the third table of the result is read. A row is added only when FIELD_NAME
                // differs from the previous row, so consecutive rows sharing a FIELD_NAME give one
                // entry. A CHAR_NAME of "Weight" appears as "[Weight]" with ORGINAL "Weight".
                iRet = GetCustomProperties(ref oDSCP, false, ref sBaseErr);
                if (iRet == 1)
                {

                    if (oDSCP.Tables.Count > 2 && oDSCP.Tables[2].Rows.Count > 0)
                    {
                        string sTemp = string.Empty;
                        for( int I=0;I<oDSCP.Tables[2].Rows.Count;I++)
                        {
                            if (sTemp != oDSCP.Tables[2].Rows[I]["FIELD_NAME"].ToString())
                            {
                                sTemp = oDSCP.Tables[2].Rows[I]["FIELD_NAME"].ToString();
                                oDr = dtDefault.NewRow();
                                oDr["FIELD"] = "[" + oDSCP.Tables[2].Rows[I]["CHAR_NAME"].ToString() + "]" ;
                                oDr["ORGINAL"] = oDSCP.Tables[2].Rows[I]["CHAR_NAME"].ToString();
                                oDr["LINK"] = System.DBNull.Value;
                                dtDefault.Rows.Add(oDr);
                            }
                        }
                    }
                }

                // The table is attached only after all rows are built; an exception anywhere above
                // skips this line.
                oDsWrenchFields.Tables.Add(dtDefault);
            }
            catch { }
            finally
            {
                oDS_Result = null;
                // Clearing the local does not detach the table, which stays in oDsWrenchFields.
                dtDefault = null;
                dcField = null;
                dcLink = null;
                dcOrg = null; 
                oDr = null;
                sBaseErr="";

                arrRes = null;
            }
        }

    }
}
