/*
 * Applies an imported work breakdown structure to the database through one chain of steps driven
 * by ModifyWBS_BulkCopy, which reads several form-level tables (oDtWBS_DETAILS,
 * oDtWBS_TASK_ACCESS_RES, oDsCustProperty and others) and the shared iSharedWbsId and iOrderID.
 * Each table goes through oTools.BulkCopy together with the DELETE statements that must run with
 * it. After the task rows are written, a stored procedure refreshes parent task summaries.
 * UpdateDocumentDetails and AddWorkflowResourceToTask then run, and DBTransaction("C") is called
 * only if every earlier step succeeded. GetSystemID and ShowErrorDetails are separate helpers for
 * structure lookup and for listing failing tasks.
 */
#region "IMPORTS"
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraTreeList;
using DevExpress.XtraEditors;
using System.Data.OleDb;
using System.Collections.Generic;
#endregion

namespace ImportWizard
{
    public partial class frmExportToWBS : System.Windows.Forms.Form
	{
        /// <summary>
        /// Any failing step throws an exception carrying sErr, so control leaves before the
        /// DBTransaction("C") call and the method returns 1 only when every step succeeded. The
        /// steps run in a fixed order: task rows, parent summaries, users, durations, links, stage
        /// rows, plan template rows, custom properties, documents, then workflow resources.
        /// </summary>
        private Int32 ModifyWBS_BulkCopy(ref DataSet oDs, string[] sStageName, ref string sErr)
        {
            Int32 iRetVal = -1;
            Int32 iBlkCpyRetVal = -1;
            Int32 iLoc = 0;
            string[] sField = null;

            System.Collections.ArrayList oTransactions = new System.Collections.ArrayList(0);
            if (sStageName != null && sStageName.Length != 0)
            {
                sField = new string[sStageName.Length];
                sStageName.CopyTo(sField, 0);
            }

            string sSql = "";
            int lTempCnt = 0;
            sSql = " DELETE FROM TASK_LINKED_WBS WHERE WBS_ID=" + iSharedWbsId;
            oTransactions.Add(sSql);

            //Deleting all the sql calls for all staging table in bkp by prev (as the converted file will incl all stg data)
            string[] sTables = new string[7];
            // sTables is passed to every BulkCopy call below, so the statements placed in slots 0
            // to 3 accompany only the WBS_DETAILS copy. Later steps reuse slot 0 for their own
            // delete.
            string[] sTags = new string[7];
            string[] sSql1 = null; ;
            System.Collections.SortedList[] sl_QRY_LOC = null;
            // When chkDelTask is checked, stage rows are cleared only for the tasks listed in
            // WBS_BULK_UPDATE_TASKIDS for this WBS. Otherwise they are cleared for every task of
            // the WBS whose STATUS is not 4.
            if (chkDelTask.Checked)
                sTables[0] = " DELETE from WBS_WFSTAGEDETAILS WHERE EXISTS (SELECT 1 FROM WBS_BULK_UPDATE_TASKIDS WHERE WBS_ID = " + iSharedWbsId + " and WBS_BULK_UPDATE_TASKIDS.TASK_ID = WBS_WFSTAGEDETAILS.TASK_ID )";
            else
                sTables[0] = " DELETE from WBS_WFSTAGEDETAILS WHERE TASK_ID IN ( SELECT DISTINCT TASK_ID FROM WBS_DETAILS WHERE  WBS_ID  = " + iSharedWbsId + " AND (STATUS<>4) )";
            sTables[1] = " DELETE  from WBS_DETAILS where  WBS_ID = " + iSharedWbsId;
            sTables[2] = " DELETE from TASK_LINKED_WBS where  WBS_ID =" + iSharedWbsId;
            // Plan template rows are cleared only for tasks of this WBS with STATUS 0 or 1.
            sTables[3] = " DELETE from WBS_WF_PLAN_TEMPLATE_DTL where  TASK_ID IN ( SELECT DISTINCT TASK_ID FROM WBS_DETAILS WHERE  WBS_ID  = " + iSharedWbsId + " AND (STATUS=0 OR STATUS=1) )";
            
            // The first cell of oDsTaskUpdate.Tables[3] gives the number of custom property
            // tables, and one delete is built per table. For example, a count of 3 yields deletes
            // for CUSTOM_OBJECT_CHAR_DETAILS_1 to _3, stored at indexes 0 to 2. If the cell does
            // not parse, lTempCnt stays 0 and the arrays are empty.
            if (oDsTaskUpdate.Tables[3].Rows.Count > 0)
            {
                 Int32.TryParse(oDsTaskUpdate.Tables[3].Rows[0][0].ToString(),out lTempCnt);
                sSql1 = new string[lTempCnt];
                sl_QRY_LOC = new System.Collections.SortedList[lTempCnt];
                for (int iTable = 1; iTable <= lTempCnt; iTable++)
                {
                    // Table suffix n is stored at index n-1, and the custom property loop reads it
                    // back with the same offset. Only rows with OBJECT = 1 for tasks of this WBS
                    // are removed.
                    sSql1[iTable - 1] = "  DELETE  FROM CUSTOM_OBJECT_CHAR_DETAILS_" + iTable + "  WHERE OBJECT_ID IN( select task_id from WBS_DETAILS where  WBS_ID =  " + iSharedWbsId + " )   AND   CUSTOM_OBJECT_CHAR_DETAILS_" + iTable + ".OBJECT = " + 1 + "";


                }
            }


            if (oDtWBS_DETAILS != null && oDtWBS_DETAILS.Rows.Count > 0)
			{
				DataSet dsTaskData=new DataSet();

				sErr=string.Empty;
			
				// A DataTable can belong to only one DataSet at a time, so oDtWBS_DETAILS must not
				// already sit in another DataSet here.
				dsTaskData.Tables.Add(oDtWBS_DETAILS);

                iBlkCpyRetVal = oTools.BulkCopy(dsTaskData, sTables, sTags, "WBS_DETAILS", ref  sErr);

                // The four pre-delete statements are blanked so the later BulkCopy calls, which
                // receive the same array, do not run them again.
                sTables[0] = "";
                sTables[1] = "";
                sTables[2] = "";
                sTables[3] = "";

                if (iBlkCpyRetVal == -1)
				{
                    iRetVal = iBlkCpyRetVal;
					throw(new Exception(sErr));
				}
		
		
				//update parent task summary information
				string[] stkSql=new string[1];
				string[] stkTags=new string[1];
				sErr=string.Empty;
				// The procedure takes the WBS id and 0. Anything other than exactly 1 from
				// ExecuteSQL stops the save.
				stkSql[0]="EXEC UPDATE_PARENT_TASK_DETAILS "+iSharedWbsId+",0";
				if(oTools.ExecuteSQL(oTools.Native,stkSql,ref stkTags,ref sErr)!=1)
				{
					iRetVal=-1;
					throw(new Exception(sErr));
				}
                // Each completed step adds 50, so the bar's Maximum has to cover 50 per step that
                // runs; a Value above Maximum throws.
                pgrsBar1.Value = pgrsBar1.Value + 50;
				dsTaskData=null;
			}
            sTables[0] = sTables[1] = sTables[2] = sTables[3] = "";
			
			if (oDtWBS_TASK_ACCESS_RES != null && oDtWBS_TASK_ACCESS_RES.Rows.Count > 0)
			{
				DataSet	dsTaskResource=new DataSet();

                dsTaskResource.Tables.Add(oDtWBS_TASK_ACCESS_RES);

                // All user rows for tasks of this WBS are deleted before the new rows are copied.
                // The slot is blanked right after so no later copy repeats the delete.
                sTables[0] = "DELETE FROM WBS_TASK_USERS WHERE TASK_ID IN  (SELECT TASK_ID FROM WBS_DETAILS WHERE  WBS_ID=" + iSharedWbsId + ")";

                iBlkCpyRetVal = oTools.BulkCopy(dsTaskResource, sTables, sTags, "WBS_TASK_USERS", ref sErr);
                sTables[0] = "";
				if (iBlkCpyRetVal == -1)
				{
                    iRetVal = iBlkCpyRetVal;
					throw(new Exception(sErr));
				}
                pgrsBar1.Value = pgrsBar1.Value + 50;
				dsTaskResource=null;
			}


            if (oDtWBS_TASK_RESOURCE_DUR != null && oDtWBS_TASK_RESOURCE_DUR.Rows.Count > 0)
			{
				DataSet	dsTaskResource=new DataSet();

                dsTaskResource.Tables.Add(oDtWBS_TASK_RESOURCE_DUR);

                // Resource duration rows follow the same delete-then-copy pattern as task users,
                // with the slot blanked afterwards.
                sTables[0] = "DELETE FROM WBS_TASK_RESOURCE_DUR WHERE TASK_ID IN  (SELECT TASK_ID FROM WBS_DETAILS WHERE  WBS_ID=" + iSharedWbsId + ")";

                iBlkCpyRetVal = oTools.BulkCopy(dsTaskResource, sTables, sTags, "WBS_TASK_RESOURCE_DUR", ref sErr);
                sTables[0] = "";
				if (iBlkCpyRetVal == -1)
				{
                    iRetVal = iBlkCpyRetVal;
					throw(new Exception(sErr));
				}
                pgrsBar1.Value = pgrsBar1.Value + 50;
				dsTaskResource=null;
			}

			if (oDtTASK_LINKED_WBS != null && oDtTASK_LINKED_WBS.Rows.Count > 0)
			{
				DataSet	dsWbsTaskLink = new DataSet();

                dsWbsTaskLink.Tables.Add(oDtTASK_LINKED_WBS);
                // Link rows get no delete of their own here. Their delete went out in slot 2 with
                // the WBS_DETAILS copy, and all slots are now blank.
                iBlkCpyRetVal = oTools.BulkCopy(dsWbsTaskLink, sTables, sTags, "TASK_LINKED_WBS", ref sErr);
                if (iBlkCpyRetVal == -1)
				{
                    iRetVal = iBlkCpyRetVal;
					throw(new Exception(sErr));
				}
                pgrsBar1.Value = pgrsBar1.Value + 50;
				dsWbsTaskLink = null;
			}

			// The stage rows being replaced were removed by slot 0 during the WBS_DETAILS copy.
			if (oDsNewDetails != null && oDsNewDetails.Rows.Count > 0)
			{
				DataSet dsWfPlanTemp = new DataSet();
				// Removing the column changes oDsNewDetails itself, not a copy, so WF_TEAM_ID is
				// gone from it after this step.
				oDsNewDetails.Columns.Remove("WF_TEAM_ID"); //not an actual column
				dsWfPlanTemp.Tables.Add(oDsNewDetails);

				iBlkCpyRetVal = oTools.BulkCopy(dsWfPlanTemp, sTables, sTags, "WBS_WFSTAGEDETAILS", ref sErr);
				if (iBlkCpyRetVal == -1)
				{
                    iRetVal = iBlkCpyRetVal;
					throw(new Exception(sErr));
				}
                pgrsBar1.Value = pgrsBar1.Value + 50;
				dsWfPlanTemp = null;
			}
			
			if (oDsNewUpadateDetails != null && oDsNewUpadateDetails.Rows.Count > 0)
			{
				DataSet dsWfPlanTemp = new DataSet();

				dsWfPlanTemp.Tables.Add(oDsNewUpadateDetails);

				// These plan template rows replace those cleared by slot 3 for tasks with STATUS 0
				// or 1.
				iBlkCpyRetVal = oTools.BulkCopy(dsWfPlanTemp, sTables, sTags, "WBS_WF_PLAN_TEMPLATE_DTL", ref sErr);
				if (iBlkCpyRetVal == -1)
				{
                    iRetVal = iBlkCpyRetVal;
					throw(new Exception(sErr));
				}
                pgrsBar1.Value = pgrsBar1.Value + 50;
				dsWfPlanTemp = null;
			}

			//Inserting DataSet(s) As Custom Properties For Task
			if (oDsCustProperty != null && oDsCustProperty.Tables.Count > 0)
			{
				DataSet dsCusObjChrDet = null;
				DataTable dtCusObjChrDet = null;

				// Table i-1 of oDsCustProperty goes to CUSTOM_OBJECT_CHAR_DETAILS_i with its own
				// delete sSql1[i-1]. For example, the table at index 1 is copied to
				// CUSTOM_OBJECT_CHAR_DETAILS_2 after running sSql1[1]. sSql1 therefore needs at
				// least as many entries as there are tables.
				for (int i = 1; i <= oDsCustProperty.Tables.Count; i++)
				{
					dsCusObjChrDet = new DataSet();
					// The table is copied because it already belongs to oDsCustProperty and cannot
					// be added to a second DataSet.
					dtCusObjChrDet = oDsCustProperty.Tables[i-1].Copy();

					// Skipping also skips that table's delete, so existing values in that table
					// stay as they are.
					if (dtCusObjChrDet.Rows.Count == 0)
						continue; //If there are no rows do not do a blk copy

					dsCusObjChrDet.Tables.Add(dtCusObjChrDet);

					string[] sCustSql = new string[1];
					string[] sCustTags = new string[1];
					sCustSql[0] = sSql1[i-1].ToString();
					
					iBlkCpyRetVal = oTools.BulkCopy(dsCusObjChrDet, sCustSql, sCustTags, "CUSTOM_OBJECT_CHAR_DETAILS_" + i + "", ref sErr);
					if(iBlkCpyRetVal==-1)
					{
						// Message M_5849 is put in front of the BulkCopy error text.
						sErr = WMsg.MsgManager.GetMessage("M_5849") + sErr;
						iRetVal = iBlkCpyRetVal;
						throw(new Exception(sErr));
					}

				}//for

                dsCusObjChrDet = null;
				dtCusObjChrDet = null;
                // Any failure while saving list-of-value selections, including the exception
                // thrown below, is caught and dropped, so it never stops the rest of the save.
                try
                {
                    //FOR Custom Property LOV
                    if (oDtCustomLov != null && oDtCustomLov.Rows.Count > 0)
                    {
                        oTransactions = new ArrayList(0);
                        if (oCustom == null)
                            oCustom = new CustomProperties.Custom(ref oTools);
                        // The save counts as successful only when it returns 1.
                        int iProc = oCustom.SaveCustomLovInObjects(ref oTransactions, oDtCustomLov, -1, -1, 0, ref sErr);
                        if (iProc != 1)
                            throw (new Exception("Task update successfully, Failed to add multiple lov list.\n"+sErr));
                    }
                }
                catch
                {
                }
			}	

            //Update Document Details
            iRetVal = UpdateDocumentDetails(oDs, ref sErr);
            // UpdateDocumentDetails returns 0 when no linked documents exist and 1 after updating
            // them. Only -1 stops the save.
            if (iRetVal == -1)
            {
                iLoc = iRetVal;
                throw (new Exception(sErr));
            }

			iRetVal = 0;
			// The existing task rows in oDsTaskUpdate.Tables[0] are compared with the imported
			// rows to find tasks whose workflow team changed.
			iRetVal = AddWorkflowResourceToTask(oDsTaskUpdate.Tables[0],oDtWBS_DETAILS,iOrderID,ref sErr);
			if(iRetVal==-1)
			{
				iLoc=iRetVal;
				throw(new Exception(sErr));
			}

			//If Everything Executed Commit Transaction 
			if (oTools.DBTransaction("C",ref sErr) == -1)
				throw(new Exception(sErr));

			try
        	{
               // The progress update is wrapped so that a display problem cannot fail a save that
               // has already been committed.
               pgrsBar1.Value = pgrsBar1.Maximum; //To Indicate 100% Completed                                                    
            }
            catch
            {
               
            }
        	
		   return 1;
		}

        /// <summary>
        /// All linked output documents (LINK_TYPE 0, OBJECT_TYPE 0) of the WBS are loaded in one
        /// query. For each task row of oDsTaskDet.Tables[0] that carries a doc geno key or approval
        /// code, the task's document OBJECT_IDs are joined into a comma list and updated in one
        /// DocumentTools call. The method returns -1 on a query or update failure and 0 when there
        /// is nothing linked.
        /// </summary>
        private int UpdateDocumentDetails(DataSet oDsTaskDet, ref string sErr)
        {
            int iRetVal = 0;
            int iDocGenoKey = 0;
            string sAppCode = string.Empty;
            Utilities.DocumentTools oDocTools = new Utilities.DocumentTools(ref oTools);
            string[] sSql = new string[1];
            StringBuilder oSbTaskIds = null;
            DataRow[] oDrLnkedDocs;
            DataSet oDsLinkedObjDocDet=new DataSet();
            try
            {
                sSql[0] = "*,SELECT WO.TASK_ID,WO.OBJECT_TYPE,WO.LINK_TYPE,WO.OBJECT_ID FROM WBS_OBJECTS WO INNER JOIN WBS_DETAILS WD ON WO.TASK_ID = WD.TASK_ID " +
                           " WHERE WD.WBS_ID =" + iSharedWbsId +
                           " AND LINK_TYPE=0" +
                           " AND OBJECT_TYPE=0";


                iRetVal = oTools.GetData(oTools.Native, sSql, ref oDsLinkedObjDocDet, ref sErr);
                if (iRetVal == -1)
                    return -1;

                if (oDsLinkedObjDocDet == null || oDsLinkedObjDocDet.Tables.Count == 0 || oDsLinkedObjDocDet.Tables[0].Rows.Count == 0) // No linked documents so exit
                    return 0;

                foreach (DataRow oDr in oDsTaskDet.Tables[0].Rows)
                {
                    iDocGenoKey = 0;
                    sAppCode = string.Empty;
                    // The key is read only when the column exists and is not blank. A non-numeric
                    // value makes Convert.ToInt32 throw, and the exception leaves the method
                    // through the finally block.
                    if (oDr.Table.Columns.Contains("DOC_GENO_KEY") && oDr["DOC_GENO_KEY"] != DBNull.Value && oDr["DOC_GENO_KEY"].ToString().Length > 0)
                        iDocGenoKey = Convert.ToInt32(oDr["DOC_GENO_KEY"].ToString());

                    if (oDr.Table.Columns.Contains("Approval Requirement Code") && oDr["Approval Requirement Code"] != DBNull.Value && oDr["Approval Requirement Code"].ToString().Length > 0)
                        sAppCode = oDr["Approval Requirement Code"].ToString();

                    if (iDocGenoKey > 0 || sAppCode.Length > 0) //Update only If docgeno key or approval code is set
                    {
                        // Example: a task with linked documents 12 and 15 produces the list
                        // "12,15".
                        oDrLnkedDocs = oDsLinkedObjDocDet.Tables[0].Select("TASK_ID=" + Convert.ToInt32(oDr["TASK_ID"].ToString()) +
                                                                           " AND LINK_TYPE=0" +
                                                                           " AND OBJECT_TYPE=0");
                      

                        oSbTaskIds = new StringBuilder();

                        foreach (DataRow oDrDet in oDrLnkedDocs)
                        {
                            if (oSbTaskIds.Length == 0)
                                oSbTaskIds.Append(oDrDet["OBJECT_ID"].ToString());
                            else
                            {
                                oSbTaskIds.Append(",");
                                oSbTaskIds.Append(oDrDet["OBJECT_ID"].ToString());
                            }
                        }//Foreach

                        if (oSbTaskIds.Length > 0)
                        {
                            // Every document in the list receives the same geno key and approval
                            // code. The four other detail arguments are passed as empty strings.
                            iRetVal = oDocTools.UpdateDocumentDetails(oSbTaskIds.ToString(), iDocGenoKey, string.Empty, string.Empty, string.Empty, string.Empty, sAppCode, ref sErr);
                            if (iRetVal == -1)
                                return -1;
                        }//if

                        oSbTaskIds = null;
                        oDrLnkedDocs = null;
                    }//If
                }//Foreach

                return 1;
            }
            finally
            {
                oDocTools = null;
                sSql = null;
                oSbTaskIds = null;
                oDrLnkedDocs = null;
                oDsLinkedObjDocDet =null;
            }
        }

		/// <summary>
		/// Only imported rows that have a workflow team, have IS_DELETED 0 and already exist in
		/// oDtExtTaskDet with a different WF_TEAM_ID are handled. Statements for all such tasks are
		/// gathered in alSqlList and run in a single ExecuteSQL call at the end. Any exception
		/// returns -1.
		/// </summary>
		private int AddWorkflowResourceToTask(DataTable oDtExtTaskDet,DataTable oDtNewTaskDet, int iOrderId, ref string sErr)
		{
			int iRetVal = 0;
			int iWfTeamId = 0;
			int iTaskId = 0;
			int iRevNo = 0;
			int iSystemId = 0;
            int iDocGenoKeyValue =0;
			bool bDocElement = false;
			int iAreaId;
			int iStructureId;
			decimal decTkDur = 0;
			decimal decTkCost = 0;
			decimal decMatCost = 0;
			DataSet oDsTeam = new DataSet();
			DataSet oDsTeamMember = new DataSet();
			DataSet oDsResults = new DataSet();
			string[] sSql = null;
			string[] sColumns = null;
			ArrayList alSqlList = new ArrayList();
			DataRow[] oDrNewTask = null;
            string sSql1 = string.Empty;
            string sSql2 = string.Empty;

			try
			{
				foreach (DataRow dr in oDtNewTaskDet.Rows)
				{
					// IS_DELETED must hold a number, otherwise Convert.ToInt32 throws and the
					// method returns -1.
					if (dr["WF_TEAM_ID"].ToString().Length > 0 && Convert.ToInt32(dr["IS_DELETED"].ToString()) == 0)
					{
						oDrNewTask = oDtExtTaskDet.Select("TASK_ID=" + dr["TASK_ID"].ToString());

						// Example: an existing team 5 and an imported team 7 cause the task's
						// resources to be rebuilt. Matching teams, or a task missing from the
						// existing rows, are skipped.
						if ((oDrNewTask.Length > 0) && (oDrNewTask[0]["WF_TEAM_ID"].ToString() != dr["WF_TEAM_ID"].ToString()))
						{
                            Int32.TryParse(dr["WF_TEAM_ID"].ToString(), out iWfTeamId);
                            Int32.TryParse(dr["TASK_ID"].ToString(), out iTaskId);
                            Int32.TryParse(oDrNewTask[0]["TASK_REVNO"].ToString(), out iRevNo);
							if (Convert.ToInt32(oDrNewTask[0]["IS_DOCUMENTTASK"].ToString()) == 1)
								bDocElement = true;
							else
								bDocElement = false;
                            Int32.TryParse(dr["DOC_GENO_KEY"].ToString(), out iDocGenoKeyValue);
                            Int32.TryParse(dr["STRUCTURE_ID"].ToString(), out iStructureId); 
                            Int32.TryParse(dr["AREACODE_ID"].ToString(), out iAreaId);
							
							// Besides the team datasets, this call returns the task's cost,
							// duration and material cost by ref. The cost and duration feed the
							// budget update below.
							oTools.oIShowObj.GetTaskWorkflowResources(iWfTeamId,iTaskId,iRevNo,bDocElement,iDocGenoKeyValue,iOrderId,iStructureId,iAreaId,1,ref decTkCost,ref decTkDur,ref decMatCost,ref oDsTeam,ref oDsTeamMember,ref oDsResults,ref sErr);
							
							sSql = null;
							if (oDsTeamMember != null && oDsTeamMember.Tables.Count>0 && oDsTeamMember.Tables[0].Rows.Count > 0)
								oTools.oIShowObj.AddResourcesToTask(iTaskId,iRevNo, oDsTeamMember, ref sSql, ref sErr);
							if (sSql != null && sSql.Length != 0)
							{
								// The task's old duration rows are queued ahead of the new
								// resource statements, so in the final batch the delete comes
								// before the inserts.
								sSql1 = "DELETE FROM WBS_TASK_RESOURCE_DUR WHERE TASK_ID = " + iTaskId;
								alSqlList.Add(sSql1);
								
								for(int iSql=0;iSql<sSql.Length;iSql++)
								{
									alSqlList.Add(sSql[iSql]);
								}
								
								// Budgeted duration and cost are filled from the workflow totals
								// only when the imported row left BUDGETED_DURATION blank.
								if(dr["BUDGETED_DURATION"].ToString().Length==0) 
								{
									sSql2 = "UPDATE WBS_DETAILS SET BUDGETED_DURATION=" + decTkDur.ToString(System.Globalization.CultureInfo.InvariantCulture) +
											",BUDGETED_COST=" + decTkCost.ToString(System.Globalization.CultureInfo.InvariantCulture) +
											" WHERE TASK_ID=" + iTaskId + "";
									alSqlList.Add(sSql2);
								}
							}
						}
					}
				}
				if(alSqlList.Count>0)
				{
					sSql = null;
					sColumns = null;
					sSql = new string[alSqlList.Count];
					sColumns = new string[sSql.Length];
					alSqlList.CopyTo(sSql);	
                    // sColumns is sized to match the statement array passed to ExecuteSQL.
                    iRetVal = oTools.ExecuteSQL(oTools.Native, sSql, ref sColumns, ref sErr);
					if (iRetVal == -1)
						return -1;
				}

				return 1;
			}
			catch(Exception exp)
			{
				sErr = exp.Message;
				sColumns = null;
                sSql = null;
				return -1;
			}
			finally
			{
                sSql = null;
                sColumns = null;
				oDrNewTask = null;
				oDsTeam = null;
				oDsTeamMember = null;
				oDsResults = null;
                sSql = null;
			}
            
		}

        /// <summary>
        /// Looks up the STRUCTURE_ID of the current order's structure whose GROUP_CODE equals
        /// sStmCode, taking the first row if several match. It returns -1 for an empty code (with
        /// message M_7073), a failed query, no match or any exception, which is logged.
        /// </summary>
        private int GetSystemID(string sStmCode, ref string sErr)
        {
            string[] sSql = null;
            sErr = string.Empty;
            DataSet oDs = null;

            int iRetVal;
            int iSystemID;
            try
            {
                if (!(sStmCode.Length > 0))
                {
                    sErr = WMsg.MsgManager.GetMessage("M_7073");//Structure code is empty ...
                    return -1;
                }

                sSql = new string[1];
                // The code passes through oTools.CompileSQL before it is placed inside the N''
                // literal.
                sSql[0] = "*,SELECT STRUCTURE_ID FROM ORDER_STRUCTURE WHERE ORDER_ID=" + iOrderID + " AND GROUP_CODE=N'" + oTools.CompileSQL(sStmCode) + "'";
                oDs = new DataSet();
                iRetVal = oTools.GetData(oTools.Native, sSql, ref oDs, ref sErr);
                if (iRetVal == 1)
                {
                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                        iSystemID = Convert.ToInt32(oDs.Tables[0].Rows[0]["STRUCTURE_ID"].ToString());
                    else
                        iSystemID = -1;
                }
                else
                    iSystemID = -1;

                return iSystemID;
            }
            catch (Exception ex)
            {
                // Logging has its own try so that a logging failure cannot replace the -1 result.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Task Linking and Sequencing");
                }
                catch 
                {
                }
                return -1;
            }
            finally
            {
                sSql = null;
                oDs = null;
            }
        }

        /// <summary>
        /// Asks a Yes/No question built from sMessage and M_69. On Yes, it gathers the GENO_KEY
        /// values of oDsGenkeys.Tables[0] and loads the tasks among sSTaskIDs that have those keys,
        /// together with their genealogy strings. Every failure is shown as a warning box instead
        /// of being thrown to the caller.
        /// </summary>
        private void ShowErrorDetails(DataSet oDsGenkeys, string sMessage, string sTaskGenoKey, string sSTaskIDs)
        {
            string sErr = string.Empty;
            string[] sSql = new string[1];
            int iRetVal = -1;
            try
            {
                // Button2 is the default, so pressing Enter answers No and nothing is loaded.
                DialogResult retval = MessageBox.Show(oTools.GetMessage(sMessage + WMsg.MsgManager.GetMessage("M_69"), 2100204, false), oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (retval == DialogResult.Yes)
                {
                    // The incoming sTaskGenoKey is discarded and rebuilt. For example, rows with
                    // keys 4 and 9 give "4,9".
                    sTaskGenoKey = string.Empty;
                    foreach (DataRow oDr in oDsGenkeys.Tables[0].Rows)
                    {
                        if (sTaskGenoKey != string.Empty)
                            sTaskGenoKey += ",";
                        sTaskGenoKey += oDr["GENO_KEY"].ToString();
                    }
                    // An empty key list is reported as a failure before the query runs, so no
                    // empty IN () list is ever sent.
                    if (sTaskGenoKey == string.Empty)
                        throw (new Exception("Failed to retrieve the details."));

                    DataSet oDs = new DataSet();
                    sSql[0] = "*, select TASK_ID,TASK_NAME as TASK,GENEALOGY_STRING AS GENEALOGY from WBS_DETAILS,GENEALOGY  Where WBS_DETAILS.GENO_KEY=GENEALOGY.GENO_KEY and TASK_ID  IN(" + sSTaskIDs.ToString() + ") and WBS_DETAILS.GENO_KEY  IN(" + sTaskGenoKey + ")";

                    iRetVal = oTools.GetData(oTools.Native, sSql, ref oDs, ref sErr);
                    if (iRetVal == -1)
                    {
                        throw (new Exception("Failed to retrieve the details."));
                    }
                    if (oDs == null || oDs.Tables.Count <= 0 || oDs.Tables[0].Rows.Count <= 0)
                    {
                        throw (new Exception("Failed to retrieve the details."));
                    }



                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);

            }
            finally
            {
                sErr = null;
                sSql = null;

            }
        }
    }

}
