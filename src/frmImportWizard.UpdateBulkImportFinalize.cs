/*
 * Finishes a bulk import of WBS tasks held in the TASKS table of oDsImportFromExcel. Tasks with
 * status 2 and row status 'A' go to the workflow's BulkAssign, and any task flagged with a process
 * status of -1 is reset to status 1 and logged in a failed-tasks table. Every added or updated row
 * is then reported, marked 'O' if it was added, and given resource SQL, either from the workflow
 * or from the workspace user's groups, along with a budgeted duration and cost. Rows left as 'U'
 * become WBS_DETAILS statements, which are joined with the collected resource statements and run
 * inside one database transaction in chunks of up to 1000. The finally block commits only after
 * every chunk ran and rolls back otherwise, then shows the failed-task grid, the help grid or the
 * error.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace ImportWizard
{
	public partial class frmImportWizard : System.Windows.Forms.Form
	{
		#region BULK UPDATE
		/// <summary>
		/// To approve tasks
		/// </summary>
		private void UpdateBulkImportFinalize(DataSet oDsWBSDetails)
		{
			// iResult takes the codes returned by GetData, MakeSql and ExecuteSQL, where 1 is
			// success and -1 is failure, as the checks below read them.
			int iResult=-1;
			int iTaskId=0,iRoleId=0;
			// iTransResult starts at -1 so the finally block can tell whether a transaction was
			// ever begun, and iUpdated becomes 1 only after every statement batch has executed.
			int iStrucId=0,iTransResult=-1,iUpdated=0;
			int iAreaId=0,iParsedTeamId=0;
			// itrans is set by MakeSql and is then used as the first free slot of sXML; iDBTrans
			// first sizes the resource arrays and later holds the total statement count.
			int iWFTeamId=0,itrans=0,iDBTrans=0;
			decimal dDuration=0;
			decimal dManHourRate=0, dActCost=0;
			string sEMsg=string.Empty, sErrorMsg=string.Empty, sPartNo=string.Empty, sDate = oWBSTools.GetDate();
			// strParam is a one-slot array that is reused to pass a single query to GetData.
			string [] sXML=null, sCreatorResources = null, sAreaAttirbutes = null, sArray = null, sTables=null, sSycnStuctureScopesSql=null, sGenealogyColumns=null, sSkipColumns=null, sResults=null, strParam = new string[1];
			// Resource statements from every task pile up here so they can be appended to the
			// WBS_DETAILS statements and run in the same transaction.
			System.Collections.ArrayList arrySql = new System.Collections.ArrayList();
			// These flags turn true only when TASKS already had STRUCTURE_ID or AREACODE_ID; when
			// the column is added here they stay false and the per-task filter lookups are
			// skipped.
			bool bAddedStructureId = false, bAddedAreaId = false;
			WBSTools oWbsTools = null;			
			Workflow.cWorkFlow oWFTools = null;		
			Utilities.OrderTools oOrdTools=null;
			Utilities.WBSPublicTools oWBSPulicTool = null;

			DataRow oDr = null;
			DataRow oDrNew = null;
			DataRow oDrEach = null;
			
			DataRow[] oDrDel1 = null;
			DataRow[] oDrSel = null;
			DataRow[] oDrNetSucc = null;			

			DataTable oDtHelpsCopy = null;
			DataTable oDtResource=null;
			DataTable oDtFailedTasks = null;

			DataSet oDsRes = null;
			DataSet oDsTask=null;
			DataSet oDsReturnVal=null;
			DataSet oMessageDs = null;
			DataSet oDs = null;

			try
			{
				Cursor.Current = Cursors.WaitCursor;
				oTools.Msg("Approving, please wait...");

				// Returning here still runs the finally block, which sees iTransResult -1 and an
				// empty sEMsg, so it only resets the cursor and the status message.
				if(WbsId <= 0 || oDsImportFromExcel.Tables["TASKS"].Rows.Count <= 0)
					return;

				#region BULK ASSIGN APPROVAL PENDING TASKS

				oWFTools = new Workflow.cWorkFlow(ref oTools);
				oOrdTools = new Utilities.OrderTools(ref oTools);

				//Get all tasks with status as APPROVAL PENDING and call bulk assign

				if( oDsImportFromExcel.Tables["TASKS"].Columns.Contains("STRUCTURE_ID") )
				{
					bAddedStructureId = true;
				}
				else
					oDsImportFromExcel.Tables["TASKS"].Columns.Add("STRUCTURE_ID", typeof(int));


				if( oDsImportFromExcel.Tables["TASKS"].Columns.Contains("AREACODE_ID") )
				{
					bAddedAreaId = true;
				}
				else
					oDsImportFromExcel.Tables["TASKS"].Columns.Add("AREACODE_ID", typeof(int));

				oDsRes = new DataSet();
				oDsTask = new DataSet();
				oDsReturnVal = new DataSet();					

				// Only tasks with STATUS 2 and ROW_STATUS 'A' are copied into oDsTask; if none
				// match, the check below skips the whole assignment block.
				oDsTask.Merge(oDsImportFromExcel.Tables["TASKS"].Select("STATUS = 2 AND ROW_STATUS = 'A' "));
				
				if(oDsTask != null && oDsTask.Tables.Count > 0 && oDsTask.Tables[0].Rows.Count > 0)
				{
					// Expression columns give every row the constant object type 'TSK' and the
					// current iOrderId, and the other added columns start as null.
					oDsTask.Tables[0].Columns.Add("OBJECT_TYPE", typeof(System.String), "'TSK'" );
					oDsTask.Tables[0].Columns.Add("ORDER_ID", typeof(System.Int32), iOrderId.ToString() );
					oDsTask.Tables[0].Columns.Add("IS_DYNAMIC_ASSIGN", typeof(System.Int32));
					oDsTask.Tables[0].Columns.Add("RUN_ID_NEEDED", typeof(System.String));
					oDsTask.Tables[0].Columns.Add("MAIL_REQUIRED", typeof(System.String));
					oDsTask.Tables[0].Columns.Add("APPROVAL_OF_STAGE", typeof(System.String));
					oDsTask.Tables[0].Columns.Add("MESSAGE", typeof(System.String));	

					// The renames act on the merged copy, so TASKS keeps TASK_ID, STRUCTURE_ID and
					// AREACODE_ID for the later loop and the WBS_DETAILS save.
					oDsTask.Tables[0].Columns["TASK_ID"].ColumnName = "OBJECT_ID";
					oDsTask.Tables[0].Columns["STRUCTURE_ID"].ColumnName = "SYSTEM_ID";
					oDsTask.Tables[0].Columns["AREACODE_ID"].ColumnName = "AREA_CODE_ID";

					// Rows whose WF_TEAM_ID is 1 are also passed to BulkAssign as the resource
					// set, with WORKSPACE_USER renamed to LOGIN_NAME.
					oDsRes.Merge(oDsTask.Tables[0].Select("WF_TEAM_ID = 1"));

					if (oDsRes != null && oDsRes.Tables.Count > 0 && oDsRes.Tables[0].Rows.Count > 0 )
						oDsRes.Tables[0].Columns["WORKSPACE_USER"].ColumnName = "LOGIN_NAME";

					// oDsTask is passed by ref and oDsReturnVal is filled by the call; both are
					// then searched for rows whose _PROCESS_STATUS_ is -1.
					oWFTools.BulkAssign(ref oDsTask, ref oDsReturnVal, oDsRes, ref sErrorMsg);

					if (oDsReturnVal.Tables["INPUT_MAIN"].Columns.Contains("_PROCESS_STATUS_"))
					{
						// Here the status is compared as the string '-1', while the pass over
						// oDsTask below compares it as a number.
						oDrNetSucc = oDsReturnVal.Tables["INPUT_MAIN"].Select("_PROCESS_STATUS_ = '-1'");

						if(oDrNetSucc !=null && oDrNetSucc.Length >0)
						{
							for(int i=0; i < oDrNetSucc.Length; i++)
							{
								// Each flagged task is found again in TASKS by its id and reset to
								// status 1 with 0 percent complete and no actual start date;
								// ROW_STATUS 'U' makes sure it is written back in the WBS_DETAILS
								// save.
								oDrDel1 = oDsImportFromExcel.Tables["TASKS"].Select("TASK_ID = " + oDrNetSucc[i]["OBJECT_ID"].ToString());

								if(oDrDel1.Length >0)
								{
									oDrDel1[0]["STATUS"] = 1;
									oDrDel1[0]["PERCENT_COMPLETED"] = 0;
									oDrDel1[0]["ACT_START_DATE"] = DBNull.Value;
									oDrDel1[0]["ROW_STATUS"] = "U";
								}

								// The failed-task table is created on the first failure and stays
								// null when nothing failed, which decides which dialog the finally
								// block shows.
								if ( oDtFailedTasks == null )
								{
									oDtFailedTasks = new DataTable();
									oDtFailedTasks.Columns.Add("TASK_ID");
									oDtFailedTasks.Columns.Add("TASK_NAME");
									oDtFailedTasks.Columns.Add("STATUS");
									oDtFailedTasks.Columns.Add("DESCRIPTION");
									oDtFailedTasks.AcceptChanges();
								}

								oDr = oDtFailedTasks.NewRow();
								oDr["TASK_ID"] = oDrNetSucc[i]["OBJECT_ID"];
								// The task name is read from oDsTask by OBJECT_ID, and the error
								// text from BulkAssign is appended to the description.
								oDr["TASK_NAME"] = oDsTask.Tables[0].Select("OBJECT_ID = " + oDrNetSucc[i]["OBJECT_ID"])[0]["TASK_NAME"].ToString();
								oDr["STATUS"] = WMsg.MsgManager.GetMessage( "M_1621" );
								oDr["DESCRIPTION"] = "Failed to send the task, task is updated as scheduled status." + sErrorMsg;

								oDtFailedTasks.Rows.Add( oDr );
							}

							oDtFailedTasks.AcceptChanges();
							// AcceptChanges keeps the reset values; the pending save is carried by
							// the ROW_STATUS value, not by the DataRow state.
							oDsImportFromExcel.AcceptChanges();
						}
					}


					if (oDsTask.Tables[0].Columns.Contains("_PROCESS_STATUS_"))
					{
						oDrNetSucc = oDsTask.Tables[0].Select("_PROCESS_STATUS_ = -1");

						if(oDrNetSucc !=null && oDrNetSucc.Length >0)
						{
							oDr = null;

							for(int i=0; i < oDrNetSucc.Length; i++)
							{
								oDrDel1 = oDsImportFromExcel.Tables["TASKS"].Select("TASK_ID = " + oDrNetSucc[i]["OBJECT_ID"].ToString());

								if(oDrDel1.Length >0)
								{
									oDrDel1[0]["STATUS"] = 1;
									oDrDel1[0]["PERCENT_COMPLETED"] = 0;
									oDrDel1[0]["ACT_START_DATE"] = DBNull.Value;
									oDrDel1[0]["ROW_STATUS"] = "U";
								}

								if ( oDtFailedTasks == null )
								{
									oDtFailedTasks = new DataTable();
									oDtFailedTasks.Columns.Add("TASK_ID");
									oDtFailedTasks.Columns.Add("TASK_NAME");
									oDtFailedTasks.Columns.Add("STATUS");
									oDtFailedTasks.Columns.Add("DESCRIPTION");
									oDtFailedTasks.AcceptChanges();
								}

								oDr = oDtFailedTasks.NewRow();
								oDr["TASK_ID"] = oDrNetSucc[i]["OBJECT_ID"];
								oDr["TASK_NAME"] = oDrNetSucc[i]["TASK_NAME"];
								oDr["STATUS"] = WMsg.MsgManager.GetMessage( "M_1621" );
								oDr["DESCRIPTION"] = "Failed to send the task, task is updated as scheduled status. " + sErrorMsg;

								oDtFailedTasks.Rows.Add( oDr );
							}

							oDtFailedTasks.AcceptChanges();
							oDsImportFromExcel.AcceptChanges();
						}

					}
				}
				#endregion

				#region ADD TASK RESOURCES

				// Each TASKS row is visited, including the rows just reset after failed
				// assignment.
				for( int i =0; i< oDsImportFromExcel.Tables["TASKS"].Rows.Count; i++)
				{
					// TryParse leaves 0 for an empty or non-numeric WF_TEAM_ID, so those tasks
					// take the percent-complete branch.
					int.TryParse(oDsImportFromExcel.Tables["TASKS"].Rows[i]["WF_TEAM_ID"].ToString(), out iParsedTeamId);

					if( iParsedTeamId == 0 )
					{
						if( oDsImportFromExcel.Tables["TASKS"].Rows[i]["PERCENT_COMPLETED"] != null && oDsImportFromExcel.Tables["TASKS"].Rows[i]["PERCENT_COMPLETED"].ToString() != string.Empty )
						{
							// For example, PERCENT_COMPLETED 40 sets STATUS 1 and IS_CUST_SCH 1,
							// while 0 or 100 leaves the row unchanged.
							if( (Convert.ToDecimal(oDsImportFromExcel.Tables["TASKS"].Rows[i]["PERCENT_COMPLETED"].ToString()) > 0 ) && ( Convert.ToDecimal(oDsImportFromExcel.Tables["TASKS"].Rows[i]["PERCENT_COMPLETED"].ToString()) < 100) )
							{
								oDsImportFromExcel.Tables["TASKS"].Rows[i]["STATUS"] = "1";
								oDsImportFromExcel.Tables["TASKS"].Rows[i]["IS_CUST_SCH"] = "1";

								oDsImportFromExcel.Tables["TASKS"].Rows[i].AcceptChanges();
							}
						}
					}

					// Only added ('A') or updated ('U') rows go on to the help grid and resource
					// steps.
					if( oDsImportFromExcel.Tables["TASKS"].Rows[i]["ROW_STATUS"].ToString() != "A" && oDsImportFromExcel.Tables["TASKS"].Rows[i]["ROW_STATUS"].ToString() != "U" )
						continue;

					FillHelpGrid( Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[i]["TASK_ID"]), oDsImportFromExcel.Tables["TASKS"].Rows[i]["TASK_NAME"].ToString(), "", "", "", "", "", "", "", "TASK", "Task successfully added."); //Update Grid with Success information

					// Changing 'A' to 'O' keeps the row out of the ROW_STATUS='U' save unless a
					// resource step below sets it back to 'U'.
					if ( oDsImportFromExcel.Tables["TASKS"].Rows[i]["ROW_STATUS"].ToString() == "A" )
						oDsImportFromExcel.Tables["TASKS"].Rows[i]["ROW_STATUS"] = "O";

					oDsImportFromExcel.Tables["TASKS"].Rows[i].AcceptChanges();

					//Summary task
					if ( Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[i]["IS_SUMMARY"].ToString()) == 1 )
						continue; //No Resources for Summary Tasks

					// Area, structure and team are reset for each task so that values from the
					// previous row never carry over.
					iTaskId = Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[i]["TASK_ID"]); 
					sPartNo = oDsImportFromExcel.Tables["TASKS"].Rows[i]["PART_NO"].ToString(); 	
					iAreaId=0;
					iStrucId =0;
					iWFTeamId =0;

					// The structure id reaches AddResourcesFromWorkflow only when the ORDER_SYSTEM
					// row for this order and structure has FILTER_TASK_RES_SYSTEM equal to 1;
					// otherwise iStrucId stays 0.
					if( bAddedStructureId && oDsImportFromExcel.Tables["TASKS"].Rows[i]["STRUCTURE_ID"] != DBNull.Value && Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[i]["STRUCTURE_ID"].ToString()) > 0  )
					{
						oDs = new DataSet();

						strParam[0] = "*,SELECT FILTER_TASK_RES_SYSTEM FROM ORDER_SYSTEM WHERE ORDER_ID =" + iOrderId + " AND ORD_SYS_ID =" + Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[i]["STRUCTURE_ID"].ToString()); 

						if ( oTools.GetData(oTools.Native, strParam, ref oDs, ref sErrorMsg) == 1 )
						{
							if ( oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0 )
							{
								if( Convert.ToInt32(oDs.Tables[0].Rows[0]["FILTER_TASK_RES_SYSTEM"].ToString()) == 1)
								{
									iStrucId = Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[i]["STRUCTURE_ID"].ToString());									
								}
							}
						}

					}

					// This is the same filter check for the area code, read from
					// FILTER_TASK_RES_AREA in ORDER_AREA; oDs is reused from the structure lookup.
					if( bAddedAreaId && oDsImportFromExcel.Tables["TASKS"].Rows[i]["AREACODE_ID"] != DBNull.Value && Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[i]["AREACODE_ID"].ToString()) > 0  )
					{
						strParam[0] = "*,SELECT FILTER_TASK_RES_AREA FROM ORDER_AREA WHERE ORDER_ID =" + iOrderId + " AND AREACODE_ID =" + Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[i]["AREACODE_ID"].ToString()); 

						if ( oTools.GetData(oTools.Native, strParam, ref oDs, ref sErrorMsg) == 1 )
						{
							if ( oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0 )
							{
								if( Convert.ToInt32(oDs.Tables[0].Rows[0]["FILTER_TASK_RES_AREA"].ToString()) == 1)
								{
									iAreaId = Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[i]["AREACODE_ID"].ToString());									
								}
							}
						}					
					}

					// These assignments run after the filter lookups and only take effect when
					// the lookups already allowed filtering on iAreaId and iStrucId.
					if( iAreaId > 0 && oDsImportFromExcel.Tables["TASKS"].Rows[i]["AREACODE_ID"].ToString() != string.Empty ) iAreaId = Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[i]["AREACODE_ID"].ToString()); //Area Code
					if( iStrucId > 0 && oDsImportFromExcel.Tables["TASKS"].Rows[i]["STRUCTURE_ID"].ToString() != string.Empty ) iStrucId = Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[i]["STRUCTURE_ID"].ToString()); //Structure 
					// iWFTeamId is reset per task above, so an empty WF_TEAM_ID means no
					// team.
					if( oDsImportFromExcel.Tables["TASKS"].Rows[i]["WF_TEAM_ID"].ToString() != string.Empty ) iWFTeamId = Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[i]["WF_TEAM_ID"].ToString()); 

					// Through its ref parameters, AddResourcesFromWorkflow returns the task
					// duration and an array of resource statements for this task.
					oWBSTools.AddResourcesFromWorkflow(iTaskId, iOrderId, iWFTeamId, iStrucId, iAreaId, oDsImportFromExcel.Tables["TASKS"].Rows[i], ref dDuration, ref sCreatorResources);

					if ( sCreatorResources != null && sCreatorResources.Length > 0 )
					{
						foreach(string sResource in sCreatorResources)
							arrySql.Add(sResource);

						// The budget is written only when the man-hour rate lookup does not return
						// -1; for example, a duration of 8 at a rate of 50 gives BUDGETED_COST
						// 400.
						if( !(oOrdTools.Get_ManHourRate(iOrderId, ref dManHourRate, ref sErrorMsg) == -1) )
						{
							oDsImportFromExcel.Tables["TASKS"].Rows[i]["BUDGETED_DURATION"] = dDuration;

							dActCost = dDuration * dManHourRate;

							oDsImportFromExcel.Tables["TASKS"].Rows[i]["BUDGETED_COST"] = dActCost;
						}

						// Setting 'U' queues the row for the WBS_DETAILS save even if it was
						// marked 'O' above.
						oDsImportFromExcel.Tables["TASKS"].Rows[i]["ROW_STATUS"] = "U";
					}

					// For team 1, WF_TEAM_ID is cleared and the resources come from the groups of
					// the row's WORKSPACE_USER instead of the workflow.
					if( iWFTeamId == 1 )
					{
						oDsImportFromExcel.Tables["TASKS"].Rows[i]["WF_TEAM_ID"] = DBNull.Value;

						sCreatorResources = new string[1];

						//Groups of the workspace user in the order, else the user's own groups
						string sWorkspaceUser = oDsImportFromExcel.Tables["TASKS"].Rows[i]["WORKSPACE_USER"].ToString().Replace("'", "''");

						// Single quotes in the user name were doubled above so the value stays
						// inside the N'...' literal, and iOrderId is inserted as a number.
						sCreatorResources[0] = "*,SELECT OG.LOGIN_NAME,OG.USER_GROUP_ID as GROUP_CODE,UGM.GROUP_DESC " +
								   "   FROM ORDER_RES_GROUP OG " +
								   "   INNER JOIN USER_GROUP_MSTR UGM ON OG.USER_GROUP_ID=UGM.GROUP_CODE " +
								   "   WHERE OG.LOGIN_NAME =N'" + sWorkspaceUser + "' AND ORDER_ID = " + iOrderId +
								   "   UNION " +
								   "   SELECT UG.LOGIN_NAME,UG.GROUP_CODE,UGM.GROUP_DESC " +
								   "   FROM USERS_IN_GROUP UG " +
								   "   INNER JOIN USER_GROUP_MSTR UGM ON UG.GROUP_CODE=UGM.GROUP_CODE " +
								   "   WHERE UG.LOGIN_NAME =N'" + sWorkspaceUser + "' AND " +
								   "   NOT EXISTS (SELECT OG.LOGIN_NAME FROM ORDER_RES_GROUP OG WHERE OG.LOGIN_NAME=UG.LOGIN_NAME AND ORDER_ID =" + iOrderId + " ) ";

						oDsRes = new DataSet();
						iResult = oTools.GetData(oTools.Native, sCreatorResources, ref oDsRes, ref sErrorMsg);

						oDtResource = new DataTable();
						oWbsTools = new WBSTools(ref oTools);

						oDtResource.Columns.Add("TASK_ID", typeof(int));
						oDtResource.Columns.Add("TASK_REVNO", typeof(int));
						oDtResource.Columns.Add("LOGIN_NAME", typeof(string));
						oDtResource.Columns.Add("USER_NAME", typeof(string));
						oDtResource.Columns.Add("DURATION", typeof(decimal));
						oDtResource.Columns.Add("LAST_EDITED_BY", typeof(string));
						oDtResource.Columns.Add("LAST_EDITED_ON", typeof(DateTime));
						oDtResource.Columns.Add("ROW_STATUS", typeof(string));
						oDtResource.Columns.Add("GROUP_CODE", typeof(int));
						oDtResource.AcceptChanges();

						// The key on LOGIN_NAME makes Find detect repeats, so a user reached
						// through two groups gets one row, carrying the GROUP_CODE met first.
						oDtResource.PrimaryKey = new DataColumn[]{oDtResource.Columns["LOGIN_NAME"]};

						if(oDsRes != null && oDsRes.Tables.Count > 0 && oDsRes.Tables[0].Rows.Count > 0)
						{
							for( int j =0; j < oDsRes.Tables[0].Rows.Count; j++)
							{
								oDrEach = oDsRes.Tables[0].Rows[j];

								oDr = oDtResource.Rows.Find(oDrEach["LOGIN_NAME"].ToString());

								if(oDr == null)
								{
									oDrNew = oDtResource.NewRow();
									oDrNew["TASK_ID"] = Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[i]["TASK_ID"].ToString());
									oDrNew["TASK_REVNO"] = Convert.ToInt32(oDsImportFromExcel.Tables["TASKS"].Rows[i]["TASK_REVNO"].ToString());
									oDrNew["LOGIN_NAME"] = oDrEach["LOGIN_NAME"];										
									// Resource rows start with duration 0, and USER_NAME is left
									// null because it is in the skip list passed to MakeSql.
									oDrNew["DURATION"] = 0;
									oDrNew["LAST_EDITED_BY"] = oTools.LoginName;
									oDrNew["LAST_EDITED_ON"] = oWbsTools.GetDate();
									oDrNew["GROUP_CODE"] = oDrEach["GROUP_CODE"];
									oDrNew["ROW_STATUS"] = "A";
									oDtResource.Rows.Add(oDrNew);
								}

								oDtResource.AcceptChanges();
							}

							//Make the Sqls for Resources
							sArray = new string[]{"TASK_ID","LOGIN_NAME"};
							// TASK_ID and LOGIN_NAME, with the matching types, serve as the key
							// columns of WBS_TASK_RESOURCE_DUR.
							sAreaAttirbutes = new string[]{"","" };
							sTables = new string[]{typeof(System.Int32).ToString(), typeof(System.String).ToString()};
							sSkipColumns = new string[]{"USER_NAME"};
							iResult =-1;
							// iDBTrans grows with the resource rows of every team-1 task handled
							// so far, so the array is never smaller than this task's rows;
							// unfilled slots stay null and are filtered out below.
							iDBTrans += oDtResource.Rows.Count;
							sCreatorResources = new string[iDBTrans];

							iResult = Shared.SqlTools.MakeSql(oDtResource, "WBS_TASK_RESOURCE_DUR", ref sCreatorResources, ref itrans, sArray, sTables, sAreaAttirbutes, sSkipColumns, ref sErrorMsg);

							if ( sCreatorResources != null && sCreatorResources.Length > 0 )
							{
								foreach( string sOutSql in sCreatorResources )
								{
									if( sOutSql != null )
										arrySql.Add( sOutSql );
								}

								// The budget uses dDuration from AddResourcesFromWorkflow for this
								// task, not the zero durations of the group resource rows.
								if( !(oOrdTools.Get_ManHourRate(iOrderId, ref dManHourRate, ref sErrorMsg) == -1) )
								{
									oDsImportFromExcel.Tables["TASKS"].Rows[i]["BUDGETED_DURATION"] = dDuration;

									dActCost = dDuration * dManHourRate;

									oDsImportFromExcel.Tables["TASKS"].Rows[i]["BUDGETED_COST"] = dActCost;
								}

								oDsImportFromExcel.Tables["TASKS"].Rows[i]["ROW_STATUS"] = "U";
							}
						}
					}
				}
				#endregion

				//Get the details
				oDrSel = oDsImportFromExcel.Tables["TASKS"].Select("ROW_STATUS='U'");
				// The total counts the 'U' rows plus the collected statements; for example, 3 rows
				// and 5 resource statements give 8, and a total of zero means nothing to save and
				// no transaction is opened.
				iDBTrans = oDrSel.Length ;
				iDBTrans += arrySql.Count;
				
				if(iDBTrans <= 0)
				{
					if(bIsWarning)
					{			
						// When bIsWarning is set, the user may still open a copy of oDtHelps in
						// the help grid before the method returns.
						System.Windows.Forms.DialogResult oResult = System.Windows.Forms.MessageBox.Show(WMsg.MsgManager.GetMessage("M_4465"),
							oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2);

						if(oResult == System.Windows.Forms.DialogResult.Yes)
						{
							oMessageDs = new DataSet();
							oDtHelpsCopy = oDtHelps.Copy();
							oMessageDs.Tables.Add(oDtHelpsCopy);

							Utilities.frmHelpGrid oHytDetail = new Utilities.frmHelpGrid("Bulk created details", oMessageDs, "TASK_ID");
							oHytDetail.ShowDialog();
							oHytDetail.Dispose();
						}
					}
											
					// The finally block then finds iTransResult -1 and an empty sEMsg, so it shows
					// nothing further.
					return;
				}

				// Start the TRANSACTION
				iTransResult = oTools.DBTransaction("B", ref sErrorMsg); // Transaction Begins

				// If beginning the transaction fails, iTransResult stays -1, so the finally block
				// shows the error without trying a rollback.
				if ( iTransResult == -1 ) 
					throw new Exception(oTools.GetMessage("Server transaction failed.", 2100148, true) + "\n\n" + sErrorMsg);
					
				#region SAVE WBS DETAILS
				// Sized from iDBTrans, which counts the 'U' task rows and every collected
				// statement, so the array is larger than the WBS_DETAILS statements alone.
				sXML = new string[iDBTrans];				
				sResults = new string[iDBTrans];

				// WBS_DETAILS rows are keyed by TASK_ID; sCreatorResources is reused as the skip
				// list and grows with the custom-characteristic, excluded and genealogy columns.
				sArray = new string[]{"TASK_ID"};
				sAreaAttirbutes = new string[]{""};
				sTables = new string[]{typeof(System.Int32).ToString()};
				sCreatorResources = 	new string[]{"AREACODE_ID","RULE_SET_NAME","HAS_LINKED_TASK","CAN_VIEW","CAN_EDIT","CANT_VIEW_ALL_CHILD","WORKSPACE_USER"};
				sSycnStuctureScopesSql = new string[0];

				oWBSPulicTool = new Utilities.WBSPublicTools(ref oTools);
				oWBSPulicTool.GetColumnsOfCustumChar(-999, ref sSycnStuctureScopesSql);

				if(sSycnStuctureScopesSql.Length >0)
					sCreatorResources = oWBSPulicTool.MergeStringArray(sCreatorResources, sSycnStuctureScopesSql);

				sCreatorResources = oWBSPulicTool.MergeStringArray(sCreatorResources, oWBSPulicTool.sExcludedColumns);

				sGenealogyColumns = null;
				oWBSPulicTool.GetColumnsOfTaskAndDocGenealogy(ref sGenealogyColumns);

				if(sGenealogyColumns !=null && sGenealogyColumns.Length > 0)
				{
					sCreatorResources = oWBSPulicTool.MergeStringArray(sCreatorResources, sGenealogyColumns);
				}

				// MakeSql writes the WBS_DETAILS statements from the start of sXML, and any result
				// other than 1 throws, which leads to a rollback.
				iResult = Shared.SqlTools.MakeSql(oDsImportFromExcel.Tables["TASKS"], "WBS_DETAILS", ref sXML, ref itrans, sArray, sTables, sAreaAttirbutes, sCreatorResources, ref sErrorMsg);

				if ( !(iResult == 1) )
				{
					throw new Exception(sErrorMsg);
				}

				iRoleId=0;

				// Slots from itrans to the end take the collected resource statements in order;
				// for example, with 8 slots and itrans 3, slots 3 to 7 get arrySql items 0 to 4.
				for( int j = itrans; j < sXML.Length; j++ )
				{
					sXML[j] = arrySql[iRoleId].ToString();
					iRoleId +=1;
				}

				int itranstrs = 0;

				// A set of 1000 or more statements is copied into arrySql and sent in chunks of
				// 1000, while a smaller set goes to ExecuteSQL in one call.
				if(sXML.Length >= 1000)
				{
					arrySql = new System.Collections.ArrayList(0);

					for( int j = 0; j < sXML.Length; j++ )
					{
						arrySql.Add(sXML[j].ToString());
					}

					itranstrs = 1000;

					for(int k = 0; k < sXML.Length; k += 1000)
					{
						strParam = new string[itranstrs];
						sResults = new string[itranstrs];


						arrySql.CopyTo(k, strParam, 0, itranstrs);

						// Start Execution
						iResult = oTools.ExecuteSQL(oTools.Native, strParam, ref sResults, ref sErrorMsg);
						if(iResult == -1) 
							throw new Exception(sErrorMsg);

						// This gives the size of the next chunk; for example, 2500 statements run
						// as 1000, 1000 and 500, and the loop ends when k reaches 3000.
						itranstrs = ((sXML.Length - (k + 1000)) >= 1000) ? 1000 : (sXML.Length - (k + 1000));

					}
				}
				else
				{
					if(sXML.Length > 0 && sXML.Length < 1000)
					{
						// Start Execution
						iResult = oTools.ExecuteSQL(oTools.Native, sXML, ref sResults, ref sErrorMsg);
						if( iResult == -1) 
							throw new Exception(sErrorMsg);
					}
				}

				// iUpdated is set only after every ExecuteSQL call returned without -1, which is
				// the sole condition under which the finally block commits.
				iUpdated = 1;
				#endregion
			}
			catch ( Exception objEx )
			{
				// The message is kept for the finally block, which picks rollback and the error
				// dialog from it and from iTransResult.
				sEMsg = objEx.Message;
			}

			finally
			{
				// Errors while ending the transaction or showing dialogs go to the empty catch
				// below, so the reference cleanup and cursor reset still run.
				try
				{
					if( iTransResult == 1 && iUpdated == 1 )
					{
						iResult = oTools.DBTransaction("C", ref sErrorMsg); // Commit the Transaction

						// When some tasks failed assignment, the user may view them with readable
						// column captions; otherwise the general help grid is offered when
						// bIsWarning is set.
						if(oDtFailedTasks != null && oDtFailedTasks.Rows.Count > 0)
						{												
							System.Windows.Forms.DialogResult oResult = System.Windows.Forms.MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4466"), 2100155, false),
								oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2);

							if(oResult == System.Windows.Forms.DialogResult.Yes)
							{
								oDtFailedTasks.Columns["TASK_NAME"].ColumnName = "Task Name";
								oDtFailedTasks.Columns["STATUS"].ColumnName = "Status";
								oDtFailedTasks.Columns["DESCRIPTION"].ColumnName = "Description";
								oDtFailedTasks.AcceptChanges();

								oMessageDs = new DataSet();
								oMessageDs.Tables.Add(oDtFailedTasks);

								Utilities.frmHelpGrid oHytDetail = new Utilities.frmHelpGrid("Status of WBS Scheduling", oMessageDs, "TASK_ID");
								oHytDetail.ShowDialog();
								oHytDetail.Dispose();
							}
						}
						else
						{
							if(bIsWarning)
							{			
								System.Windows.Forms.DialogResult oResult = System.Windows.Forms.MessageBox.Show(WMsg.MsgManager.GetMessage("M_4465"),
									oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2);

								if(oResult == System.Windows.Forms.DialogResult.Yes)
								{
									oMessageDs = new DataSet();
									oDtHelpsCopy = oDtHelps.Copy();
									oMessageDs.Tables.Add(oDtHelpsCopy);

									Utilities.frmHelpGrid oHytDetail = new Utilities.frmHelpGrid("Bulk created details", oMessageDs, "TASK_ID");
									oHytDetail.ShowDialog();
									oHytDetail.Dispose();
								}
							}
						}
					}

					else if( iTransResult == 1 && iUpdated == 0 )
					{
						// Reaching this rollback means the transaction began but a statement build
						// or execution failed before iUpdated was set.
						iResult = oTools.DBTransaction("R", ref sErrorMsg); // Rollback the Transaction

						if(sEMsg.Length > 0)
							System.Windows.Forms.MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4464"), 2100154, true) + "\n\n" + sEMsg,
																	oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
					}

					else if( iTransResult != 1 && sEMsg.Length > 0 )
					{
						// This branch covers failures before a transaction was opened, such as an
						// error during bulk assignment or resource collection.
						System.Windows.Forms.MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4464"), 2100154, true) + "\n\n" + sEMsg,
																oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
					}
				}
				catch
				{

				}
				
				// Dropping the references to the datasets, tables and arrays lets them be
				// collected once the method ends.
				oWBSPulicTool = null;
				oDs = null;
				strParam = null;
				sErrorMsg = null;
				sEMsg = null;
				sPartNo = null;
				sArray = null;
				sAreaAttirbutes = null;
				sTables = null;
				sCreatorResources = null;
				sSycnStuctureScopesSql = null;
				sXML = null;
				sResults = null;
				oDrSel = null;
				oDtFailedTasks = null;
				oMessageDs = null;
				sDate = null;

				arrySql = null;

				oDsReturnVal = null;
				oDsTask = null;
				oDrDel1 = null;
				oDsRes = null;

				// Running in finally, this restores the cursor and clears the status message on
				// every path, including the early returns.
				Cursor.Current = Cursors.Default;
				oTools.Msg();
			}

			Cursor.Current = Cursors.Default;
			oTools.Msg();
		}

		#endregion
	}
}
