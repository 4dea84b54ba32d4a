/*
 * Turns the rows of an imported task table into SQL that updates the existing tasks of the shared
 * WBS, and runs that SQL. ModifyWBS first loads the current task status and the order's workflow
 * stage templates. For each row of oDs.Tables[0] it queues, in aFinal, an UPDATE of WBS_DETAILS
 * and statements for task links, sequence shifts, privileged users, stage dates and custom
 * characteristics. Workflow stage rows for a task whose team changed are deleted and rebuilt at
 * once, inside the loop, not queued. After the loop it assigns workflow resources, adds interim
 * date copies and a closing stored procedure call, runs the queued batch, then updates document
 * details and custom LOV lists.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

namespace ImportWizard
{
	public partial class frmExportToWBS : System.Windows.Forms.Form
	{

		/// <summary>
		/// Builds and runs the update batch for the rows in oDs.Tables[0], scoped to the WBS held
		/// in the iSharedWbsId field. oDs is changed in place: missing STATUS_UPDATE_METHOD,
		/// IS_DELETED and STRUCTURE_ID columns are added, STRUCTURE_ID values are written, and
		/// AcceptChanges is called. Every row needs a numeric TASK_ID, and rows that reach the link
		/// or sequence steps also need WBS_ID. It returns the GetData code if template loading
		/// fails, -1 if the batch or document step reports -1 or an exception is caught (message in
		/// sErr), and 1 otherwise.
		/// </summary>
		private int ModifyWBS(ref DataSet oDs,string[] sStageName , ref string sErr)
		{
			// iReturn holds results of the main oTools and helper calls; iRet is reused for
			// several unrelated results, including GetOriginCode and the parse of a custom
			// TABLE_ID.
			int iReturn = - 1;
			int iRet = -1;
			int i = 0;
			int iTaskId = 0;
			int iWorkFlowTeamId = 0;
			int iWorkFlowTeamId1 = 0;
			int iIntRevNo = 0;
			int iNotNull = 0;
			// isAround becomes 1 when a custom table id is met for the first time for the current
			// task, which picks DELETE plus INSERT over UPDATE for that characteristic.
			int isAround = 0;

			decimal bDuration = default(decimal);
			decimal dcmlCustomWeightage = default(decimal);
			bool bCustomField = false;
			bool bSchStrtDate = false;
			bool bSchFinishDate = false;
			string[] asTables = null;
			string[] aOpSQL = null;
			string[] sStage = null;
			string sSQL = string.Empty;
			string sTaskSQL = string.Empty;
			string sCurrentDate = string.Empty;
			string sTable = string.Empty;
			string sPrevTask = string.Empty;
			string sNextTask = string.Empty;
			string sSchTaskId = string.Empty;
			string sFinTaskId = string.Empty;
			string sCustomVal = string.Empty;
			string sCustomPropDetails = string.Empty;
			string sCustomValues = string.Empty;
			string sCustomPropInsert = string.Empty;
			string sCustomTable = string.Empty;
			string sName = string.Empty;

			// aFinal collects statements in the order they must run; they are executed together
			// near the end, so a statement added earlier always runs before one added later.
			ArrayList aFinal = new ArrayList(0);
			ArrayList ArrCustomValues = new ArrayList(0);
			DataRow[] oDrCustomChars;
			DataRow[] oRows;
			DataRow[] oRow_list;
			DataRow[] oRow_list2;
			WSecurity.CSecurity oSecurity = new WSecurity.CSecurity(ref oTools);
			Workflow.cWorkFlow oWorkFlow = new Workflow.cWorkFlow(ref oTools);

			if (sStageName != null && sStageName.Length != 0)
			{
				sStage = new string[sStageName.Length];
				sStageName.CopyTo(sStage, 0);
			}

			try
			{
				// sCurrentDate from oTools.GetDate stamps LAST_EDITED_ON and CREATED_ON; if it
				// cannot be read, the exception goes to the catch and the method returns -1 before
				// any SQL is queued.
				iReturn = oTools.GetDate(ref sCurrentDate, ref sErr);
				if (iReturn != 1)
				{
					throw new Exception(sErr);
				}

				// Queued first, so every link row of the WBS is removed before the per-row INSERTs
				// rebuild them; a task whose import row yields no INSERT ends up with no link row.
				sSQL = " DELETE FROM TASK_LINKED_WBS WHERE WBS_ID=" + iSharedWbsId;
				aFinal.Add(sSQL);

				//If Custom Fields is present then update will allow.
				if ((oArrCustomNames.Capacity > 0) && (oDsCustomDetails != null) && (oDsCustomDetails.Tables.Count > 3) && (oDsCustomDetails.Tables[2].Rows.Count > 0))
				{
					bCustomField = true;
				}

				if (oDs.Tables[0].Columns.Contains("SCH_START_DATE"))
					bSchStrtDate = true;
				if (oDs.Tables[0].Columns.Contains("SCH_FINISH_DATE"))
					bSchFinishDate = true;

				DataSet oDsStatus = new DataSet();
				asTables = new string[1];
				// Each query string given to oTools.GetData fills one result table in array order;
				// this one gives the current team, revision and status of every task of the WBS.
				asTables[0] = "*,SELECT TASK_ID,WF_TEAM_ID,TASK_REVNO, STATUS  from WBS_DETAILS where WBS_ID=" + iSharedWbsId;

				iRet = oTools.GetData(oTools.Native, asTables, ref oDsStatus, ref sErr);

				// A failed load only throws when sErr has text; with an empty message the method
				// goes on with whatever oDsStatus holds.
				if (iRet != 1)
				{
					if (sErr.Length > 0)
						throw new Exception(sErr);
				}

				lblStatus.Text = "Updating .....";
				// Refresh repaints the label at once, before the long loop below starts.
				lblStatus.Refresh();

				DataSet oDataset = new DataSet();

				asTables = new string[3];
				// Table 0 holds the stage template rows of the WBS's order, in SL_NO order, with
				// -1 placeholders for PLAN_ID, TASK_ID and TASK_REVNO that are filled per task
				// later. Table 1 holds the plan criteria, and table 2 the stored SLNO and STATUS
				// of each task.
				asTables[0] = "*, SELECT DISTINCT -1 PLAN_ID, -1 TASK_ID, WT.STAGE_NAME,SL_NO, OT.DESCRIPTION,WT.WF_TEAM_ID, PLAN_DATE,null COMP_DATE,PCNT_COMPLETION AS COMPLETION_PERCENTAGE , OT.APP_STAT_CODE,OT.STATUS_CODE,SL_NO_ORIGINAL AS ORD_PLN_SL_NO, PLAN_COMP_DATE,-1 TASK_REVNO FROM ORDER_WFPLAN_TEMPLATE OT  INNER JOIN WBS_HEADER WH ON WH.ORDER_ID = OT.PROJECT_ID  INNER JOIN WF_TEAM_STAGE_DET WT ON WT.STAGE_NAME = OT.STAGE_NAME  WHERE WH.WBS_ID = " + iSharedWbsId + " ORDER BY SL_NO ";
				asTables[1] = "*,SELECT -1 TASK_ID, SL_NO, CRITERIA_TYPE, CRITERIA_CODE,-1 TASK_REVNO FROM ORDER_PLAN_TEMPLATE_DTL PT  INNER JOIN WBS_HEADER WD ON WD.ORDER_ID = PT.PROJECT_ID WHERE WBS_ID =" + iSharedWbsId;
				asTables[2] = "*,SELECT  TASK_ID, SLNO, STATUS FROM WBS_DETAILS  WHERE WBS_ID =" + iSharedWbsId;

				iRet = oTools.GetData(oTools.Native, asTables, ref oDataset, ref sErr);

				// A failed load returns its code straight away, skipping the catch, so sErr keeps
				// whatever GetData set.
				if (iRet != 1)
					return iRet;

				if ((oDataset == null) || oDataset.Tables.Count == 0)
				{
					// Only the message is set here; processing carries on.
					sErr = WMsg.MsgManager.GetMessage("M_6133");
				}

				// The missing columns are added before the loop so the assignments to
				// drRow["STRUCTURE_ID"] below cannot fail. IS_DELETED is added as an expression
				// column with the expression "0", so its value is computed as 0 for every row.
				if (!oDs.Tables[0].Columns.Contains("STATUS_UPDATE_METHOD"))
				{
					oDs.Tables[0].Columns.Add("STATUS_UPDATE_METHOD", typeof(int));
				}
				if (!oDs.Tables[0].Columns.Contains("IS_DELETED"))
				{
					oDs.Tables[0].Columns.Add("IS_DELETED", typeof(int), "0");
				}
				if (!oDs.Tables[0].Columns.Contains("STRUCTURE_ID"))
				{
					oDs.Tables[0].Columns.Add("STRUCTURE_ID", typeof(int));
				}

				// For each imported row, sSQL gathers "COLUMN=value," fragments for one UPDATE.
				// iWorkFlowTeamId starts at -1, meaning "no workflow change", and only the team
				// logic below changes it.
				foreach (DataRow drRow in oDs.Tables[0].Rows)
				{
					iTaskId = -1;
					iWorkFlowTeamId = -1;
					sSQL = string.Empty;

					// Both schedule columns must exist. A TYPE3 or TYPE31 value of "1" adds the
					// task id to a comma list used after the loop; tasks 10 and 12 flagged give
					// "10,12,", which later becomes "IN (10,12)".
					if (oDs.Tables[0].Columns.Contains("SCH_START_DATE") && oDs.Tables[0].Columns.Contains("SCH_FINISH_DATE"))
					{
						if (drRow["SCH_START_DATE"] != System.DBNull.Value && !drRow["SCH_START_DATE"].ToString().Trim().Equals(string.Empty))
						{
							// Dates are written with the en-US pattern "yyyy/MM/dd HH:mm tt", a
							// 24-hour time followed by AM or PM, so 14:05 comes out as "14:05 PM".
							sSQL += "SCH_START_DATE=N'" + Convert.ToDateTime(drRow["SCH_START_DATE"].ToString()).ToString("yyyy/MM/dd HH:mm tt", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + "',";
						}

						if (drRow["SCH_FINISH_DATE"] != System.DBNull.Value && !drRow["SCH_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
						{
							sSQL += "SCH_FINISH_DATE=N'" + Convert.ToDateTime(drRow["SCH_FINISH_DATE"].ToString()).ToString("yyyy/MM/dd HH:mm tt", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + "',";
						}

						if (!drRow["TYPE3"].ToString().Trim().Equals(string.Empty) && drRow["TYPE3"].ToString().Trim().Equals("1"))
							sSchTaskId = sSchTaskId + drRow["TASK_ID"].ToString() + ",";

						if (!drRow["TYPE31"].ToString().Trim().Equals(string.Empty) && drRow["TYPE31"].ToString().Trim().Equals("1"))
							sFinTaskId = sFinTaskId + drRow["TASK_ID"].ToString() + ",";

					}
					// A non-empty SYSTEM_CODE is resolved through GetSystemID, and only ids
					// greater than 1 are written. An empty or null code clears STRUCTURE_ID to
					// NULL in SQL and stores 0 in the row. An id of 1 or less, or a failed lookup,
					// writes nothing.
					if (oDs.Tables[0].Columns.Contains("SYSTEM_CODE") && oDs.Tables[0].Columns.Contains("SYSTEM_DESC"))
					{
						if (drRow["SYSTEM_CODE"] != System.DBNull.Value && !drRow["SYSTEM_CODE"].ToString().Trim().Equals(""))
						{

							sErr = string.Empty;
							int System_Id = -1;
							System_Id = GetSystemID(drRow["SYSTEM_CODE"].ToString().Trim(), ref sErr);
							if (System_Id > 1)
							{
								sSQL += "STRUCTURE_ID=" + (System_Id) + ", ";
								drRow["STRUCTURE_ID"] = System_Id;

							}
						}
						else if (drRow["SYSTEM_CODE"] == System.DBNull.Value  || !(drRow["SYSTEM_CODE"].ToString().Length > 0))
						{
							sSQL += "STRUCTURE_ID=NULL, ";
							drRow["STRUCTURE_ID"] = 0;
						}
					}

					if (oDs.Tables[0].Columns.Contains("AREA_CODE"))
					{
						// Presence of the AREA_CODE column gates the step, but the value comes
						// from AREACODE_ID. ToSqlNumber throws on non-numeric text, and the outer
						// catch then ends the whole import with -1.
						if (drRow["AREACODE_ID"].ToString().Length > 0)
						{
							if ((drRow["AREACODE_ID"] != System.DBNull.Value) && !(drRow["AREACODE_ID"].ToString().Trim().Equals("")))
							{
								sSQL += "AREACODE_ID=" + ToSqlNumber(drRow["AREACODE_ID"].ToString()) + ",";
							}
						}

					}

					if (oDs.Tables[0].Columns.Contains("Approval Requirement Code"))
					{
						// Text values pass through oTools.CompileSQL and are placed between N'...'
						// quotes so they are sent as Unicode literals.
						if (drRow["Approval Requirement Code"] != System.DBNull.Value && !drRow["Approval Requirement Code"].ToString().Trim().Equals(""))
							sSQL += "APR_REQ_CODE=N'" + oTools.CompileSQL(drRow["Approval Requirement Code"].ToString()) + "',";
					}

					if (oDs.Tables[0].Columns.Contains("DOC_GENO_KEY"))
					{
						if (drRow["DOC_GENO_KEY"] != System.DBNull.Value && !drRow["DOC_GENO_KEY"].ToString().Trim().Equals(""))
							sSQL += "DOC_GENO_KEY=" + ToSqlNumber(drRow["DOC_GENO_KEY"].ToString()) + ",";
					}

					if (oDs.Tables[0].Columns.Contains("Origin Type"))
					{
						if (drRow["Origin Type"] != System.DBNull.Value && !drRow["Origin Type"].ToString().Trim().Equals(""))
						{
							sErr = string.Empty;
							// GetOriginCode is called for the sOriginCode field it leaves behind;
							// its return value is not checked, and nothing is written when
							// sOriginCode is empty. An empty Origin Type clears DOC_ORGIN_CODE to
							// NULL.
							iRet = GetOriginCode(drRow["Origin Type"].ToString(), ref sErr);
							if (sOriginCode.Length > 0)
							{
								sSQL += "DOC_ORGIN_CODE=N'" + sOriginCode.Trim() + "',";
							}
						}
						else if (drRow["Origin Type"] == System.DBNull.Value  || !(drRow["Origin Type"].ToString().Length > 0))
						{
							sSQL += "DOC_ORGIN_CODE=NULL,";
						}
					}
					if (oDs.Tables[0].Columns.Contains("Origin Name"))
					{
						if (drRow["Origin Name"] != System.DBNull.Value && !drRow["Origin Name"].ToString().Trim().Equals(""))
						{
							sErr = string.Empty;
							string Origin_Code = string.Empty;
							string[] str = null;

							// Only the text before the first "(" is kept as the origin name, so
							// "Client (C01)" is stored as "Client". An empty Origin Name clears
							// ORGIN_NAME_CODE to NULL.
							str = drRow["Origin Name"].ToString().Split('(');
							string strName = string.Empty;
							strName = str[0].Trim();

							Origin_Code = Origin_Code.Replace(")", "");

							if (oDs.Tables[0].Columns.Contains("Origin Type"))
								iRet = GetOriginCode(drRow["Origin Type"].ToString(), ref sErr);
							if ((strName).ToString().Length > 0)
							{
								sSQL += "ORGIN_NAME_CODE=N'" + oTools.CompileSQL((strName).Trim()) + "',";
							}
							Origin_Code = null;
							str = null;
							strName = null;
						}
						else if (drRow["Origin Name"] == System.DBNull.Value  || !(drRow["Origin Name"].ToString().Length > 0))
						{
							sSQL += "ORGIN_NAME_CODE=NULL,";
						}
					}

					// The imported team is compared with the stored team of the same task, looking
					// only at stored rows whose STATUS is not 4. A different team writes the new
					// id with STATUS_UPDATE_METHOD=1 and keeps it in iWorkFlowTeamId, which later
					// triggers the stage rebuild. The same team sets -1. No matching stored row
					// changes nothing.
					if (oDs.Tables[0].Columns.Contains("WF_TEAM_ID"))
					{
						if (drRow["WF_TEAM_ID"] != System.DBNull.Value && !drRow["WF_TEAM_ID"].ToString().Trim().Equals(""))
						{

							int.TryParse(drRow["WF_TEAM_ID"].ToString(), out iWorkFlowTeamId1);

							DataRow[] drAchieve = oDsStatus.Tables[0].Select("TASK_ID=" + drRow["TASK_ID"].ToString() + " AND STATUS <> 4");
							if ((drAchieve.Length != 0))
							{

								if (!(drAchieve[0]["WF_TEAM_ID"].ToString().Equals(drRow["WF_TEAM_ID"].ToString())))
								{

									int.TryParse(drRow["WF_TEAM_ID"].ToString(), out iWorkFlowTeamId);

									sSQL += "WF_TEAM_ID=" + iWorkFlowTeamId + ",";
									sSQL += "STATUS_UPDATE_METHOD=1,";
								}
								else
								{
									iWorkFlowTeamId = -1;
								}
							}
						}
						else
						{
							// An empty imported team with a stored team present clears WF_TEAM_ID
							// to NULL, sets STATUS_UPDATE_METHOD=0 and marks iWorkFlowTeamId as 0
							// so the stage step still runs.
							DataRow[] drAchieve = oDsStatus.Tables[0].Select("TASK_ID=" + drRow["TASK_ID"].ToString() + " AND STATUS <> 4");
							if ((drAchieve.Length != 0))
							{
								if (!(drAchieve[0]["WF_TEAM_ID"].Equals(System.DBNull.Value)))
								{
									sSQL += "WF_TEAM_ID=NULL,";
									iWorkFlowTeamId = 0;
									sSQL += "STATUS_UPDATE_METHOD=0,";

								}
								else
								{
									iWorkFlowTeamId = -1;
								}
							}
						}

					}

					// For files other than MS Project, a parse failure is swallowed and iGenokey
					// stays -1, so an empty or non-numeric identifier writes GENO_KEY=-1.
					if (oImportFileType != ImportFileTypes.MsProject)
					{
						if (oDs.Tables[0].Columns.Contains("Genealogy Identifier"))
						{
							int iGenokey = -1;
							try
							{
								if (drRow["Genealogy Identifier"] != System.DBNull.Value && drRow["Genealogy Identifier"].ToString().Length > 0 )
									iGenokey = Convert.ToInt32(drRow["Genealogy Identifier"].ToString());
							}
							catch
							{
							}
							sSQL += "GENO_KEY=" + iGenokey + ", ";
						}
					}
					if (oDs.Tables[0].Columns.Contains("PLAN_START_DATE") && !(drRow["PLAN_START_DATE"] == System.DBNull.Value))
					{
						sSQL += "PLAN_START_DATE=N'" + Convert.ToDateTime(drRow["PLAN_START_DATE"].ToString()).ToString("yyyy/MM/dd HH:mm tt", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + "',";
					}
					if (oDs.Tables[0].Columns.Contains("PLAN_FINISH_DATE") && !(drRow["PLAN_FINISH_DATE"] == System.DBNull.Value))
					{
						sSQL += "PLAN_FINISH_DATE=N'" + Convert.ToDateTime(drRow["PLAN_FINISH_DATE"].ToString()).ToString("yyyy/MM/dd HH:mm tt", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + "',";
					}
					// DBNull turns into an empty string, so this test passes for every non-null
					// value. MS Project files count "TRUE" as a milestone, other files "YES" or
					// "1", case-insensitively, and any other value writes 0.
					if (oDs.Tables[0].Columns.Contains("IS_MILESTONE") && (drRow["IS_MILESTONE"] != System.DBNull.Value || !drRow["IS_MILESTONE"].ToString().Equals(string.Empty)))
					{

						if (oImportFileType == ImportFileTypes.MsProject)
						{
							if (drRow["IS_MILESTONE"].ToString().Trim().ToUpper().Equals("TRUE"))
							{
								sSQL += " IS_MILESTONE=1, ";
							}
							else
							{
								sSQL += " IS_MILESTONE=0, ";
							}
						}
						else
						{
							if ((drRow["IS_MILESTONE"].ToString().Trim().ToUpper().Equals("YES")) || (drRow["IS_MILESTONE"].ToString().Trim().ToUpper().Equals("1")))
							{
								sSQL += " IS_MILESTONE=1, ";
							}
							else
							{
								sSQL += " IS_MILESTONE=0, ";
							}
						}
					}

					// MS Project durations are read as whole numbers and divided by 60, so 480
					// becomes 8. Other files take the value as a decimal as it stands and skip
					// values that do not parse. Both are written with the invariant culture, so
					// the decimal point is always '.'.
					if (oImportFileType == ImportFileTypes.MsProject)
					{
						if (oDs.Tables[0].Columns.Contains("BUDGETED_DURATION") && (drRow["BUDGETED_DURATION"] != System.DBNull.Value && !drRow["BUDGETED_DURATION"].ToString().Equals(string.Empty)))
						{
							decimal budDur = Convert.ToInt32(drRow["BUDGETED_DURATION"].ToString());
							budDur = budDur / 60;
							sSQL += " BUDGETED_DURATION=" + budDur.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
						}
					}
					else
					{
						if (oDs.Tables[0].Columns.Contains("BUDGETED_DURATION") && (decimal.TryParse(drRow["BUDGETED_DURATION"].ToString(), out bDuration)))
						{
							sSQL += " BUDGETED_DURATION=" + bDuration.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
						}
					}
					// oDrCustomChars holds the stored task row from oDsShared.Tables[1], whose
					// status, progress, summary and document flags decide which progress columns
					// MS Project rows may change.
					oDrCustomChars = null;
					if ((oDsShared != null) && (oDsShared.Tables.Count > 1) && (oDsShared.Tables[1].Rows.Count > 0))
						oDrCustomChars = oDsShared.Tables[1].Select(" TASK_ID=" + drRow["TASK_ID"].ToString());
					// Progress from MS Project is applied only when the percentage is filled and a
					// stored task row exists. Tasks with STATUS_UPDATE_METHOD 1, summary tasks and
					// tasks with stored STATUS 2 are left alone. A "%" sign is stripped, so "45%"
					// gives 45.
					if (oImportFileType == ImportFileTypes.MsProject)
					{
						if (oDs.Tables[0].Columns.Contains("Percentage Completed") && oDrCustomChars != null && oDrCustomChars.Length > 0)
						{
							if (!(drRow["Percentage Completed"].ToString().Trim().Equals(string.Empty)) && !(drRow["Percentage Completed"].ToString().Trim().Equals(string.Empty)))
							{
								string strPer = drRow["Percentage Completed"].ToString();
								strPer = strPer.Replace("%", "").ToString();

								if (oDrCustomChars[0]["STATUS_UPDATE_METHOD"].ToString() != "1" && oDrCustomChars[0]["IS_SUMMARY"].ToString() != "1" && oDrCustomChars[0]["STATUS"].ToString() != "2")
								{
									// For 1 to 99 percent: a stored 0% task with status 1 gets
									// percent and status. A stored 0% task with status 0 also gets
									// approval stamps and actual start. Every other stored state
									// gets percent and status only.
									if (Convert.ToInt32(strPer) > 0 && Convert.ToInt32(strPer) < 100)
									{
										if (oDrCustomChars[0]["PERCENT_COMPLETED"].ToString() == "0" && oDrCustomChars[0]["STATUS"].ToString() == "1")
										{
											sSQL += " PERCENT_COMPLETED=N'" + Convert.ToInt32(strPer) + "',";
											sSQL += " STATUS=" + ToSqlNumber(drRow["STATUS"].ToString()) + ",";
										}
										else if (oDrCustomChars[0]["PERCENT_COMPLETED"].ToString() == "0" && oDrCustomChars[0]["STATUS"].ToString() == "0")
										{
											if (oDs.Tables[0].Columns.Contains("Scheduled On"))
											{
												sSQL += " APPROVED_ON=N'" + oTools.CompileSQL(drRow["Scheduled On"].ToString()) + "',";
											}

											if (oDs.Tables[0].Columns.Contains("Scheduled By"))
											{
												sSQL += " APPROVED_BY=N'" + oTools.CompileSQL(oTools.LoginName) + "',";
											}
											if (oDs.Tables[0].Columns.Contains("Actual Start") && !drRow["Actual Start"].ToString().Equals(string.Empty))
											{
												sSQL += " ACT_START_DATE=N'" + oTools.CompileSQL(drRow["Actual Start"].ToString()) + "',";
											}
											// As with IS_MILESTONE, this test passes for every
											// non-null STATUS.
											if (drRow["STATUS"] != System.DBNull.Value || !drRow["STATUS"].ToString().Trim().Equals(""))
											{
												sSQL += " PERCENT_COMPLETED=" + Convert.ToInt32(strPer) + ",";
												sSQL += " STATUS=" + ToSqlNumber(drRow["STATUS"].ToString()) + ",";
											}
										}
										else
										{
											sSQL += " PERCENT_COMPLETED=" + Convert.ToInt32(strPer) + ",";
											sSQL += " STATUS=" + ToSqlNumber(drRow["STATUS"].ToString()) + ",";
										}
									}
									else if (Convert.ToInt32(strPer) == 100)
									{
										if (oDrCustomChars[0]["PERCENT_COMPLETED"].ToString() == "0" && oDrCustomChars[0]["STATUS"].ToString() == "1")
										{
											if (oDrCustomChars[0]["IS_DOCUMENTTASK"].ToString() == "0")
											{
												if (oDs.Tables[0].Columns.Contains("Actual Finish") && !drRow["Actual Finish"].ToString().Equals(string.Empty))
												{
													sSQL += " ACT_FINISH_DATE=N'" + oTools.CompileSQL(drRow["Actual Finish"].ToString()) + "',";
												}
												sSQL += " PERCENT_COMPLETED=" + Convert.ToInt32(strPer) + ",";
												sSQL += " STATUS=" + ToSqlNumber(drRow["STATUS"].ToString()) + ",";
											}
											else if (oDrCustomChars[0]["IS_DOCUMENTTASK"].ToString() == "1" && oDrCustomChars[0]["HAS_DOCUMENT"].ToString() == "1")
											{
												if (oDs.Tables[0].Columns.Contains("Actual Finish") && !drRow["Actual Finish"].ToString().Equals(string.Empty))
												{
													sSQL += " ACT_FINISH_DATE=N'" + oTools.CompileSQL(drRow["Actual Finish"].ToString()) + "',";
												}
												sSQL += " PERCENT_COMPLETED=" + Convert.ToInt32(strPer) + ",";
												sSQL += " STATUS=" + ToSqlNumber(drRow["STATUS"].ToString()) + ",";
											}

										}
										else if (oDrCustomChars[0]["PERCENT_COMPLETED"].ToString() == "0" && oDrCustomChars[0]["STATUS"].ToString() == "0")
										{
											if (oDrCustomChars[0]["IS_DOCUMENTTASK"].ToString() == "0")
											{
												if (oDs.Tables[0].Columns.Contains("Completed On"))
												{
													sSQL += " APPROVED_ON=N'" + oTools.CompileSQL(drRow["Scheduled On"].ToString()) + "',";
												}
												if (oDs.Tables[0].Columns.Contains("Completed By"))
												{
													sSQL += " APPROVED_BY=N'" + oTools.CompileSQL(oTools.LoginName) + "',";
												}
												if (oDs.Tables[0].Columns.Contains("Actual Start") && !drRow["Actual Start"].ToString().Equals(string.Empty))
												{
													sSQL += " ACT_START_DATE=N'" + oTools.CompileSQL(drRow["Actual Start"].ToString()) + "',";
												}
												if (oDs.Tables[0].Columns.Contains("Actual Finish") && !drRow["Actual Finish"].ToString().Equals(string.Empty))
												{
													sSQL += " ACT_FINISH_DATE=N'" + oTools.CompileSQL((drRow["Actual Finish"]).ToString()) + "',";
												}
												sSQL += " PERCENT_COMPLETED=" + Convert.ToInt32(strPer) + ",";
												sSQL += " STATUS=" + ToSqlNumber(drRow["STATUS"].ToString()) + ",";
											}
											else if (oDrCustomChars[0]["IS_DOCUMENTTASK"].ToString() == "1" && oDrCustomChars[0]["HAS_DOCUMENT"].ToString() == "1")
											{
												if (oDs.Tables[0].Columns.Contains("Completed On"))
												{
													sSQL += " APPROVED_ON=N'" + oTools.CompileSQL(drRow["Scheduled On"].ToString()) + "',";
												}
												if (oDs.Tables[0].Columns.Contains("Completed By"))
												{
													sSQL += " APPROVED_BY=N'" + oTools.CompileSQL(oTools.LoginName) + "',";
												}
												if (oDs.Tables[0].Columns.Contains("Actual Start") && !drRow["Actual Start"].ToString().Equals(string.Empty))
												{
													sSQL += " ACT_START_DATE=N'" + oTools.CompileSQL(drRow["Actual Start"].ToString()) + "',";
												}
												if (oDs.Tables[0].Columns.Contains("Actual Finish") && !drRow["Actual Finish"].ToString().Equals(string.Empty))
												{
													sSQL += " ACT_FINISH_DATE=N'" + oTools.CompileSQL((drRow["Actual Finish"]).ToString()) + "',";
												}
												sSQL += " PERCENT_COMPLETED=" + Convert.ToInt32(strPer) + ",";
												sSQL += " STATUS=" + ToSqlNumber(drRow["STATUS"].ToString()) + ",";
											}

										}
										else if (oDrCustomChars[0]["PERCENT_COMPLETED"].ToString() != "100" && oDrCustomChars[0]["STATUS"].ToString() == "1")
										{
											if (oDrCustomChars[0]["IS_DOCUMENTTASK"].ToString() == "0")
											{
												if (oDs.Tables[0].Columns.Contains("Actual Finish") && !drRow["Actual Finish"].ToString().Equals(string.Empty))
												{
													sSQL += " ACT_FINISH_DATE=N'" + oTools.CompileSQL((drRow["Actual Finish"]).ToString()) + "',";
												}
												sSQL += " PERCENT_COMPLETED=" + Convert.ToInt32(strPer) + ",";
												sSQL += " STATUS=" + ToSqlNumber(drRow["STATUS"].ToString()) + ",";
											}
											else if (oDrCustomChars[0]["IS_DOCUMENTTASK"].ToString() == "1" && oDrCustomChars[0]["HAS_DOCUMENT"].ToString() == "1")
											{
												if (oDs.Tables[0].Columns.Contains("Actual Finish") && !drRow["Actual Finish"].ToString().Equals(string.Empty))
												{
													sSQL += " ACT_FINISH_DATE=N'" + oTools.CompileSQL((drRow["Actual Finish"]).ToString()) + "',";
												}
												sSQL += " PERCENT_COMPLETED=" + Convert.ToInt32(strPer) + ",";
												sSQL += " STATUS=" + ToSqlNumber(drRow["STATUS"].ToString()) + ",";
											}
										}
										else
										{
											if (oDrCustomChars[0]["IS_DOCUMENTTASK"].ToString() == "0")
											{
												sSQL += " PERCENT_COMPLETED=" + Convert.ToInt32(strPer) + ",";
												sSQL += " STATUS=" + ToSqlNumber(drRow["STATUS"].ToString()) + ",";
											}
											else if (oDrCustomChars[0]["IS_DOCUMENTTASK"].ToString() == "1" && oDrCustomChars[0]["HAS_DOCUMENT"].ToString() == "1")
											{
												sSQL += " PERCENT_COMPLETED=" + Convert.ToInt32(strPer) + ",";
												sSQL += " STATUS=" + ToSqlNumber(drRow["STATUS"].ToString()) + ",";
											}
										}
									}
									else if (Convert.ToInt32(strPer) == 0 && oDrCustomChars[0]["STATUS"].ToString() == "4")
									{
										sSQL += " PERCENT_COMPLETED=" + Convert.ToInt32(strPer) + ",";
										sSQL += " STATUS=" + ToSqlNumber(drRow["STATUS"].ToString()) + ",";
									}
									else
									{
										sSQL += " PERCENT_COMPLETED=" + Convert.ToInt32(strPer) + ",";
									}
								}
							}
						}
					}

					if (oDs.Tables[0].Columns.Contains("DOC_NO") && ((drRow["DOC_NO"] != System.DBNull.Value && !drRow["DOC_NO"].ToString().Trim().Equals(string.Empty))))
					{
						sSQL += " DOC_NO=N'" + oTools.CompileSQL(drRow["DOC_NO"].ToString()) + "',";
					}
					if (oDs.Tables[0].Columns.Contains("SHEET_NO") && (drRow["SHEET_NO"] != System.DBNull.Value && !drRow["SHEET_NO"].ToString().Trim().Equals(string.Empty)))
					{
						sSQL += " SHEET_NO=N'" + oTools.CompileSQL(drRow["SHEET_NO"].ToString()) + "',";
					}
					// DBNull turns into an empty string, so these two tests pass for any non-null
					// value, and an empty string writes an empty literal.
					if (oDs.Tables[0].Columns.Contains("VENDOR_DOC_NO") && (drRow["VENDOR_DOC_NO"] != System.DBNull.Value || !drRow["VENDOR_DOC_NO"].ToString().Trim().Equals("")))
					{
						sSQL += " VENDOR_DOC_NO=N'" + oTools.CompileSQL(drRow["VENDOR_DOC_NO"].ToString()) + "',";
					}
					if (oDs.Tables[0].Columns.Contains("CLIENT_DOC_NO") && (drRow["CLIENT_DOC_NO"] != System.DBNull.Value || !drRow["CLIENT_DOC_NO"].ToString().Trim().Equals("")))
					{
						sSQL += " CLIENT_DOC_NO=N'" + oTools.CompileSQL(drRow["CLIENT_DOC_NO"].ToString()) + "',";
					}

					// MS Project rows always write TASK_NAME; other files only when
					// bUpdateTaskName is set. The cut to 255 characters, like the 25 and 2000
					// limits below, is taken after CompileSQL, so the limit counts the processed
					// text.
					if (oImportFileType == ImportFileTypes.MsProject)//m-project
					{
						if (oTools.CompileSQL(drRow["TASK_NAME"].ToString()).Length > 255)
							sSQL += "TASK_NAME=N'" + oTools.CompileSQL(drRow["TASK_NAME"].ToString()).Substring(0, 255) + "',";
						else
							sSQL += "TASK_NAME=N'" + oTools.CompileSQL(drRow["TASK_NAME"].ToString()) + "',";
					}
					else if (bUpdateTaskName)
					{
						if (oDs.Tables[0].Columns.Contains("TASK_NAME") && !drRow["TASK_NAME"].ToString().Equals(String.Empty))
						{
							if ( oTools.CompileSQL(drRow["TASK_NAME"].ToString()).Length > 255 )
								sSQL += "TASK_NAME=N'" + oTools.CompileSQL(drRow["TASK_NAME"].ToString()).Substring(0, 255) + "',";
							else
								sSQL += "TASK_NAME=N'" + oTools.CompileSQL(drRow["TASK_NAME"].ToString()) + "',";
						}
					}

					if (oDs.Tables[0].Columns.Contains("TASK_CODE") && !drRow["TASK_CODE"].ToString().Equals(String.Empty))
					{
						if (oTools.CompileSQL(drRow["TASK_CODE"].ToString()).Length > 25)
							sSQL += "TASK_CODE=N'" + oTools.CompileSQL(drRow["TASK_CODE"].ToString()).Substring(0, 25) + "',";
						else
							sSQL += "TASK_CODE=N'" + oTools.CompileSQL(drRow["TASK_CODE"].ToString()) + "',";
					}

					if (oDs.Tables[0].Columns.Contains("REMARKS") && !drRow["REMARKS"].ToString().Equals(String.Empty))
					{
						if (oTools.CompileSQL(drRow["REMARKS"].ToString()).Length > 2000)
							sSQL += "REMARKS=N'" + oTools.CompileSQL(drRow["REMARKS"].ToString()).Substring(0, 2000) + "',";
						else
							sSQL += "REMARKS=N'" + oTools.CompileSQL(drRow["REMARKS"].ToString()) + "',";
					}



					if (oDs.Tables[0].Columns.Contains("DOC_CREATED_ON") && !(drRow["DOC_CREATED_ON"] == System.DBNull.Value))
					{
						sSQL += "DOC_CREATED_ON=N'" + Convert.ToDateTime(drRow["DOC_CREATED_ON"].ToString()).ToString("yyyy/MM/dd HH:mm tt", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + "',";
					}

					// A parsable duration with B_DUR equal to 1 zeroes the task's resource
					// durations. This statement is queued before the task's own UPDATE, which is
					// added further down.
					if (oDs.Tables[0].Columns.Contains("BUDGETED_DURATION") && (decimal.TryParse(drRow["BUDGETED_DURATION"].ToString(), out bDuration)))
					{
						if (oDs.Tables[0].Columns.Contains("B_DUR") && (int.TryParse(drRow["B_DUR"].ToString(), out i) && i == 1))
							aFinal.Add("UPDATE WBS_TASK_RESOURCE_DUR SET DURATION=0.00 WHERE TASK_ID=" + drRow["TASK_ID"]);
					}
					if (oDs.Tables[0].Columns.Contains("CUST_WEIGHTAGE") && (decimal.TryParse(drRow["CUST_WEIGHTAGE"].ToString(), out dcmlCustomWeightage)))
					{
						sSQL += "CUST_WEIGHTAGE=" + dcmlCustomWeightage.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
					}
					// SLNO is written directly only when the stored task count equals the imported
					// row count; when the counts differ, the sequence block below shifts
					// neighbours instead.
					if (oDs.Tables[0].Columns.Contains("SLNO"))
					{
						if (oDataset.Tables.Count > 2 && oDataset.Tables[2].Rows.Count > 0)
						{
							if (oDataset.Tables[2].Rows.Count == oDs.Tables[0].Rows.Count)
							{
								sSQL += "SLNO = " + ToSqlNumber(drRow["SLNO"].ToString()) + ",";
							}
						}
					}
					// Every fragment ends with a comma, so the LAST_EDITED columns close the SET
					// list. No UPDATE is queued when the row produced no fragment.
					if (sSQL != string.Empty)
					{

						sTaskSQL = " UPDATE  WBS_DETAILS  SET " + sSQL + " LAST_EDITED_BY=N'" + oTools.CompileSQL(oTools.LoginName) + "',LAST_EDITED_ON =N'" + sCurrentDate + "' WHERE TASK_ID=" + drRow["TASK_ID"];
						aFinal.Add(sTaskSQL);
					}
			//this is to update previous and Next task values
				if (oDs.Tables[0].Columns.Contains("PR_TASK") && oDs.Tables[0].Columns.Contains("SUC_TASK"))
				{
					// Predecessor and successor texts are cut to 50 characters. The INSERT is
					// queued only when oDsShared has a row for the task with a numeric TASK_REVNO,
					// and that revision is stored with the link.
					if (!drRow["PR_TASK"].ToString().Trim().Equals("") || !drRow["SUC_TASK"].ToString().Trim().Equals(""))
						{
						if (oTools.CompileSQL(drRow["PR_TASK"].ToString()).Length > 50)
							sPrevTask = oTools.CompileSQL(drRow["PR_TASK"].ToString()).Substring(0, 50);
						else
							sPrevTask = oTools.CompileSQL(drRow["PR_TASK"].ToString());
								iTaskId = Convert.ToInt32(drRow["TASK_ID"].ToString());
								oRow_list = oDsShared.Tables[1].Select("TASK_ID=" + iTaskId);
								if (oRow_list.Length != 0 && int.TryParse(oRow_list[0]["TASK_REVNO"].ToString(), out iIntRevNo))
								{
						if (oTools.CompileSQL(drRow["SUC_TASK"].ToString()).Length > 50)
							sNextTask = oTools.CompileSQL(drRow["SUC_TASK"].ToString()).Substring(0, 50);
						else
							sNextTask = oTools.CompileSQL(drRow["SUC_TASK"].ToString());
						sSQL = "INSERT INTO TASK_LINKED_WBS (TASK_ID, WBS_ID, PRE_TASKS, SUC_TASKS, CREATED_BY, CREATED_ON,TASK_REVNO) " + " VALUES " + "(" + Convert.ToInt32(drRow["TASK_ID"].ToString()) + "," + Convert.ToInt32(drRow["WBS_ID"].ToString()) + ",N'" + sPrevTask + "',N'" + sNextTask + "',N'" + oTools.CompileSQL(oTools.LoginName) + "',N'" + sCurrentDate + "'," + iIntRevNo + ")";
						aFinal.Add(sSQL);
								}
					}
				}
			//this is to update sequence
				if (oDs.Tables[0].Columns.Contains("SLNO"))
				{
					int prvSeq = 0;
					int nxtSeq = 0;
					if (oDataset.Tables.Count > 1 && oDataset.Tables[2].Rows.Count > 0)
					{
						if (!(oDataset.Tables[2].Rows.Count == oDs.Tables[0].Rows.Count))
						{
							int.TryParse(drRow["SLNO"].ToString(), out nxtSeq);
							oRows = null;
							oRows = oDataset.Tables[2].Select("TASK_ID=" + Convert.ToInt32(drRow["TASK_ID"].ToString()) + "");
							if ((oRows.Length != 0))
							{
								int.TryParse(oRows[0]["SLNO"].ToString(), out prvSeq);
							}

							if (!(prvSeq == nxtSeq))
							{
								if (prvSeq < nxtSeq)
								{
									sSQL = "UPDATE WBS_DETAILS SET SLNO=SLNO-1 " + "WHERE SLNO<= " + nxtSeq + " AND SLNO> " + prvSeq + " AND WBS_ID=" + Convert.ToInt32(drRow["WBS_ID"].ToString());

									aFinal.Add(sSQL);
								}
								else
								{
									sSQL = "UPDATE WBS_DETAILS SET SLNO=SLNO+1 " + "WHERE SLNO>= " + nxtSeq + " AND SLNO < " + prvSeq + " AND WBS_ID=" + Convert.ToInt32(drRow["WBS_ID"].ToString());
									aFinal.Add(sSQL);
								}

								// prvSeq comes from the snapshot loaded before the loop, but the
								// shifts run in queue order, so each row's shift acts on the
								// positions left by earlier rows.
								sSQL = "UPDATE WBS_DETAILS SET SLNO=" + nxtSeq + " WHERE TASK_ID=" + Convert.ToInt32(drRow["TASK_ID"].ToString());
								aFinal.Add(sSQL);
							}
						}
					}
				}
			// The task's user list is replaced as a whole: all users are deleted, then each
			// trimmed comma-separated login is inserted. An empty cell deletes every user and
			// inserts none. TASK_REVNO is read as the task's highest revision when the batch runs.
			if (oDs.Tables[0].Columns.Contains("PRIVILEGED TASK RESOURCES"))
			{
				string[] a_resource_users;
				a_resource_users = drRow["PRIVILEGED TASK RESOURCES"].ToString().Split(',');
				sSQL = "DELETE FROM WBS_TASK_USERS WHERE TASK_ID = " + drRow["TASK_ID"] + "";
				aFinal.Add(sSQL);

				for (int t_u = 0; t_u < a_resource_users.Length; t_u++)
				{
					sTable = a_resource_users[t_u].Trim().ToString();
					if (sTable != string.Empty)
					{
						sSQL = " INSERT INTO WBS_TASK_USERS (TASK_ID, LOGIN_NAME, LAST_EDITED_BY, LAST_EDITED_ON, TASK_REVNO) SELECT " + drRow["TASK_ID"] + ",N'" + oTools.CompileSQL(sTable) + "',N'" + oTools.LoginName + "',GETDATE(),(SELECT MAX(TASK_REVNO) FROM WBS_DETAILS WHERE TASK_ID = " + drRow["TASK_ID"] + ")";
						aFinal.Add(sSQL);
					}
				}
			}

					// Stage handling runs only when oDsStage has rows; a rebuild of stage rows
					// follows only when the team changed or was cleared above.
					if ((oDsStage != null) && (oDsStage.Tables.Count > 0) && (oDsStage.Tables[0].Rows.Count > 0))
					{
						sSQL = string.Empty;
						string planDate = string.Empty;
						string planComp = string.Empty;
						string forcComp = string.Empty;
						string actComp = string.Empty;
						string actDate = string.Empty;
						string sDesc = string.Empty;
						iTaskId = Convert.ToInt32(drRow["TASK_ID"].ToString());

						string[] asOpSQL1 = new string[1];
						if (iWorkFlowTeamId != -1)
						{
							System.Data.DataTable ot = new DataTable();
							ot = oDataset.Tables[0].Clone();

							asTables = new string[2];
							// Unlike the queued statements, these deletes run at once, and only
							// for tasks whose stored STATUS is not 4.
							DataRow[] drAchieve = oDataset.Tables[2].Select("TASK_ID=" + drRow["TASK_ID"].ToString() + " AND STATUS <> 4");
							if ((drAchieve.Length != 0))
							{
								asTables[0] = "DELETE from WBS_WFSTAGEDETAILS where TASK_ID= " + iTaskId;
								asTables[1] = "DELETE from WBS_WF_PLAN_TEMPLATE_DTL where TASK_ID= " + iTaskId;
								iRet = oTools.ExecuteSQL(oTools.Native, asTables, ref asOpSQL1, ref sErr);
							}

							if (oDataset != null && (oDataset.Tables.Count > 0) && (oDataset.Tables[0].Rows.Count > 0))
							{
								// Template rows of the new team are copied into ot with the task
								// id, its stored revision and a PLAN_ID counted from 1 in SL_NO
								// order, so three stages get 1, 2 and 3. The values are also
								// written into the shared template rows, where they stay until the
								// next task overwrites them.
								DataRow[] oRow = oDataset.Tables[0].Select("WF_TEAM_ID=" + iWorkFlowTeamId + "");
								if (oRow.Length != 0)
								{
									int iPlan_Id = 1;
									foreach (DataRow drw in oRow)
									{
										drw["TASK_ID"] = iTaskId.ToString();
										DataRow[] drRevision = oDsStatus.Tables[0].Select("TASK_ID=" + iTaskId.ToString());
										if ((drRevision.Length != 0))
										{
											int.TryParse(drRevision[0]["TASK_REVNO"].ToString(), out iIntRevNo);
											drw["TASK_REVNO"] = iIntRevNo.ToString();
										}
										drw["PLAN_ID"] = iPlan_Id.ToString();
										iPlan_Id = iPlan_Id + 1;
										ot.Rows.Add(drw.ItemArray);
									}

									string[] asQry = new string[1];
									string[] m_StrColNames1 = new string[1];

									// asQry[0] starts as null, which string concatenation treats
									// as empty, so the joined text begins with ";" and holds one
									// INSERT per stage, each followed by the INSERTs for its
									// criteria.
									foreach (DataRow oDataDR in ot.Rows)
									{
										string sInsertsql = "INSERT INTO WBS_WFSTAGEDETAILS " + " ( PLAN_ID,TASK_ID,STAGE_NAME,SL_NO,DESCRIPTION,PLAN_DATE,COMP_DATE,COMPLETION_PERCENTAGE,APP_STAT_CODE,ORD_PLN_SL_NO,PLAN_COMP_DATE,TASK_REVNO)";
										string sInsertvalues = "";
										// The first value has no leading comma and each later
										// value is prefixed with " , ", so the list lines up with
										// the column list above.
										if (!oDataDR["PLAN_ID"].Equals(System.DBNull.Value) && oDataDR["PLAN_ID"].ToString() != string.Empty)
											sInsertvalues = sInsertvalues + oDataDR["PLAN_ID"].ToString();
										else
											sInsertvalues = sInsertvalues + " , NULL  ";

										if (!oDataDR["TASK_ID"].Equals(System.DBNull.Value) && oDataDR["TASK_ID"].ToString() != string.Empty)
											sInsertvalues = sInsertvalues + " , " + oDataDR["TASK_ID"].ToString();
										else
											sInsertvalues = sInsertvalues + " , NULL  ";

										if (!oDataDR["STAGE_NAME"].Equals(System.DBNull.Value) && oDataDR["STAGE_NAME"].ToString() != string.Empty)
											sInsertvalues = sInsertvalues + " , N'" + oTools.CompileSQL(oDataDR["STAGE_NAME"].ToString()) + "'";
										else
											sInsertvalues = sInsertvalues + " , NULL  ";

										if (!oDataDR["SL_NO"].Equals(System.DBNull.Value) && oDataDR["SL_NO"].ToString() != string.Empty)
											sInsertvalues = sInsertvalues + " , " + oDataDR["SL_NO"].ToString();
										else
											sInsertvalues = sInsertvalues + "NULL  ";

										if (!oDataDR["DESCRIPTION"].Equals(System.DBNull.Value) && oDataDR["DESCRIPTION"].ToString() != string.Empty)
											sInsertvalues = sInsertvalues + " , N'" + oTools.CompileSQL(oDataDR["DESCRIPTION"].ToString()) + "'";
										else
											sInsertvalues = sInsertvalues + " , NULL  ";

										if (!oDataDR["PLAN_DATE"].Equals(System.DBNull.Value) && oDataDR["PLAN_DATE"].ToString() != string.Empty)
											sInsertvalues = sInsertvalues + " , N'" + oDataDR["PLAN_DATE"].ToString() + "'";
										else
											sInsertvalues = sInsertvalues + " , NULL  ";

										if (!oDataDR["COMP_DATE"].Equals(System.DBNull.Value) && oDataDR["COMP_DATE"].ToString() != string.Empty)
											sInsertvalues = sInsertvalues + " , N'" + oDataDR["COMP_DATE"].ToString() + "'";
										else
											sInsertvalues = sInsertvalues + " , NULL  ";

										if (!oDataDR["COMPLETION_PERCENTAGE"].Equals(System.DBNull.Value) && oDataDR["COMPLETION_PERCENTAGE"].ToString() != string.Empty)
											sInsertvalues = sInsertvalues + " , " + oDataDR["COMPLETION_PERCENTAGE"].ToString();
										else
											sInsertvalues = sInsertvalues + " , NULL  ";

										if (!oDataDR["APP_STAT_CODE"].Equals(System.DBNull.Value) && oDataDR["APP_STAT_CODE"].ToString() != string.Empty)
											sInsertvalues = sInsertvalues + " , N'" + oTools.CompileSQL(oDataDR["APP_STAT_CODE"].ToString()) + "'";
										else
											sInsertvalues = sInsertvalues + " , NULL  ";

										if (!oDataDR["ORD_PLN_SL_NO"].Equals(System.DBNull.Value) && oDataDR["ORD_PLN_SL_NO"].ToString() != string.Empty)
											sInsertvalues = sInsertvalues + " , " + oDataDR["ORD_PLN_SL_NO"].ToString();
										else
											sInsertvalues = sInsertvalues + " , NULL  ";

										if (!oDataDR["PLAN_COMP_DATE"].Equals(System.DBNull.Value) && oDataDR["PLAN_COMP_DATE"].ToString() != string.Empty)
											sInsertvalues = sInsertvalues + " , N'" + oDataDR["PLAN_COMP_DATE"].ToString() + "'";
										else
											sInsertvalues = sInsertvalues + " , NULL  ";

										if (!oDataDR["TASK_REVNO"].Equals(System.DBNull.Value) && oDataDR["TASK_REVNO"].ToString() != string.Empty)
											sInsertvalues = sInsertvalues + " , " + oDataDR["TASK_REVNO"].ToString();
										else
											sInsertvalues = sInsertvalues + "NULL  ";

										asQry[0] = asQry[0] + ";" + sInsertsql + " VALUES(" + sInsertvalues + ")";

										if (oDataset != null && (oDataset.Tables.Count > 0) && (oDataset.Tables[1].Rows.Count > 0))
										{
											// Criteria rows whose SL_NO equals the stage's
											// ORD_PLN_SL_NO are copied for the task, one
											// WBS_WF_PLAN_TEMPLATE_DTL row each.
											DataRow[] oRow_lst = oDataset.Tables[1].Select("SL_NO=" + oDataDR["ORD_PLN_SL_NO"].ToString());
											foreach (DataRow drwn in oRow_lst)
											{
												string sInsert = "INSERT INTO WBS_WF_PLAN_TEMPLATE_DTL " + " (TASK_ID,SL_NO,CRITERIA_TYPE,CRITERIA_CODE,TASK_REVNO)";
												string sValues = "";

												if (!oDataDR["TASK_ID"].Equals(System.DBNull.Value) && oDataDR["TASK_ID"].ToString() != string.Empty)
													sValues = sValues + oDataDR["TASK_ID"].ToString();
												else
													sValues = sValues + " , NULL  ";

												if (!oDataDR["SL_NO"].Equals(System.DBNull.Value) && oDataDR["SL_NO"].ToString() != string.Empty)
													sValues = sValues + " , " + oDataDR["SL_NO"].ToString();
												else
													sValues = sValues + "NULL  ";

												if (!drwn["CRITERIA_TYPE"].Equals(System.DBNull.Value) && drwn["CRITERIA_TYPE"].ToString() != string.Empty)
													sValues = sValues + " , " + drwn["CRITERIA_TYPE"].ToString();
												else
													sValues = sValues + " , NULL  ";

												if (!drwn["CRITERIA_CODE"].Equals(System.DBNull.Value) && drwn["CRITERIA_CODE"].ToString() != string.Empty)
													sValues = sValues + " , N'" + drwn["CRITERIA_CODE"].ToString() + "'";
												else
													sValues = sValues + " , NULL  ";

												if (!oDataDR["TASK_REVNO"].Equals(System.DBNull.Value) && oDataDR["TASK_REVNO"].ToString() != string.Empty)
													sValues = sValues + " , " + oDataDR["TASK_REVNO"].ToString();
												else
													sValues = sValues + "NULL  ";
												asQry[0] = asQry[0] + ";" + sInsert + " VALUES(" + sValues + ")";

											}

										}

									}
									// The stage inserts run now, before the queued batch. On
									// failure the exception ends the method with -1; the deletes
									// already run above stay as they are, because this method
									// issues no rollback.
									iRet = oTools.ExecuteSQL(oTools.Native, asQry, ref m_StrColNames1, ref sErr);

									if (iRet != 1)
										throw new Exception(sErr);
								}
							}
						}

							// For each stage description the import may hold "<desc>(Planned)",
							// "<desc>(Forecasted)" and "<desc>(Actual)" columns, mapped to
							// PLAN_COMP_DATE, PLAN_DATE and COMP_DATE. A missing column keeps the
							// stored value (SET PLAN_DATE=PLAN_DATE), and a present but empty cell
							// writes NULL.
							foreach (DataRow drowProject in oDsStage.Tables[0].Rows)
							{
								sName = string.Empty;
								planDate = string.Empty;
								planComp = string.Empty;
								actDate = string.Empty;

								sName = drowProject["DESCRIPTION"].ToString();
								sDesc = drowProject["DESCRIPTION"].ToString() + "(Planned)";
								forcComp = drowProject["DESCRIPTION"].ToString() + "(Forecasted)";
								actComp = drowProject["DESCRIPTION"].ToString() + "(Actual)";

								// An error in one stage, such as a date that does not parse, is
								// swallowed and skips only that stage's UPDATE.
								try
								{
									DataRow[] drAchrow = oDataset.Tables[2].Select("TASK_ID=" + drRow["TASK_ID"].ToString() + " AND STATUS <> 4");
									if ((drAchrow.Length != 0))
									{
										if (oDs.Tables[0].Columns.Contains(sDesc))
										{
											if (drRow[sDesc].ToString() != string.Empty)
												planComp = "'" + Convert.ToDateTime(drRow[sDesc].ToString()).ToString("yyyy/MM/dd HH:mm tt", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")).ToString() + "'";
										}
										else
											planComp = "PLAN_COMP_DATE";

										if (oDs.Tables[0].Columns.Contains(forcComp))
										{
											if (drRow[forcComp].ToString() != string.Empty)
												planDate = "'" + Convert.ToDateTime(drRow[forcComp].ToString()).ToString("yyyy/MM/dd HH:mm tt", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")).ToString() + "'";
										}
										else
											planDate = "PLAN_DATE";

										if (oDs.Tables[0].Columns.Contains(actComp))
										{
											if (drRow[actComp].ToString() != string.Empty)
												actDate = "'" + Convert.ToDateTime(drRow[actComp].ToString()).ToString("yyyy/MM/dd HH:mm tt", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")).ToString() + "'";
										}
										else
											actDate = "COMP_DATE";

										if (planComp == string.Empty)
											planComp = "NULL";
										if (planDate == string.Empty)
											planDate = "NULL";
										if (actDate == string.Empty)
											actDate = "NULL";

										sSQL += "UPDATE WBS_WFSTAGEDETAILS  SET PLAN_DATE=" + planDate + ", PLAN_COMP_DATE=" + planComp + ", COMP_DATE=" + actDate + " WHERE TASK_ID=" + iTaskId + " AND DESCRIPTION =N'" + sName + "';";
									}
								}
								catch
								{
								}
							}
							// All stage UPDATEs of the task go into aFinal as one string separated
							// by semicolons.
							if (sSQL != string.Empty)
							{
								aFinal.Capacity = aFinal.Capacity + 1;
								aFinal.Add(sSQL);
							}
					}

						// The custom characteristic step is the last step of the row, so each
						// continue below only skips the rest of this step for the current task.
						if (bCustomField && (oDs.Tables[0].Columns.Contains("Genealogy Identifier")))
						{
							iTaskId = Convert.ToInt32(drRow["TASK_ID"].ToString());

							DataSet oDsTemp = new DataSet();
							sErr = string.Empty;
							if (!(drRow["Genealogy Identifier"].ToString().Length > 0))
							{
								continue;
							}
							getCustomeCharsOfTASK(ref oDsTemp, Convert.ToInt32(drRow["Genealogy Identifier"].ToString()), ref sErr);

							if ((oDsTemp == null) || (oDsTemp.Tables.Count == 0) || (oDsTemp.Tables[0].Rows.Count == 0))
							{
								continue;
							}
							// Characteristics loaded for the genealogy key are kept only where
							// OBJ_TYPE_ID equals that key, and the task revision from oDsShared
							// scopes the delete and insert.
							oRow_list = oDsTemp.Tables[0].Select("OBJ_TYPE_ID=" + drRow["Genealogy Identifier"]);
							if ((oRow_list == null) || (oRow_list.Length == 0))
							{
								continue;
							}

							oRow_list2 = oDsShared.Tables[1].Select("TASK_ID=" + iTaskId);
							if (oRow_list2.Length == 0)
							{
								continue;
							}
							if (!int.TryParse(oRow_list2[0]["TASK_REVNO"].ToString(), out iIntRevNo))
							{
								continue;
							}
							ArrCustomValues = new ArrayList(0);
							sCustomValues = string.Empty;
							sCustomPropDetails = string.Empty;
							sCustomPropInsert = string.Empty;

							// A characteristic is skipped when obsolete, when its name is not in
							// oArrCustomNames, when the import has no value or the value "NULL",
							// or when TABLE_ID is not numeric. The value comes from the import
							// column named after CHAR_NAME.
							foreach (DataRow oRow_2 in oRow_list)
							{
								//Is char obsolete then ignore it.
								int.TryParse(oRow_2["IS_OBSOLETE"].ToString().Trim(), out iNotNull);
								if (iNotNull == 1)
								{
									continue;
								}

								//Is cahr is common to all tasks, if not then ignore it.
								if (!(oArrCustomNames.Contains(oRow_2["CHAR_NAME"].ToString())))
								{
									continue;
								}

								sCustomVal = string.Empty;
								//Custom attribute name is matching => is excel column name.
								if (drRow.Table.Columns.Contains(oRow_2["CHAR_NAME"].ToString().Trim()))
									sCustomVal = drRow[oRow_2["CHAR_NAME"].ToString()].ToString();
								//If custom value is empty then ignore it.
								if (sCustomVal.ToString().Equals(string.Empty) || sCustomVal == "NULL")
								{
									continue;
								}

								sCustomTable = oRow_2["TABLE_ID"].ToString().Trim();
								//If table id is not a number then ignore it.
								if (!int.TryParse(sCustomTable, out iRet))
								{
									continue;
								}

								// ArrCustomValues tracks the custom tables already touched for
								// this task. With characteristics A and B in table 5, A produces
								// DELETE plus INSERT of its field, then B produces an UPDATE of
								// the row just inserted, and they run in that order.
								if (ArrCustomValues.Contains(sCustomTable))
									isAround = 0;
								else
								{
									ArrCustomValues.Add(sCustomTable);
									isAround = 1;
								}

								if (isAround == 1)
								{
									sCustomPropInsert += "DELETE FROM CUSTOM_OBJECT_CHAR_DETAILS_" + sCustomTable + " where object_id=" + iTaskId + " AND OBJECT=1 AND OBJECT_REV_NO=" + iIntRevNo + "; ";
									sCustomPropDetails += oRow_2["FIELD_NAME"] + ",";

									if (oRow_2["LOV_TYPE"].ToString().Trim().Equals(Convert.ToString(1)))
									{
										//for custom property types.
										if (sCustomVal.Length > 98)
											sCustomVal = sCustomVal.Substring(0, 98) + "...";
										sCustomValues += "'" + oTools.CompileSQL(sCustomVal) + "',";
									}
									else if (oRow_2["DATA_TYPE"].ToString() == "0" || oRow_2["DATA_TYPE"].ToString() == "2")
									{
										//for custom property types.
										sCustomValues += ToSqlNumber(sCustomVal) + ",";
									}
									else if (oRow_2["DATA_TYPE"].ToString() == "3")
									{
										//for custom property types.
										sCustomValues += "'" + Convert.ToDateTime(sCustomVal).ToString("yyyy/MM/dd HH:mm tt", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + "',";
									}
									else
									{
										//for custom property types.
										sCustomValues += "'" + oTools.CompileSQL(sCustomVal) + "',";
									}
								}
								else
								{
									if (oRow_2["LOV_TYPE"].ToString().Trim().Equals(Convert.ToString(1)))
									{
										//for custom property types.
										if (sCustomVal.Length > 98)
											sCustomVal = sCustomVal.Substring(0, 98) + "...";
										sCustomValues += oRow_2["FIELD_NAME"] + "=N'" + oTools.CompileSQL(sCustomVal) + "',";
									}
									else if (oRow_2["DATA_TYPE"].ToString() == "0" || oRow_2["DATA_TYPE"].ToString() == "2")
									{
										//for custom property types.
										if (oRow_list[0]["TABLE_ID"].ToString().Length > 0)
										{
											sCustomValues += oRow_2["FIELD_NAME"] + "=" + ToSqlNumber(sCustomVal) + ",";
										}
									}
									else if (oRow_2["DATA_TYPE"].ToString() == "3")
									{
										//for custom property types.
										if (oRow_list[0]["TABLE_ID"].ToString().Length > 0)
										{
											sCustomValues += oRow_2["FIELD_NAME"] + "=N'" + Convert.ToDateTime(sCustomVal).ToString("yyyy/MM/dd HH:mm tt", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + "',";
										}
									}
									else
									{
										//for custom property types.
										if (oRow_list[0]["TABLE_ID"].ToString().Length > 0)
										{
											sCustomValues += oRow_2["FIELD_NAME"] + "=N'" + oTools.CompileSQL(sCustomVal) + "',";
										}
									}
								}
								// The field and value lists are cleared after each statement, so
								// each characteristic yields its own INSERT or UPDATE; Substring
								// drops the trailing comma.
								if (sCustomValues != string.Empty)
								{
									if (isAround == 1)
									{
										sCustomPropInsert += "INSERT INTO CUSTOM_OBJECT_CHAR_DETAILS_" + sCustomTable + " ( OBJECT,OBJECT_ID,OBJECT_REV_NO," + sCustomPropDetails.Substring(0, sCustomPropDetails.Length - 1) + " ) VALUES (  1," + iTaskId + "," + iIntRevNo + "," + sCustomValues.Substring(0, sCustomValues.Length - 1) + ");";
									}
									else
									{
										sCustomPropInsert += "UPDATE CUSTOM_OBJECT_CHAR_DETAILS_" + sCustomTable + " SET " + sCustomValues.Substring(0, sCustomValues.Length - 1) + "  WHERE OBJECT=1 AND " + "    OBJECT_ID=" + iTaskId + ";";
									}
									sCustomPropDetails = string.Empty;
									sCustomValues = string.Empty;
								}
							}

							aFinal.Capacity = aFinal.Capacity + 1;
							// The task's custom statements are queued as one string, which may be
							// empty when every characteristic was skipped.
							aFinal.Add(sCustomPropInsert);
						}
				}

				// AcceptChanges marks the in-memory edits of oDs, such as STRUCTURE_ID, as
				// unchanged before the later steps read the table.
				oDs.AcceptChanges();

				DataSet oDSPlmn = new DataSet();
				string[] asTable1 = new string[1];
				// The queued batch has not run yet, so this reload shows WBS_DETAILS before the
				// queued updates, though after the stage inserts already run in the loop.
				asTable1[0] = "*,select * from WBS_DETAILS where WBS_ID = " + iSharedWbsId;

				iRet = oTools.GetData(oTools.Native, asTable1, ref oDSPlmn, ref sErr);

				if (iRet != 1)
				{
					if (sErr.Length > 0)
						throw new Exception(sErr);
				}
				iReturn = 0;
				iReturn = AddWorkflowResourceToTask(oDSPlmn.Tables[0], oDs.Tables[0], iOrderID, ref sErr);
				// aFinal always holds at least the link delete, so this depends only on the flag
				// lists. Substring drops the trailing comma, turning "10,12," into "10,12". These
				// copies are queued after the task UPDATEs, so they copy the newly written dates.
				if ((aFinal.Count > 0) && ((sFinTaskId != string.Empty) || (sSchTaskId != string.Empty)))
				{
					sSQL = "UPDATE WBS_DETAILS SET INTR_START_DATE=SCH_START_DATE WHERE TASK_ID IN (";

					if (sSchTaskId != string.Empty)
					{
						aFinal.Capacity = aFinal.Capacity + 1;
						aFinal.Add(sSQL + sSchTaskId.Substring(0, sSchTaskId.Length - 1) + ")");
					}

					if (sFinTaskId != string.Empty)
					{
						sSQL = "UPDATE WBS_DETAILS SET INTR_FINISH_DATE=FORECAST_FINISH_DATE WHERE TASK_ID IN (";
						aFinal.Capacity = aFinal.Capacity + 1;
						aFinal.Add(sSQL + sFinTaskId.Substring(0, sFinTaskId.Length - 1) + ")");
					}
				}

				// Both arrays get one extra slot; after the copy loop i equals aFinal.Count and
				// points at that slot, which takes the closing procedure call.
				asTables = new string[aFinal.Count + 1];
				aOpSQL = new string[aFinal.Count + 1];
				i = 0;

				for (; i < aFinal.Count; i++)
				{
					asTables[i] = aFinal[i].ToString();
				}

				// The parent task procedure runs last, after every queued change, with the WBS id
				// and 0.
				asTables[i] = "EXEC UPDATE_PARENT_TASK_DETAILS " + iSharedWbsId + ",0";

				iReturn =  - 1;

				iReturn = oTools.ExecuteSQL(oTools.Native, asTables, ref aOpSQL, ref sErr);

				// Only -1 counts as failure here; any other result goes on to the document update.
				if (iReturn == -1)
				{
					iRet = iReturn;
					return iRet;
				}
				iReturn = UpdateDocumentDetails(oDs, ref sErr);
				if (iReturn ==  - 1)
				{
					iRet = iReturn;
					return iRet;
				}
				//This block of code is to support multiple task lov names in excel.
				if ((oDtCustomLov != null) && (oDtCustomLov.Rows.Count > 0))
				{
					aFinal = new ArrayList(0);
					if (oCustom == null)
						oCustom = new CustomProperties.Custom(ref oTools);
					if (oCustom.SaveCustomLovInObjects(ref aFinal, oDtCustomLov, - 1, - 1, 0, ref sErr) != 1)
						throw new Exception("Task update successfully, Failed to add multiple lov list." + "\n" + sErr);
				}

			}
			catch (Exception ex)
			{
				// Any exception in the try, including those raised on purpose with sErr, ends with
				// -1 and its message in sErr.
				sErr = ex.Message;
				return -1;
			}
			finally
			{
				// The finally block runs on every exit, including the early returns inside the
				// try, and only drops local references.
				asTables = null;
				aOpSQL = null;
				sStage = null;
				sSQL = null;
				sTaskSQL = null;
				sCurrentDate = null;
				sTable = null;
				sPrevTask = null;
				sNextTask = null;
				sSchTaskId = null;
				sFinTaskId = null;
				sCustomVal = null;
				sCustomPropDetails = null;
				sCustomValues = null;
				sCustomPropInsert = null;
				sCustomTable = null;
				sName = null;
				aFinal = null;
				ArrCustomValues = null;
				oDrCustomChars = null;
				oRows = null;
				oRow_list = null;
				oRow_list2 = null;
				oSecurity = null;
				oWorkFlow = null;
			}

			iRet = 1;
			return iRet;
		}

		/// <summary>
		/// Normalises numeric text for SQL: NumberStyles.Float accepts surrounding spaces, a sign,
		/// a decimal point and an exponent, read with the invariant culture, so " -2.50 " gives
		/// "-2.50" and "1e3" gives "1000". Thousands separators or non-numeric text throw, and
		/// output always uses '.' whatever the current culture.
		/// </summary>
		private static string ToSqlNumber(string sValue)
		{
			return decimal.Parse(sValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}


	}
}
