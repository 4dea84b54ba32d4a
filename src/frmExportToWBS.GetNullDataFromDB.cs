/*
 * Merges one imported task table into in-memory copies of a schedule's stored rows, and leaves the
 * merged tables in form-level fields for later saving. The method first reads the current serial
 * numbers, opens a database transaction and loads eight result sets in one call: details, links,
 * stage templates, custom-table count, resource durations, objects, task users and plan criteria.
 * It also loads the numbered custom-value tables. It then walks the imported rows once, editing
 * the matching detail row, links, durations, privileged users, stage dates and custom values, and
 * for project-plan imports rebuilds predecessor links afterwards. Any exception rolls back, resets
 * the progress bar and returns -1 with the message in sErr.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace ImportWizard
{
	public partial class frmExportToWBS : System.Windows.Forms.Form
	{
		//--added to proc the actual db activity
		private int GetNullDataFromDB(ref DataSet oDs, ref DataSet oDsDoc, ref string sErr)
		{
			// iResult takes the codes of single oTools calls, while iRet is reused for several
			// calls and is then set to 1 on success or -1 in the catch block; iRet is the value
			// returned.
			int iResult = -1;
			int iRet = -1;
			int rowsAffected = 0;
			int k;
			int iCount, j;
			int iNewPos = 0;
			int iTaskId = 0;
			int iCustRevNo = 0;
			int iNewPos6 = 0;
			int iNewPos7 = 0;
			int iIsObsolete = 0;
			int bDUR = 0;
			int iIsDocmntTask = 0;
			int iTid1 = -1;
			int genoKey = -1;
			int iFieldGenoKey1 = -1;
			bool bSchStartSch = false;
			bool bSchFinishSch = false;
			bool bCheckOut = false;
			bool bCustomFields = false;
			Object oTempObj1 = "";
			Object oTempObj2 = "";
			Object oTempObj3 = "";
			Object oTempObj4 = null;
			string[] arrTemp;
			string[] arrDays;
			string sBuilder1 = "";
			string sArrColNames;
			string sDate = "";
			string sParams2 = "";
			string sParams3 = "";
			string sPredTasks = "";
			string sSucTasks = "";
			string sParam6 = "";
			string sParam7 = "";
			string sParams8 = "";
			string sParams11 = string.Empty;
			string sParams12 = string.Empty;
			string sParams14 = "";
			string sTaskField = string.Empty;
			string sCustCharValues1 = string.Empty;
			string sCustCharValues = string.Empty;
			string sCustCharValues2 = string.Empty;
			string sParams19 = string.Empty;
			DataSet oDsOrg = new System.Data.DataSet();
			DataSet oDsOrg1 = new System.Data.DataSet();
			Int32 iOldTeamId = -1;
			Int32 iNewTeamId = -1;
			// These form-level result fields are cleared first, so a failure before they are
			// reassigned leaves them null rather than holding tables from an earlier run of the
			// same form.
			oDsTaskUpdate = null;
			oDsCustProperty = null;
			oDtWBS_DETAILS = null;
			oDtTASK_LINKED_WBS = null;
			oDtWBS_WFSTAGEDETAILS = null;
			oDtWBS_TASK_ACCESS_RES = null;
			oDtWBS_TASK_RESOURCE_DUR = null;
			DataSet oDSAreaCodes;
			DataRow[] oDrsCustChars = null;
			DataRow[] oDrsShared = null;
			DataRow[] SlNoDs = null;
			DataRow[] oDr4 = null;
			DataRow[] oDrs1 = null;
			DataRow[] oDr2 = null;
			DataRow[] rowsGeno = null;
			Int32 iSlNo1 = 0;
			Int32 iSlNo3 = 0;
			Int32 iSlNo4 = 0;
			DataSet ds = new DataSet();
			System.Collections.ArrayList arrIds = new System.Collections.ArrayList(0);
			System.Collections.ArrayList arrIds1 = new System.Collections.ArrayList(0);
			// Both helpers are built on the same oTools instance, so they share its connection,
			// its login name and the transaction that is opened further down.
			Utilities.WBSPublicTools oWBSPublicTools = new Utilities.WBSPublicTools(ref oTools);
			WSecurity.CSecurity wsecure = new WSecurity.CSecurity(ref oTools);
			try
			{
				//---to get slno from the TASK_ID of the imported valus
				#region "GET SLNO from DB"
				arrDays = new string[1];
				// This snapshot of TASK_ID and SLNO is taken before any change and is never
				// updated, so the serial-number moves below always read a task's old position from
				// it, even after earlier rows have shifted positions in oDtWBS_DETAILS.
				arrDays[0] = "*, SELECT TASK_ID,SLNO FROM WBS_DETAILS WHERE  WBS_ID=" + iSharedWbsId;
				iRet = oTools.GetData(oTools.Native, arrDays, ref ds, ref sErr);
				// These early returns happen before the transaction is begun and before the
				// progress bar is shown, so there is nothing to roll back or reset on this path.
				if (!(iRet == 1))
				{
					sErr = WMsg.MsgManager.GetMessage("M_6141") + sErr;
					return -1;
				}
				// A WBS that has no task rows is rejected with the same message as a failed query,
				// because every later step needs existing tasks to merge into.
				if (!(ds != null && ds.Tables.Count != 0) || (ds.Tables[0].Rows.Count == 0))
				{
					sErr = WMsg.MsgManager.GetMessage("M_6141");
					return -1;
				}
				#endregion

				DataTable dtTeamID = new DataTable();
				dtTeamID = new DataView(oDs.Tables[0]).ToTable(true, new string[] { "WF_TEAM_ID" });
				// The columns are added up front so that later reads and writes by name do not
				// throw for files that lack them; AREACODE_ID is only needed when AREA_CODE
				// exists, because it is filled from that lookup.
				if (!(oDs.Tables[0].Columns.Contains("STATUS_UPDATE_METHOD")))
				{
					oDs.Tables[0].Columns.Add("STATUS_UPDATE_METHOD", typeof(Int32));
				}
				if (oDs.Tables[0].Columns.Contains("AREA_CODE"))
				{
					if (!(oDs.Tables[0].Columns.Contains("AREACODE_ID")))
						oDs.Tables[0].Columns.Add("AREACODE_ID", typeof(Int32));
				}
				// From here on, every failure goes through the catch block, which calls
				// DBTransaction with "R" to roll back the work begun here.
				oTools.DBTransaction("B", ref sErr);
				pgrsBar1.Visible = true;
				pgrsBar1.Minimum = 0;
				pgrsBar1.Value = 0;
				// The bar advances one step per imported row, so with 100 rows the Maximum is 500
				// and the bar stops at 100 before it is reset and hidden at the end.
				pgrsBar1.Maximum = oDs.Tables[0].Rows.Count + 400;
				// sDate is taken once from the database and stamps every LAST_EDITED_ON and link
				// CREATED_ON written in this run; if the call fails, the exception rolls back.
				iResult = oTools.GetDate(ref sDate, ref sErr);
				if (iResult != 1)
				{
					throw new Exception(sErr);
				}
				// Custom-field merging only runs when custom names were chosen and the custom
				// details set has more than three tables with rows in its third table; the per-row
				// block at the end checks this flag.
				if ((oArrCustomNames.Capacity > 0) && (oDsCustomDetails != null) && (oDsCustomDetails.Tables.Count > 3) && (oDsCustomDetails.Tables[2].Rows.Count > 0))
				{
					bCustomFields = true;
				}

				if (oDs.Tables[0].Columns.Contains("SCH_START_DATE"))
					bSchStartSch = true;
				if (oDs.Tables[0].Columns.Contains("SCH_FINISH_DATE"))
					bSchFinishSch = true;

				//exporting sec
				if (!(oImportFileType == ImportFileTypes.MsProject))
				{
					// For spreadsheet imports that carry a genealogy column, write access to every
					// task is checked before any change. A copy is checked, with its columns
					// renamed to OBJECT_ID and GENO_KEY, so the imported table keeps its own
					// column names.
					if (oDs.Tables[0].Columns.Contains("Genealogy Identifier"))
					{
						DataSet dsOjects = new DataSet();
						dsOjects.Tables.Add(oDs.Tables[0].Copy());
						dsOjects.Tables[0].Columns["TASK_ID"].ColumnName = "OBJECT_ID";
						dsOjects.Tables[0].Columns["Genealogy Identifier"].ColumnName = "GENO_KEY";
						bCheckOut = wsecure.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.PROJECT_TASK, ref dsOjects, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.WLTT);
						if (!bCheckOut)
						{
							throw new Exception(sErr);
						}
					}
				}
				iCount = oDs.Tables[0].Rows.Count;
				j = 0;
				string sLookUpTable = string.Empty;
				lblStatus.Text = "Updating .....";
				lblStatus.Refresh();
				//to send taskid to a single sting seperated by comma to the sp to insert data to the  DB
				#region "bld.strn for sp params"
				string[] strDays = new string[10];
				string[] SelectClause1 = null;
				string sTemp = string.Empty;
				Int32 iTempCount = 0;
				int iCount1 = 0;
				int iaCount = 0;
				decimal ibudgDura = 0;
				decimal dCustWeightage = 0;
				DataRow oDrsTaskIds = null;

				// When task deletion is ticked, the ids are joined into one comma list, so tasks
				// 12, 15 and 20 give "12,15,20" after the trailing comma is cut. An import with no
				// rows makes Substring get a length of -1, which throws and rolls back.
				if (chkDelTask.Checked)
				{
					StringBuilder sb = new StringBuilder();
					foreach (DataRow oDr in oDs.Tables[0].Rows)
						sb.Append(oDr["TASK_ID"].ToString() + ",");
					sTemp = sb.ToString().Substring(0, sb.Length - 1);
				}

				// The result tables are used by position, so Tables[n] of oDsTaskUpdate is the
				// result of strDays[n]. The queries must keep this order, or every index below
				// points at the wrong data.
				strDays[0] = "*, select * from WBS_DETAILS where  WBS_ID = " + iSharedWbsId;
				strDays[1] = "*, select * from TASK_LINKED_WBS where  WBS_ID =" + iSharedWbsId;
				// Stage template rows come back with -1 in PLAN_ID, TASK_ID and TASK_REVNO; these
				// are filled once per imported task below before the row is copied. The rows are
				// ordered by SL_NO, so the numbering follows template order.
				strDays[2] = "*, SELECT DISTINCT -1 PLAN_ID, -1 TASK_ID, WT.STAGE_NAME,SL_NO, OT.DESCRIPTION,WT.WF_TEAM_ID, PLAN_DATE,PCNT_COMPLETION AS COMPLETION_PERCENTAGE , OT.APP_STAT_CODE,OT.STATUS_CODE,SL_NO_ORIGINAL AS ORD_PLN_SL_NO, PLAN_COMP_DATE,-1 TASK_REVNO FROM ORDER_WFPLAN_TEMPLATE OT  INNER JOIN WBS_HEADER WH ON WH.ORDER_ID = OT.PROJECT_ID  INNER JOIN WF_TEAM_STAGE_DET WT ON WT.STAGE_NAME = OT.STAGE_NAME  WHERE WH.WBS_ID = " + iSharedWbsId + " ORDER BY SL_NO ";
				// Returns the highest custom table id, or 0 when there are none; that number
				// decides how many CUSTOM_OBJECT_CHAR_DETAILS_n tables are read below.
				strDays[3] = "*, select ISNULL(Max(TABLE_ID),0)  from CUSTOM_CHAR_MSTR ";
				strDays[4] = "*, SELECT WTRD.* FROM WBS_TASK_RESOURCE_DUR WTRD INNER JOIN WBS_DETAILS WD ON WTRD.TASK_ID=WD.TASK_ID  WHERE  WD.WBS_ID=" + iSharedWbsId;
				strDays[5] = "*, SELECT WO.TASK_ID,WO.OBJECT_TYPE FROM WBS_OBJECTS WO INNER JOIN WBS_DETAILS WD ON WO.TASK_ID = WD.TASK_ID  WHERE WD.WBS_ID =" + iSharedWbsId;
				strDays[6] = "*,SELECT WTU.* FROM WBS_TASK_USERS WTU INNER JOIN WBS_DETAILS WD ON WD.TASK_ID=WTU.TASK_ID WHERE WD.WBS_ID=" + iSharedWbsId;
				// Criteria rows also carry -1 placeholders for TASK_ID and TASK_REVNO, and are
				// matched to stage rows through SL_NO against ORD_PLN_SL_NO.
				strDays[7] = "*,SELECT -1 TASK_ID, SL_NO, CRITERIA_TYPE, CRITERIA_CODE,-1 TASK_REVNO FROM ORDER_PLAN_TEMPLATE_DTL PT  INNER JOIN WBS_HEADER WD ON WD.ORDER_ID = PT.PROJECT_ID WHERE WBS_ID =" + iSharedWbsId;
				//***gets all data from the sp to nec. variables
				iResult = oTools.GetData(oTools.Native, strDays, ref oDsTaskUpdate, ref sErr);
				// Only -1 is treated as failure here; any other return code goes on with whatever
				// tables came back.
				if (iResult == -1)
					throw new Exception(sErr);
				if ((oDsTaskUpdate != null) && (oDsTaskUpdate.Tables.Count > 1))
				{
					// COMP_DATE is not returned by the template query, so it is added and moved to
					// position 7, right after PLAN_DATE and before COMPLETION_PERCENTAGE. The
					// clone taken below inherits this order, which the ItemArray copies depend on.
					if (!oDsTaskUpdate.Tables[2].Columns.Contains("COMP_DATE"))
						oDsTaskUpdate.Tables[2].Columns.Add("COMP_DATE", typeof(DateTime));
					if (oDsTaskUpdate.Tables[2].Columns.Contains("COMP_DATE"))
						oDsTaskUpdate.Tables[2].Columns["COMP_DATE"].SetOrdinal(7);
					oDsTaskUpdate.Tables[2].AcceptChanges();
				}

				if ((oDsTaskUpdate != null) && (oDsTaskUpdate.Tables.Count > 0))
				{
					if (!(oDsTaskUpdate.Tables[0].Columns.Contains("STATUS_UPDATE_METHOD")))
					{
						oDsTaskUpdate.Tables[0].Columns.Add("STATUS_UPDATE_METHOD", typeof(Int32));
						oDsTaskUpdate.Tables[0].AcceptChanges();
					}

					// Copies are detached from oDsTaskUpdate, so edits to oDtWBS_DETAILS never
					// reach oDsTaskUpdate.Tables[0]; revision lookups made later against Tables[0]
					// therefore always read the values as loaded. oDtWBS_WFSTAGEDETAILS is copied
					// before the template rows are filled in, so it keeps the -1 placeholders.
					oDtWBS_DETAILS = oDsTaskUpdate.Tables[0].Copy();
					oDtTASK_LINKED_WBS = oDsTaskUpdate.Tables[1].Copy();
					oDtWBS_WFSTAGEDETAILS = oDsTaskUpdate.Tables[2].Copy();
					oDtWBS_TASK_RESOURCE_DUR = oDsTaskUpdate.Tables[4].Copy();
					oDtWBS_TASK_ACCESS_RES = oDsTaskUpdate.Tables[6].Copy();
					//to get custom vals from the DB
					if (oDsTaskUpdate.Tables[3].Rows.Count > 0)
					{
						// If the maximum table id is 3, three queries are built for
						// CUSTOM_OBJECT_CHAR_DETAILS_1 to _3, each limited to task objects of this
						// WBS; a value that fails to parse leaves iaCount at 0 and an empty query
						// array.
						int.TryParse(oDsTaskUpdate.Tables[3].Rows[0][0].ToString(), out iaCount);
						SelectClause1 = new string[iaCount];
						for (Int32 i = 1; i <= iaCount; i++)
						{
							SelectClause1[i - 1] = " *, SELECT COCD.* FROM CUSTOM_OBJECT_CHAR_DETAILS_" + i + "  COCD  INNER JOIN WBS_DETAILS WD ON  WD.TASK_ID=COCD.OBJECT_ID   WHERE  WD.WBS_ID = " + iSharedWbsId + " AND  COCD.OBJECT = " + (Int32)CustomProceduresAndEnums.TableSuffix.Task;
						}
						iResult = oTools.GetData(oTools.Native, SelectClause1, ref oDsCustProperty, ref sErr);
						if ((oDsCustProperty != null) && (oDsCustProperty.Tables.Count > 0))
						{
							// GetData returns unnamed tables in query order, so each is renamed to
							// its source table name; the custom-field code and the final
							// AcceptChanges loop find them only by these names.
							for (Int32 i = 1; i <= oDsCustProperty.Tables.Count; i++)
							{
								oDsCustProperty.Tables[i - 1].TableName = "CUSTOM_OBJECT_CHAR_DETAILS_" + i;
							}
							oDsCustProperty.AcceptChanges();
						}
					}
				}

				// Both clones are empty tables with the template and criteria columns; they
				// receive one filled copy of each stage and criterion per imported task.
				oDsNewDetails = oDsTaskUpdate.Tables[2].Clone();
				oDsNewUpadateDetails = oDsTaskUpdate.Tables[7].Clone();
				if ((oDsTaskUpdate != null) && (oDsTaskUpdate.Tables.Count > 0))
				{
					if (oDsTaskUpdate.Tables[2].Rows.Count > 0)
					{
						foreach (DataRow oRow in oDs.Tables[0].Rows)
						{
							// Only imported rows that name a workflow team get stage rows; rows
							// with a blank team are skipped here and get no entry in
							// oDsNewDetails.
							if (oRow["WF_TEAM_ID"].ToString().Trim() != string.Empty && oRow["WF_TEAM_ID"] != DBNull.Value && oRow["WF_TEAM_ID"].ToString().Trim() != "")
							{
								DataRow[] rowsSR = oDsTaskUpdate.Tables[0].Select("TASK_ID= " + oRow["TASK_ID"].ToString());
								rowsSR = oDsTaskUpdate.Tables[2].Select("WF_TEAM_ID= " + oRow["WF_TEAM_ID"].ToString());
								if (rowsSR.Length != 0)
								{
									// PLAN_ID restarts at 1 for every task, so a team with three
									// template stages gives that task stages with PLAN_ID 1, 2 and
									// 3.
									int iPlanId1 = 1;
									foreach (DataRow oRow1 in rowsSR)
									{
										// The shared template row is edited in place and then
										// copied through ItemArray, so the next task with the same
										// team overwrites these values without changing copies
										// already added.
										oRow1["TASK_ID"] = oRow["TASK_ID"].ToString();
										if (oDsTaskUpdate.Tables[0].Rows.Count > 0)
										{
											DataRow[] rowsSR1 = oDsTaskUpdate.Tables[0].Select("TASK_ID= " + oRow["TASK_ID"].ToString());
											if (rowsSR1.Length != 0)
											{
												oRow1["TASK_REVNO"] = rowsSR1[0]["TASK_REVNO"].ToString();
											}
										}
										oRow1["PLAN_ID"] = iPlanId1.ToString();
										iPlanId1 = iPlanId1 + 1;

										// Criteria rows are picked by the stage's original
										// template serial number, and each one is copied with this
										// task's id and revision.
										DataRow[] rowsSR3 = oDsTaskUpdate.Tables[7].Select("SL_NO= " + oRow1["ORD_PLN_SL_NO"].ToString());
										foreach (DataRow oRow2 in rowsSR3)
										{
											oRow2["TASK_ID"] = oRow["TASK_ID"].ToString();
											//for getting taskrev no
											if (oDsTaskUpdate.Tables[0].Rows.Count > 0)
											{
												DataRow[] rowsSR2 = oDsTaskUpdate.Tables[0].Select("TASK_ID= " + oRow["TASK_ID"].ToString());
												if (rowsSR2.Length != 0)
												{
													oRow2["TASK_REVNO"] = rowsSR2[0]["TASK_REVNO"].ToString();
												}
											}
											//added to include standard plan data
											oDsNewUpadateDetails.Rows.Add(oRow2.ItemArray);
											oDsNewUpadateDetails.AcceptChanges();
										}

										oDsNewDetails.Rows.Add(oRow1.ItemArray);
										oDsNewDetails.AcceptChanges();
									}
								}
							}
						}
					}
				}

				if (oDtWBS_DETAILS != null && oDtWBS_DETAILS.Rows.Count > 0)
				{
					// The key lets Rows.Find look a task up by TASK_ID in the main loop; a
					// duplicate TASK_ID would make this assignment throw, which rolls back the
					// import.
					oDtWBS_DETAILS.PrimaryKey = new DataColumn[] { oDtWBS_DETAILS.Columns["TASK_ID"] };
				}

				try
				{
					if (oDsNewDetails != null && oDsNewDetails.Rows.Count > 0)
					{
						// Stage copies are keyed by task and stage description, so two stages with
						// the same description on one team break the key and raise the message
						// below, which the outer catch turns into a rollback.
						oDsNewDetails.PrimaryKey = new DataColumn[] { oDsNewDetails.Columns["TASK_ID"], oDsNewDetails.Columns["DESCRIPTION"] };
					}
				}
				catch
				{
					throw new Exception("Planning Template criteria is not unique ,Refresh WBS from project and try.");
				}
				#endregion

				int iU = 0;
				pgrsBar1.Visible = true;
				bool bco = false;

				// Serial numbers are only moved when the stored task count equals the imported row
				// count, which the moves below need so that every position is accounted for.
				if (ds.Tables[0].Rows.Count == oDs.Tables[0].Rows.Count)
				{
					bco = true;
				}

				foreach (DataRow oDr in oDs.Tables[0].Rows)
				{
					iU++;
					pgrsBar1.Value = pgrsBar1.Value + 1;

					try
					{
						// iTid1 becomes 1 when the task has rows in WBS_OBJECTS, and -1 otherwise.
						// The 100 percent branches use it to allow progress updates on document
						// tasks only when objects exist; lookup errors are ignored.
						if ((oDsTaskUpdate != null) && (oDsTaskUpdate.Tables.Count > 4) && (oDsTaskUpdate.Tables[5].Rows.Count > 0))
						{
							DataRow[] selRows = oDsTaskUpdate.Tables[5].Select("TASK_ID =" + oDr["TASK_ID"]);
							if (selRows.Length != 0)
							{
								iTid1 = 1;
							}
							else
							{
								iTid1 = -1;
							}
							selRows = null;
						}
					}
					catch
					{
					}

					#region "Preparing Header .net Update Data"
					if (oDtWBS_DETAILS != null && oDtWBS_DETAILS.Rows.Count > 0)
					{
						// Tasks in the file that are not in this WBS find no row, so their whole
						// header section is skipped, but the sections below still run for them.
						oDrsTaskIds = oDtWBS_DETAILS.Rows.Find(oDr["TASK_ID"]);
						if (oDrsTaskIds != null)
						{
							if (oDs.Tables[0].Columns.Contains("SLNO"))
							{
								if (bco)
								{
									iSlNo1 = 0;
									iSlNo3 = 0;
									iSlNo4 = 0;

									// A blank, zero or non-numeric imported SLNO leaves iSlNo3 at
									// 0, and the task keeps its position.
									int.TryParse(oDr["SLNO"].ToString(), out iSlNo3);
									oDr2 = null;
									if (iSlNo3 != 0)
									{
										oDr2 = ds.Tables[0].Select("TASK_ID=" + oDr["TASK_ID"].ToString());
										if (oDr2.Length != 0)
										{
											int.TryParse(oDr2[0]["SLNO"].ToString(), out iSlNo1);
										}
										if (iSlNo1 == 0)
										{
											oDrsTaskIds["SLNO"] = oDr["SLNO"];
										}
										oDr2 = null;
										// Moving a task down, from old position 2 to new position
										// 5, shifts the rows at 3, 4 and 5 up to 2, 3 and 4. The
										// moved task's own row is outside the range because the
										// range starts above its old position.
										if (iSlNo1 < iSlNo3)
										{
											oDr2 = oDtWBS_DETAILS.Select("SLNO <= " + iSlNo3 + " AND SLNO >" + iSlNo1);
											foreach (DataRow oDr1 in oDr2)
											{
												iSlNo4 = 0;
												int.TryParse(oDr1["SLNO"].ToString(), out iSlNo4);
												oDr1["SLNO"] = iSlNo4 - 1;
											}
											oDtWBS_DETAILS.AcceptChanges();
										}
										else if (iSlNo1 > iSlNo3)
										{
											// Moving a task up, from old position 5 to new
											// position 2, shifts the rows at 2, 3 and 4 down to 3,
											// 4 and 5, and then the task takes position 2, so
											// positions stay unique.
											oDr2 = oDtWBS_DETAILS.Select("SLNO >= " + iSlNo3 + " AND SLNO <" + iSlNo1);
											foreach (DataRow oDr1 in oDr2)
											{
												iSlNo4 = 0;
												int.TryParse(oDr1["SLNO"].ToString(), out iSlNo4);
												oDr1["SLNO"] = iSlNo4 + 1;
											}
											oDtWBS_DETAILS.AcceptChanges();
										}
										oDrsTaskIds["SLNO"] = oDr["SLNO"];
										oDtWBS_DETAILS.AcceptChanges();
									}
								}
							}
							// The old and new team ids are kept for the stage section below, which
							// reads stored stage dates only when both are positive and equal.
							int.TryParse(oDrsTaskIds["WF_TEAM_ID"].ToString(), out iOldTeamId);
							int.TryParse(oDr["WF_TEAM_ID"].ToString(), out iNewTeamId);
							if (oDs.Tables[0].Columns.Contains("SCH_START_DATE") && oDs.Tables[0].Columns.Contains("SCH_FINISH_DATE"))
							{
								if (oDr["SCH_START_DATE"] != DBNull.Value && !oDr["SCH_START_DATE"].ToString().Trim().Equals(string.Empty))
								{
									// Dates are stored as text in the pattern "yyyy/MM/dd HH:mm
									// tt" under en-US, so the separator and AM/PM marker do not
									// depend on the machine's culture; when TYPE3 is "1", the same
									// value also becomes INTR_START_DATE.
									oDrsTaskIds["SCH_START_DATE"] = System.Convert.ToDateTime(oDr["SCH_START_DATE"].ToString()).ToString("yyyy/MM/dd HH:mm tt", CultureInfo.CreateSpecificCulture("en-US"));
									if (!oDr["TYPE3"].ToString().Trim().Equals(string.Empty) && oDr["TYPE3"].ToString().Trim().Equals("1"))
									{
										oDrsTaskIds["INTR_START_DATE"] = System.Convert.ToDateTime(oDr["SCH_START_DATE"].ToString()).ToString("yyyy/MM/dd HH:mm tt", CultureInfo.CreateSpecificCulture("en-US"));
									}
								}
								if (oDr["SCH_FINISH_DATE"] != DBNull.Value && !oDr["SCH_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
								{
									oDrsTaskIds["SCH_FINISH_DATE"] = System.Convert.ToDateTime(oDr["SCH_FINISH_DATE"].ToString()).ToString("yyyy/MM/dd HH:mm tt", CultureInfo.CreateSpecificCulture("en-US"));
									if (!oDr["TYPE31"].ToString().Trim().Equals(string.Empty) && oDr["TYPE31"].ToString().Trim().Equals("1"))
									{
										oDrsTaskIds["INTR_FINISH_DATE"] = System.Convert.ToDateTime(oDr["SCH_FINISH_DATE"].ToString()).ToString("yyyy/MM/dd HH:mm tt", CultureInfo.CreateSpecificCulture("en-US"));
									}
								}
								// Blank import dates are filled back from the stored row, so later
								// steps that read SCH_START_DATE or SCH_FINISH_DATE from the
								// import row, such as the 100 percent actual-date fallback, see a
								// value.
								if (oDr["SCH_START_DATE"] == DBNull.Value || oDr["SCH_START_DATE"].ToString().Trim().Equals(string.Empty))
								{
									oDr["SCH_START_DATE"] = oDrsTaskIds["SCH_START_DATE"];
								}
								if (oDr["SCH_FINISH_DATE"] == DBNull.Value || oDr["SCH_FINISH_DATE"].ToString().Trim().Equals(string.Empty))
								{
									oDr["SCH_FINISH_DATE"] = oDrsTaskIds["SCH_FINISH_DATE"];
								}
							}
							if (oDs.Tables[0].Columns.Contains("SYSTEM_CODE") && oDs.Tables[0].Columns.Contains("SYSTEM_DESC"))
							{
								if (oDr["SYSTEM_CODE"] != DBNull.Value && !oDr["SYSTEM_CODE"].ToString().Trim().Equals(""))
								{
									sErr = string.Empty;
									int iSysId = -1;
									// Only a system id greater than 1 is written, so a lookup that
									// returns -1 or 1 leaves STRUCTURE_ID unchanged, while a blank
									// system code clears it.
									iSysId = this.GetSystemID(oDr["SYSTEM_CODE"].ToString().Trim(), ref sErr);
									if (iSysId > 1)
									{
										oDrsTaskIds["STRUCTURE_ID"] = iSysId;
									}
								}
								else if (oDr["SYSTEM_CODE"] == DBNull.Value || oDr["SYSTEM_CODE"].ToString().Length == 0)
								{
									oDrsTaskIds["STRUCTURE_ID"] = DBNull.Value;
								}
							}
							if (oDs.Tables[0].Columns.Contains("Origin Type"))
							{
								if (oDr["Origin Type"] != DBNull.Value && !oDr["Origin Type"].ToString().Trim().Equals(""))
								{
									sErr = string.Empty;
									// The return code is not checked; the code reads the form
									// field sOriginCode after the call and writes it only when it
									// is non-empty, while a blank origin type clears
									// DOC_ORGIN_CODE.
									iRet = this.GetOriginCode(oDr["Origin Type"].ToString(), ref sErr);
									if (sOriginCode.Length > 0)
									{
										oDrsTaskIds["DOC_ORGIN_CODE"] = sOriginCode.Trim().ToString();
									}
								}
								else if (oDr["Origin Type"] == DBNull.Value || oDr["Origin Type"].ToString().Length == 0)
								{
									oDrsTaskIds["DOC_ORGIN_CODE"] = DBNull.Value;
								}
							}
							if (oDs.Tables[0].Columns.Contains("Origin Name"))
							{
								if (oDr["Origin Name"] != DBNull.Value && !oDr["Origin Name"].ToString().Trim().Equals(""))
								{
									sErr = string.Empty;
									string sTempName = string.Empty;
									string[] sTemp1 = null;
									// Only the text before the first '(' is kept and trimmed, so
									// "Main Valve (MV)" is stored as "Main Valve"; a blank origin
									// name clears ORGIN_NAME_CODE.
									sTemp1 = oDr["Origin Name"].ToString().Split('(');
									string sTemp2 = string.Empty;
									sTemp2 = sTemp1[0].Trim().ToString();
									sTempName = sTempName.Replace(")", "");
									if (oDs.Tables[0].Columns.Contains("Origin Type"))
										iRet = this.GetOriginCode(oDr["Origin Type"].ToString(), ref sErr);
									if (sTemp2.ToString().Length > 0)
									{
										oDrsTaskIds["ORGIN_NAME_CODE"] = sTemp2.Trim().ToString();
									}
									sTempName = null;
									sTemp1 = null;
									sTemp2 = null;
								}
								else if (oDr["Origin Name"] == DBNull.Value || oDr["Origin Name"].ToString().Length == 0)
								{
									oDrsTaskIds["ORGIN_NAME_CODE"] = DBNull.Value;
								}
							}

							if (oDs.Tables[0].Columns.Contains("WF_TEAM_ID"))
							{
								// The team is changed only while the stored STATUS is 0. An
								// imported team sets STATUS_UPDATE_METHOD to 1, which also stops
								// the progress block below for this task. A blank team is filled
								// back and sets the method to 0. A blank stored STATUS throws and
								// rolls back.
								if (Convert.ToInt32(oDrsTaskIds["STATUS"].ToString()) == 0)
								{
									if (oDr["WF_TEAM_ID"] != System.DBNull.Value && !oDr["WF_TEAM_ID"].ToString().Trim().Equals(string.Empty))
									{
										oDrsTaskIds["WF_TEAM_ID"] = oDr["WF_TEAM_ID"];
										oDrsTaskIds["STATUS_UPDATE_METHOD"] = 1;
									}
									else if (oDr["WF_TEAM_ID"] == System.DBNull.Value || oDr["WF_TEAM_ID"].ToString().Length == 0)
									{
										oDr["WF_TEAM_ID"] = oDrsTaskIds["WF_TEAM_ID"];
										oDrsTaskIds["STATUS_UPDATE_METHOD"] = 0;
									}
								}
							}
							if (oDs.Tables[0].Columns.Contains("Approval Requirement Code"))
							{
								// The same fill pattern is used for several columns: a non-blank
								// imported value overwrites the stored one, and a blank imported
								// cell is filled from the stored row so the import table stays
								// complete.
								if (oDr["Approval Requirement Code"] != DBNull.Value && !oDr["Approval Requirement Code"].ToString().Trim().Equals(string.Empty))
									oDrsTaskIds["APR_REQ_CODE"] = oDr["Approval Requirement Code"];
								else
									oDr["Approval Requirement Code"] = oDrsTaskIds["APR_REQ_CODE"];
							}
							if (oDs.Tables[0].Columns.Contains("Document Genealogy"))
							{
								// The document genealogy text is turned into a key through the
								// sixth table of oDsDoc; a blank cell or one that no row matches
								// keeps the stored key, as files without the column do
								// (ValidateMapping always adds DOC_GENO_KEY).
								DataRow[] oDrsDocGeno = oDsDoc.Tables[5].Select("GENEALOGY_STRING='" + oDr["Document Genealogy"].ToString() + "'");
								if (oDrsDocGeno.Length > 0)
								{
									int.TryParse(oDrsDocGeno[0]["GENO_KEY"].ToString(), out genoKey);
									oDr["DOC_GENO_KEY"] = genoKey;
								}
								if (oDr["DOC_GENO_KEY"] != DBNull.Value && !oDr["DOC_GENO_KEY"].ToString().Trim().Equals(string.Empty))
									oDrsTaskIds["DOC_GENO_KEY"] = oDr["DOC_GENO_KEY"];
								else
									oDr["DOC_GENO_KEY"] = oDrsTaskIds["DOC_GENO_KEY"];
							}

							if (oDs.Tables[0].Columns.Contains("AREA_CODE") && oDr["AREA_CODE"].ToString().Length > 0)
							{
								// The area code is matched against the master list; when no area
								// matches, AREACODE_ID stays as it was on both rows.
								DataRow[] rowsareaIds = oDsMastersClone.Tables["ORDER_AREACODES"].Select("AREA_CODE= '" + oTools.CompileSQL(oDr["AREA_CODE"].ToString().Trim()) + "'");
								if (rowsareaIds.Length != 0)
								{
									oDr["AREACODE_ID"] = rowsareaIds[0]["AREACODE_ID"];
									oDrsTaskIds["AREACODE_ID"] = oDr["AREACODE_ID"];
								}
							}

							if (oImportFileType == ImportFileTypes.MsProject)
							{
								if (oDtWBS_DETAILS.Columns.Contains("PREDECESSORS") && oDtWBS_DETAILS.Columns.Contains("PREDECESSORS"))
								{
									// For project-plan imports, the stored predecessor columns are
									// cleared on every matched task; they are filled again after
									// the loop only for rows that carry predecessors, so removed
									// links do not survive.
									oDrsTaskIds["PREDECESSORS"] = DBNull.Value;
								}
								if (oDtWBS_DETAILS.Columns.Contains("PRED_TASK_IDS") && oDtWBS_DETAILS.Columns.Contains("PRED_TASK_IDS"))
								{
									oDrsTaskIds["PRED_TASK_IDS"] = DBNull.Value;
								}
								if (oDtWBS_DETAILS.Columns.Contains("PRED_DETAILS") && oDtWBS_DETAILS.Columns.Contains("PRED_DETAILS"))
								{
									oDrsTaskIds["PRED_DETAILS"] = DBNull.Value;
								}
								oDtWBS_DETAILS.AcceptChanges();
							}
							if (!(oImportFileType == ImportFileTypes.MsProject))
							{
								if (oDs.Tables[0].Columns.Contains("Genealogy Identifier"))
								{
									int iType = -1;
									try
									{
										// The task genealogy text is turned into a numeric key,
										// and iType stays -1 when it cannot be resolved or
										// converted, so GENO_KEY is then set to -1 rather than
										// kept.
										rowsGeno = oDsMastersClone.Tables["TaskGeno"].Select("GENEALOGY_STRING='" + oDr["TASK_GENO_KEY"].ToString() + "'");
										if (rowsGeno.Length != 0)
										{
											int.TryParse(rowsGeno[0]["GENO_KEY"].ToString(), out iFieldGenoKey1);
											oDr["Genealogy Identifier"] = iFieldGenoKey1;
										}
										if (oDr["Genealogy Identifier"] != DBNull.Value && oDr["Genealogy Identifier"].ToString().Length > 0)
											iType = Convert.ToInt32(oDr["Genealogy Identifier"].ToString());
									}
									catch
									{
									}
									oDrsTaskIds["GENO_KEY"] = iType;
									if (oDr["Genealogy Identifier"] == DBNull.Value || oDr["Genealogy Identifier"].ToString().Length == 0)
									{
										oDr["Genealogy Identifier"] = oDrsTaskIds["GENO_KEY"];
									}
								}
							}
							if (oDs.Tables[0].Columns.Contains("PLAN_START_DATE") && oDr["PLAN_START_DATE"] != DBNull.Value)
							{
								// Plan dates and document creation dates are only overwritten when
								// the import cell is not DBNull, and they use the same en-US text
								// pattern as the schedule dates.
								oDrsTaskIds["PLAN_START_DATE"] = System.Convert.ToDateTime(oDr["PLAN_START_DATE"].ToString()).ToString("yyyy/MM/dd HH:mm tt", CultureInfo.CreateSpecificCulture("en-US"));
							}
							if (oDs.Tables[0].Columns.Contains("PLAN_FINISH_DATE") && oDr["PLAN_FINISH_DATE"] != DBNull.Value)
							{
								oDrsTaskIds["PLAN_FINISH_DATE"] = System.Convert.ToDateTime(oDr["PLAN_FINISH_DATE"].ToString()).ToString("yyyy/MM/dd HH:mm tt", CultureInfo.CreateSpecificCulture("en-US"));
							}
							if (oDs.Tables[0].Columns.Contains("DOC_CREATED_ON") && oDr["DOC_CREATED_ON"] != DBNull.Value)
							{
								oDrsTaskIds["DOC_CREATED_ON"] = System.Convert.ToDateTime(oDr["DOC_CREATED_ON"].ToString()).ToString("yyyy/MM/dd HH:mm tt", CultureInfo.CreateSpecificCulture("en-US"));
							}
							if (oDs.Tables[0].Columns.Contains("IS_MILESTONE") && (oDr["IS_MILESTONE"] != DBNull.Value || !oDr["IS_MILESTONE"].ToString().Equals(string.Empty)))
							{
								if (oImportFileType == ImportFileTypes.MsProject)
								{
									// Project-plan files mark milestones with "TRUE", while
									// spreadsheets accept "YES" or "1", in any case; any other
									// text stores 0.
									if (oDr["IS_MILESTONE"].ToString().Trim().ToUpper().Equals("TRUE"))
									{
										oDrsTaskIds["IS_MILESTONE"] = 1;
									}
									else
									{
										oDrsTaskIds["IS_MILESTONE"] = 0;
									}
								}
								else
								{
									if (oDr["IS_MILESTONE"].ToString().Trim().ToUpper().Equals("YES") || oDr["IS_MILESTONE"].ToString().Trim().ToUpper().Equals("1"))
									{
										oDrsTaskIds["IS_MILESTONE"] = 1;
									}
									else
									{
										oDrsTaskIds["IS_MILESTONE"] = 0;
									}
								}
							}
							if (oImportFileType == ImportFileTypes.MsProject)
							{
								if (oDs.Tables[0].Columns.Contains("BUDGETED_DURATION") && (oDr["BUDGETED_DURATION"] != DBNull.Value || !oDr["BUDGETED_DURATION"].ToString().Equals(string.Empty)))
								{
									// Project-plan durations must be whole numbers and are divided
									// by 60 as a decimal, so 480 is stored as 8 and 90 as 1.5; a
									// non-integer cell throws and rolls back.
									decimal i3 = System.Convert.ToInt32(oDr["BUDGETED_DURATION"].ToString());
									i3 = i3 / 60;
									oDrsTaskIds["BUDGETED_DURATION"] = i3;
								}
							}
							else
							{
								// Spreadsheet durations are stored as parsed; a value that does
								// not parse as a decimal leaves the stored duration unchanged.
								if (oDs.Tables[0].Columns.Contains("BUDGETED_DURATION") && decimal.TryParse(oDr["BUDGETED_DURATION"].ToString(), out ibudgDura))
								{
									oDrsTaskIds["BUDGETED_DURATION"] = ibudgDura;
								}
							}
							if (oDs.Tables[0].Columns.Contains("DOC_NO"))
							{
								if (oDr["DOC_NO"] != DBNull.Value && !oDr["DOC_NO"].ToString().Trim().Equals(string.Empty))
									oDrsTaskIds["DOC_NO"] = oDr["DOC_NO"];
								else
									oDr["DOC_NO"] = oDrsTaskIds["DOC_NO"];
							}
							if (oDs.Tables[0].Columns.Contains("SHEET_NO"))
							{
								if (oDr["SHEET_NO"] != DBNull.Value && !oDr["SHEET_NO"].ToString().Trim().Equals(string.Empty))
									oDrsTaskIds["SHEET_NO"] = oDr["SHEET_NO"];
								else
									oDr["SHEET_NO"] = oDrsTaskIds["SHEET_NO"];
							}
							if (oDs.Tables[0].Columns.Contains("VENDOR_DOC_NO"))
							{
								if (oDr["VENDOR_DOC_NO"] != DBNull.Value || !oDr["VENDOR_DOC_NO"].ToString().Trim().Equals(""))
									oDrsTaskIds["VENDOR_DOC_NO"] = oDr["VENDOR_DOC_NO"];
								else
									oDr["VENDOR_DOC_NO"] = oDrsTaskIds["VENDOR_DOC_NO"];
							}
							if (oDs.Tables[0].Columns.Contains("CLIENT_DOC_NO"))
							{
								if (oDr["CLIENT_DOC_NO"] != DBNull.Value || !oDr["CLIENT_DOC_NO"].ToString().Trim().Equals(""))
									oDrsTaskIds["CLIENT_DOC_NO"] = oDr["CLIENT_DOC_NO"];
								else
									oDr["CLIENT_DOC_NO"] = oDrsTaskIds["CLIENT_DOC_NO"];
							}
							if (oImportFileType == ImportFileTypes.MsProject)
							{
								// Project-plan imports always overwrite the task name; spreadsheet
								// imports do so only when bUpdateTaskName is set and the cell is
								// not empty.
								if (oDr["TASK_NAME"].ToString().Length > 255)
									oDrsTaskIds["TASK_NAME"] = oDr["TASK_NAME"].ToString().Substring(0, 255);
								else
									oDrsTaskIds["TASK_NAME"] = oDr["TASK_NAME"].ToString();
							}
							else if (bUpdateTaskName && oDs.Tables[0].Columns.Contains("TASK_NAME") && !oDr["TASK_NAME"].ToString().Equals(string.Empty))
							{
								if (oDr["TASK_NAME"].ToString().Length > 255)
									oDrsTaskIds["TASK_NAME"] = oDr["TASK_NAME"].ToString().Substring(0, 255);
								else
									oDrsTaskIds["TASK_NAME"] = oDr["TASK_NAME"].ToString();
							}
							if (oDs.Tables[0].Columns.Contains("TASK_CODE") && !oDr["TASK_CODE"].ToString().Equals(string.Empty))
							{
								// Task codes longer than 24 characters keep their first 24, so a
								// 30-character code loses its last 6.
								if (oTools.CompileSQL(oDr["TASK_CODE"].ToString()).Length > 24)
									oDrsTaskIds["TASK_CODE"] = oTools.CompileSQL(oDr["TASK_CODE"].ToString()).Substring(0, 24);
								else
									oDrsTaskIds["TASK_CODE"] = oTools.CompileSQL(oDr["TASK_CODE"].ToString());
							}
							if (oDs.Tables[0].Columns.Contains("REMARKS") && !oDr["REMARKS"].ToString().Equals(string.Empty))
							{
								// Remarks are limited to 2000 characters, and empty import remarks
								// never clear the stored text.
								if (oTools.CompileSQL(oDr["REMARKS"].ToString()).Length > 2000)
									oDrsTaskIds["REMARKS"] = oTools.CompileSQL(oDr["REMARKS"].ToString()).Substring(0, 2000);
								else
									oDrsTaskIds["REMARKS"] = oTools.CompileSQL(oDr["REMARKS"].ToString());
							}
							//added custom weightage
							if (oDs.Tables[0].Columns.Contains("CUST_WEIGHTAGE") && decimal.TryParse(oDr["CUST_WEIGHTAGE"].ToString(), out dCustWeightage))
							{
								// Weightage is written only when the cell parses as a decimal, so
								// blank or text values keep the stored weightage.
								oDrsTaskIds["CUST_WEIGHTAGE"] = dCustWeightage;
							}

							if (oImportFileType == ImportFileTypes.MsProject)
							{
								// The document-task flag is read from the stored row, and a
								// non-numeric value throws and rolls back; it chooses which 100
								// percent branches below apply.
								if (oDrsTaskIds["IS_DOCUMENTTASK"].ToString() != string.Empty)
									iIsDocmntTask = Convert.ToInt32(oDrsTaskIds["IS_DOCUMENTTASK"].ToString());
								if (oDs.Tables[0].Columns.Contains("Percentage Completed"))
								{
									#region Progressive Export

									if (!oDr["Percentage Completed"].ToString().Trim().Equals(string.Empty) && !oDr["Percentage Completed"].ToString().Trim().Equals(string.Empty))
									{
										string sPercentCompleted = oDr["Percentage Completed"].ToString();
										// A trailing percent sign is removed before comparing, so
										// "45%" counts as 45; a non-integer such as "45.5" makes
										// Convert.ToInt32 throw, which rolls back the import.
										sPercentCompleted = sPercentCompleted.Replace("%", "").ToString();
										// Progress is never imported for tasks whose update method
										// is 1, for summary tasks, or for tasks with STATUS 2;
										// those rows keep their stored progress.
										if ((oDrsTaskIds["STATUS_UPDATE_METHOD"].ToString() != "1") && (oDrsTaskIds["IS_SUMMARY"].ToString() != "1") && (oDrsTaskIds["STATUS"].ToString() != "2"))
										{
											// For 1 to 99 percent, three stored states are
											// handled: 0 percent with STATUS 1 takes the new
											// percent and status; 0 percent with STATUS 0 also
											// gets approval stamps and actual start; any other
											// state takes just the percent and status.
											if (Convert.ToInt32(sPercentCompleted) > 0 && Convert.ToInt32(sPercentCompleted) < 100)
											{
												if (oDrsTaskIds["PERCENT_COMPLETED"].ToString() == "0" && oDrsTaskIds["STATUS"].ToString() == "1")
												{
													oDrsTaskIds["PERCENT_COMPLETED"] = oDr["Percentage Completed"].ToString();
													if (oDr["STATUS"] != DBNull.Value || !oDr["STATUS"].ToString().Trim().Equals(""))
														oDrsTaskIds["STATUS"] = oDr["STATUS"].ToString();
												}
												else if (oDrsTaskIds["PERCENT_COMPLETED"].ToString() == "0" && oDrsTaskIds["STATUS"].ToString() == "0")
												{
													// The approval stamp uses the database date and the
													// current login, not the contents of the Scheduled
													// On and Scheduled By cells; those columns only
													// switch the stamp on.
													if (oDs.Tables[0].Columns.Contains("Scheduled On"))
														oDrsTaskIds["APPROVED_ON"] = sDate.ToString();
													if (oDs.Tables[0].Columns.Contains("Scheduled By"))
														oDrsTaskIds["APPROVED_BY"] = oTools.CompileSQL(oTools.LoginName.ToString());
													if (oDs.Tables[0].Columns.Contains("Actual Start") && !oDr["Actual Start"].ToString().Equals(string.Empty))
													{
														oDrsTaskIds["ACT_START_DATE"] = oDr["Actual Start"];
														oDrsTaskIds["ACT_START_DATE_MANUAL"] = oDr["Actual Start"];
													}
													if (oDr["STATUS"] != DBNull.Value || !oDr["STATUS"].ToString().Trim().Equals(""))
														oDrsTaskIds["STATUS"] = oDr["STATUS"].ToString();
													oDrsTaskIds["PERCENT_COMPLETED"] = oDr["Percentage Completed"].ToString();
												}
												else
												{
													oDrsTaskIds["PERCENT_COMPLETED"] = oDr["Percentage Completed"].ToString();
													if (oDr["STATUS"] != DBNull.Value || !oDr["STATUS"].ToString().Trim().Equals(""))
														oDrsTaskIds["STATUS"] = oDr["STATUS"].ToString();
												}
											}
											else if (Convert.ToInt32(sPercentCompleted) == 100)
											{
												// A jump straight from 0 to 100 sets actual dates. A
												// document task needs objects and only copies the
												// actual dates that are given. A non-document task
												// falls back to the scheduled dates, so blank
												// actuals become the scheduled start and finish.
												if (Convert.ToDecimal(oDrsTaskIds["PERCENT_COMPLETED"].ToString()).Equals(decimal.Zero))//WAS UPDATED TO 100 DIRECTLY
												{
													if (iIsDocmntTask == 1 && iTid1 == 1)
													{
														if (oDs.Tables[0].Columns.Contains("Actual Start") && !oDr["Actual Start"].ToString().Equals(string.Empty))
														{
															oDrsTaskIds["ACT_START_DATE"] = oDr["Actual Start"];
															oDrsTaskIds["ACT_START_DATE_MANUAL"] = oDr["Actual Start"];
														}
														if (oDs.Tables[0].Columns.Contains("Actual Finish") && !oDr["Actual Finish"].ToString().Equals(string.Empty))
														{
															oDrsTaskIds["ACT_FINISH_DATE"] = oDr["Actual Finish"];
															oDrsTaskIds["ACT_FINISH_DATE_MANUAL"] = oDr["Actual Finish"];
														}
														oDrsTaskIds["PERCENT_COMPLETED"] = oDr["Percentage Completed"].ToString();
														if (oDr["STATUS"] != DBNull.Value || !oDr["STATUS"].ToString().Trim().Equals(""))
															oDrsTaskIds["STATUS"] = oDr["STATUS"].ToString();
													}
													else if (iIsDocmntTask == 0)
													{
														if (oDs.Tables[0].Columns.Contains("Actual Start") && !oDr["Actual Start"].ToString().Equals(string.Empty))
														{
															oDrsTaskIds["ACT_START_DATE"] = oDr["Actual Start"];
															oDrsTaskIds["ACT_START_DATE_MANUAL"] = oDr["Actual Start"];
														}
														else
														{
															oDrsTaskIds["ACT_START_DATE"] = oDr["SCH_START_DATE"];
															oDrsTaskIds["ACT_START_DATE_MANUAL"] = oDr["SCH_START_DATE"];
														}
														if (oDs.Tables[0].Columns.Contains("Actual Finish") && !oDr["Actual Finish"].ToString().Equals(string.Empty))
														{
															oDrsTaskIds["ACT_FINISH_DATE"] = oDr["Actual Finish"];
															oDrsTaskIds["ACT_FINISH_DATE_MANUAL"] = oDr["Actual Finish"];
														}
														else
														{
															oDrsTaskIds["ACT_FINISH_DATE"] = oDr["SCH_FINISH_DATE"];
															oDrsTaskIds["ACT_FINISH_DATE_MANUAL"] = oDr["SCH_FINISH_DATE"];
														}
														oDrsTaskIds["PERCENT_COMPLETED"] = oDr["Percentage Completed"].ToString();
														if (oDr["STATUS"] != DBNull.Value || !oDr["STATUS"].ToString().Trim().Equals(""))
															oDrsTaskIds["STATUS"] = oDr["STATUS"].ToString();
													}
												}
												//WAS UPDATED TO 100 DIRECTLY BUT  NOT APPROVED
												else if (Convert.ToDecimal(oDrsTaskIds["PERCENT_COMPLETED"].ToString()).Equals(decimal.Zero) && oDrsTaskIds["STATUS"].ToString() == "0")
												{
													if (iIsDocmntTask == 1 && iTid1 == 1)
													{
														if (oDs.Tables[0].Columns.Contains("Completed On"))
															oDrsTaskIds["APPROVED_ON"] = sDate.ToString();
														if (oDs.Tables[0].Columns.Contains("Completed By"))
															oDrsTaskIds["APPROVED_BY"] = oTools.CompileSQL(oTools.LoginName.ToString());
														if (oDs.Tables[0].Columns.Contains("Actual Start") && !oDr["Actual Start"].ToString().Equals(string.Empty))
														{
															oDrsTaskIds["ACT_START_DATE"] = oDr["Actual Start"];
															oDrsTaskIds["ACT_START_DATE_MANUAL"] = oDr["Actual Start"];
														}
														if (oDs.Tables[0].Columns.Contains("Actual Finish") && !oDr["Actual Finish"].ToString().Equals(string.Empty))
														{
															oDrsTaskIds["ACT_FINISH_DATE"] = oDr["Actual Finish"];
															oDrsTaskIds["ACT_FINISH_DATE_MANUAL"] = oDr["Actual Finish"];
														}
														oDrsTaskIds["PERCENT_COMPLETED"] = oDr["Percentage Completed"].ToString();
														if (oDr["STATUS"] != DBNull.Value || !oDr["STATUS"].ToString().Trim().Equals(""))
															oDrsTaskIds["STATUS"] = oDr["STATUS"].ToString();
													}
													else if (iIsDocmntTask == 0)
													{
														if (oDs.Tables[0].Columns.Contains("Completed On"))
															oDrsTaskIds["APPROVED_ON"] = sDate.ToString();
														if (oDs.Tables[0].Columns.Contains("Completed By"))
															oDrsTaskIds["APPROVED_BY"] = oTools.CompileSQL(oTools.LoginName.ToString());
														if (oDs.Tables[0].Columns.Contains("Actual Start") && !oDr["Actual Start"].ToString().Equals(string.Empty))
														{
															oDrsTaskIds["ACT_START_DATE"] = oDr["Actual Start"];
															oDrsTaskIds["ACT_START_DATE_MANUAL"] = oDr["Actual Start"];
														}
														if (oDs.Tables[0].Columns.Contains("Actual Finish") && !oDr["Actual Finish"].ToString().Equals(string.Empty))
														{
															oDrsTaskIds["ACT_FINISH_DATE"] = oDr["Actual Finish"];
															oDrsTaskIds["ACT_FINISH_DATE_MANUAL"] = oDr["Actual Finish"];
														}
														oDrsTaskIds["PERCENT_COMPLETED"] = oDr["Percentage Completed"].ToString();
														if (oDr["STATUS"] != DBNull.Value || !oDr["STATUS"].ToString().Trim().Equals(""))
															oDrsTaskIds["STATUS"] = oDr["STATUS"].ToString();
													}
												}
												//WAS UPDATED TO PROGRESSIVE < 100, NOW WEIRDLY 100
												else if (!Convert.ToDecimal(oDrsTaskIds["PERCENT_COMPLETED"].ToString()).Equals(decimal.Zero) && oDrsTaskIds["STATUS"].ToString() == "1")
												{
													// A task already in progress with STATUS 1 that
													// reaches 100 only gets its actual finish date,
													// because its actual start was set when progress
													// began.
													if (iIsDocmntTask == 1 && iTid1 == 1)
													{
														if (oDs.Tables[0].Columns.Contains("Actual Finish") && !oDr["Actual Finish"].ToString().Equals(string.Empty))
														{
															oDrsTaskIds["ACT_FINISH_DATE"] = oDr["Actual Finish"];
															oDrsTaskIds["ACT_FINISH_DATE_MANUAL"] = oDr["Actual Finish"];
														}
														oDrsTaskIds["PERCENT_COMPLETED"] = oDr["Percentage Completed"].ToString();
														if (oDr["STATUS"] != DBNull.Value || !oDr["STATUS"].ToString().Trim().Equals(""))
															oDrsTaskIds["STATUS"] = oDr["STATUS"].ToString();
													}
													else if (iIsDocmntTask == 0)
													{
														if (oDs.Tables[0].Columns.Contains("Actual Finish") && !oDr["Actual Finish"].ToString().Equals(string.Empty))
														{
															oDrsTaskIds["ACT_FINISH_DATE"] = oDr["Actual Finish"];
															oDrsTaskIds["ACT_FINISH_DATE_MANUAL"] = oDr["Actual Finish"];
														}
														oDrsTaskIds["PERCENT_COMPLETED"] = oDr["Percentage Completed"].ToString();
														if (oDr["STATUS"] != DBNull.Value || !oDr["STATUS"].ToString().Trim().Equals(""))
															oDrsTaskIds["STATUS"] = oDr["STATUS"].ToString();
													}
												}
												else
												{
													// In every other stored state at 100 percent, only
													// the percent and status change; document tasks
													// without objects are left as they are.
													if (iIsDocmntTask == 1 && iTid1 == 1)
													{
														oDrsTaskIds["PERCENT_COMPLETED"] = oDr["Percentage Completed"].ToString();
														if (oDr["STATUS"] != DBNull.Value || !oDr["STATUS"].ToString().Trim().Equals(""))
															oDrsTaskIds["STATUS"] = oDr["STATUS"].ToString();
													}
													else if (iIsDocmntTask == 0)
													{
														oDrsTaskIds["PERCENT_COMPLETED"] = oDr["Percentage Completed"].ToString();
														if (oDr["STATUS"] != DBNull.Value || !oDr["STATUS"].ToString().Trim().Equals(""))
															oDrsTaskIds["STATUS"] = oDr["STATUS"].ToString();
													}
												}
											}
											else if (Convert.ToInt32(sPercentCompleted) == 0 && oDrsTaskIds["STATUS"].ToString() == "4")
											{
												// A 0 percent value is taken along with the imported
												// status only when the stored STATUS is 4; any other
												// value outside 1 to 100 only overwrites the
												// percent.
												oDrsTaskIds["PERCENT_COMPLETED"] = oDr["Percentage Completed"].ToString();
												if (oDr["STATUS"] != DBNull.Value || !oDr["STATUS"].ToString().Trim().Equals(""))
													oDrsTaskIds["STATUS"] = oDr["STATUS"].ToString();
											}
											else
											{
												oDrsTaskIds["PERCENT_COMPLETED"] = oDr["Percentage Completed"].ToString();
											}
										}
									}
									#endregion
								}
							}
							// Every matched task gets an edit stamp with the current login and the
							// single database date read at the start.
							oDrsTaskIds["LAST_EDITED_BY"] = oTools.LoginName;
							oDrsTaskIds["LAST_EDITED_ON"] = System.Convert.ToDateTime(sDate.ToString()).ToString("yyyy/MM/dd HH:mm tt", CultureInfo.CreateSpecificCulture("en-US"));
							//added extralinks also in this method
							if (oDs.Tables[0].Columns.Contains("PR_TASK") && oDs.Tables[0].Columns.Contains("SUC_TASK"))
							{
								// Predecessor and successor text is taken when either cell is
								// non-blank, and each is limited to 50 characters before being
								// stored.
								if (!oDr["PR_TASK"].ToString().Trim().Equals("") || !oDr["SUC_TASK"].ToString().Trim().Equals(""))
								{
									if (oTools.CompileSQL(oDr["PR_TASK"].ToString()).Length > 50)
										sPredTasks = oTools.CompileSQL(oDr["PR_TASK"].ToString()).Substring(0, 50);
									else
										sPredTasks = oTools.CompileSQL(oDr["PR_TASK"].ToString());

									if (oTools.CompileSQL(oDr["SUC_TASK"].ToString()).Length > 50)
										sSucTasks = oTools.CompileSQL(oDr["SUC_TASK"].ToString()).Substring(0, 50);
									else
										sSucTasks = oTools.CompileSQL(oDr["SUC_TASK"].ToString());

									Int32 iRevNo = -1;
									// The revision comes from the detail rows as loaded, and
									// defaults to -1 when the task is not found there.
									DataRow[] rows = oDsTaskUpdate.Tables[0].Select("TASK_ID=" + Convert.ToInt32(oDr["TASK_ID"].ToString()));
									if (rows.Length != 0)
										iRevNo = Convert.ToInt16(rows[0]["TASK_REVNO"].ToString());
									//if data already exists modify its values
									oDrs1 = oDtTASK_LINKED_WBS.Select("TASK_ID=" + Convert.ToInt32(oDr["TASK_ID"].ToString()));
									// A task keeps at most one link row: an existing row is
									// overwritten, including its creator and creation date, and a
									// new row is added only when none exists.
									if (oDrs1 != null && oDrs1.Length != 0)
									{
										oDrs1[0]["TASK_REVNO"] = iRevNo;
										oDrs1[0]["PRE_TASKS"] = sPredTasks;
										oDrs1[0]["SUC_TASKS"] = sSucTasks;
										oDrs1[0]["CREATED_BY"] = oTools.CompileSQL(oTools.LoginName);
										oDrs1[0]["CREATED_ON"] = System.Convert.ToDateTime(sDate.ToString()).ToString("yyyy/MM/dd HH:mm tt", CultureInfo.CreateSpecificCulture("en-US"));
									}
									else
									{
										DataRow oDrLink = oDtTASK_LINKED_WBS.NewRow();
										oDrLink["TASK_ID"] = Convert.ToInt32(oDr["TASK_ID"].ToString());
										oDrLink["WBS_ID"] = Convert.ToInt32(oDr["WBS_ID"].ToString());
										oDrLink["PRE_TASKS"] = sPredTasks;
										oDrLink["TASK_REVNO"] = iRevNo;
										oDrLink["SUC_TASKS"] = sSucTasks;
										oDrLink["CREATED_BY"] = oTools.CompileSQL(oTools.LoginName);
										oDrLink["CREATED_ON"] = System.Convert.ToDateTime(sDate.ToString()).ToString("yyyy/MM/dd HH:mm tt", CultureInfo.CreateSpecificCulture("en-US"));
										oDtTASK_LINKED_WBS.Rows.Add(oDrLink);
									}
								}
							}
						}
					}
					#endregion
					//wbs_resource owned by users
					if (oDtWBS_TASK_RESOURCE_DUR != null && oDs.Tables[0].Columns.Contains("B_DUR") && Int32.TryParse(oDr["B_DUR"].ToString(), out bDUR) && bDUR == 1)
					{
						try
						{
							// When B_DUR is 1, every resource duration of the task is set to 0;
							// rows without a numeric B_DUR keep their durations.
							foreach (DataRow Dr in oDtWBS_TASK_RESOURCE_DUR.Select("TASK_ID=" + oDr["TASK_ID"].ToString()))
							{
								Dr["DURATION"] = 0;
							}
							oDtWBS_TASK_RESOURCE_DUR.AcceptChanges();
						}
						catch (Exception)
						{
						}
					}
					// The privileged-user list replaces the stored one: all access rows of the
					// task are removed first, then one row is added per comma-separated login.
					if (oDtWBS_TASK_ACCESS_RES != null && oDs.Tables[0].Columns.Contains("PRIVILEGED TASK RESOURCES"))
					{
						try
						{
							string[] strSelClause = new string[1];
							string[] strColValues = new string[1];
							string[] strColValuesRev = new string[2];
							string strInsusers = string.Empty;
							System.Data.DataSet dsUsers = new System.Data.DataSet();
							int iTaskNo = -1;
							int iTaskRevNo = -1;
							string[] strLoginNames = new string[1];
							string[] sUserName;
							string sPrivUsers = oDr["PRIVILEGED TASK RESOURCES"].ToString();
							char[] charUsers = { ',' };
							string sEditedOn = string.Empty;
							// Splitting "a, b,,c" gives four parts; after trimming, the empty part
							// is skipped, so three access rows are added.
							sUserName = sPrivUsers.Split(charUsers);
							foreach (DataRow oDr3 in oDtWBS_TASK_ACCESS_RES.Select("TASK_ID=" + oDr["TASK_ID"].ToString()))//also updates owned by
							{
								oDtWBS_TASK_ACCESS_RES.Rows.Remove(oDr3);
							}
							//Doing afresh for this time for saving and exporting
							oDtWBS_TASK_ACCESS_RES.AcceptChanges();

							// The access rows get their own timestamp from a second database date
							// call, separate from sDate.
							iRet = oTools.GetDate(ref sEditedOn, ref sErr);
							for (int i = 0; i < sUserName.Length; i++)
							{
								string sLoginName = sUserName[i].Trim().ToString();
								if (sLoginName != string.Empty)
								{
									DataRow newRow = oDtWBS_TASK_ACCESS_RES.NewRow();
									newRow["TASK_ID"] = oDr["TASK_ID"].ToString();
									newRow["LOGIN_NAME"] = sLoginName.ToString();
									newRow["LAST_EDITED_BY"] = oTools.LoginName;
									newRow["LAST_EDITED_ON"] = sEditedOn;
									newRow["TASK_REVNO"] = oDrsTaskIds["TASK_REVNO"].ToString();
									oDtWBS_TASK_ACCESS_RES.Rows.Add(newRow);
								}
							}
							oDtWBS_TASK_ACCESS_RES.AcceptChanges();
						}
						catch (Exception)
						{
						}
					}
					// Stage dates are merged only when stage columns were set up in oDsStage; each
					// stage adds a Planned, a Forecasted and an Actual column to the import table.
					if (oDsStage != null && oDsStage.Tables.Count > 0 && oDsStage.Tables[0].Rows.Count > 0)
					{
						#region "To save plan template"

						sArrColNames = string.Empty;
						string[] arrSelColumns1 = new string[1];
						string sStageName = string.Empty;
						string sPlanDate = string.Empty;
						string sPlanCompDate = string.Empty;
						string sCompDate = string.Empty;
						string sCompPer = string.Empty;
						iTaskId = Convert.ToInt32(oDr["TASK_ID"].ToString());
						Int32 iTaskRevNo1 = -1;
						DataRow dr7 = null;
						// The stored revision of the task decides which stored stage rows are read
						// for fallback values.
						dr7 = oDtWBS_DETAILS.Rows.Find(oDr["TASK_ID"]);

						if (dr7 != null)
						{
							int.TryParse(dr7["TASK_REVNO"].ToString(), out iTaskRevNo1);
						}
						string[] strDays1 = new string[2];
						DataSet dsNativeProject = new DataSet();
						DataRow[] drStageRows = null;
						#region "s/p for plan templates"
						// Stored stage dates are only read when the task keeps the same team,
						// because a new team's stages would not match the stored ones; otherwise
						// dsNativeProject stays empty and only imported cells are used.
						if (iNewTeamId > 0 && iOldTeamId > 0 && iNewTeamId == iOldTeamId)
						{
							// Each query joins the current and the _REV tables for the task and
							// revision, so a stage can be found in either.
							strDays1[0] = "*, SELECT DISTINCT WWSD.PLAN_ID, WWSD.TASK_ID,WWSD.TASK_REVNO, WWSD.SL_NO, WWSD.STAGE_NAME, WWSD.DESCRIPTION, WWSD.PLAN_DATE, WWSD.PLAN_COMP_DATE, WWSD.COMP_DATE, WWSD.COMPLETION_PERCENTAGE, 'O' ROW_STATUS , WWSD.STATUS_CODE,WWSD.APP_STAT_CODE,ORD_PLN_SL_NO ,MANUAL_PLAN_STAGE   FROM WBS_WFSTAGEDETAILS WWSD WHERE WWSD.TASK_ID = " + iTaskId + "AND WWSD.TASK_REVNO=" + iTaskRevNo1 + " UNION  SELECT DISTINCT WWSD.PLAN_ID, WWSD.TASK_ID,WWSD.TASK_REVNO, WWSD.SL_NO, WWSD.STAGE_NAME, WWSD.DESCRIPTION, WWSD.PLAN_DATE, WWSD.PLAN_COMP_DATE, WWSD.COMP_DATE, WWSD.COMPLETION_PERCENTAGE, 'O' ROW_STATUS , WWSD.STATUS_CODE,WWSD.APP_STAT_CODE,ORD_PLN_SL_NO,MANUAL_PLAN_STAGE   FROM WBS_WFSTAGEDETAILS_REV WWSD WHERE WWSD.TASK_ID = " + iTaskId + "AND WWSD.TASK_REVNO=" + iTaskRevNo1 + " ORDER BY SL_NO ";
							strDays1[1] = "*,SELECT TASK_ID,TASK_REVNO, SL_NO, CRITERIA_TYPE, CRITERIA_CODE, 'O' ROW_STATUS FROM WBS_WF_PLAN_TEMPLATE_DTL WHERE TASK_ID =" + iTaskId + "AND TASK_REVNO=" + iTaskRevNo1 + " UNION  SELECT TASK_ID,TASK_REVNO,SL_NO, CRITERIA_TYPE, CRITERIA_CODE, 'O' ROW_STATUS FROM WBS_WF_PLAN_TEMPLATE_DTL_REV WHERE TASK_ID =" + iTaskId + "AND TASK_REVNO=" + iTaskRevNo1;
							iRet = oTools.GetData(oTools.Native, strDays1, ref dsNativeProject, ref sErr);
							if (iRet > 0 && dsNativeProject != null && dsNativeProject.Tables.Count > 0 && dsNativeProject.Tables[0].Rows.Count > 0)
							{
								dsNativeProject.Tables[0].PrimaryKey = new DataColumn[] { dsNativeProject.Tables[0].Columns["PLAN_ID"] };
							}
						}
						#endregion
						// For a stage described as "Design", the import columns are
						// "Design(Planned)", "Design(Forecasted)" and "Design(Actual)".
						foreach (DataRow oDr3 in oDsStage.Tables[0].Rows)//Plan & Actual forecast values to be in columns so defined oDsStage.Table as plan template
						{
							sStageName = string.Empty;
							sPlanDate = string.Empty;
							sPlanCompDate = string.Empty;
							sCompDate = string.Empty;
							sCompPer = string.Empty;
							sStageName = oDr3["DESCRIPTION"].ToString();
							sPlanDate = oDr3["DESCRIPTION"].ToString() + "(Planned)";
							sPlanCompDate = oDr3["DESCRIPTION"].ToString() + "(Forecasted)";
							sCompDate = oDr3["DESCRIPTION"].ToString() + "(Actual)";
							try
							{
								oDrsTaskIds = null;
								if (oDsNewDetails != null && oDsNewDetails.Rows.Count > 0)
								{
									// oDrsTaskIds is reused here for the stage copy found by task
									// id and stage description; tasks without a team have no such
									// copy, so nothing is set for them.
									oDrsTaskIds = oDsNewDetails.Rows.Find(new object[] { iTaskId, sStageName });
									if (oDrsTaskIds != null)
									{
										// A non-empty "(Forecasted)" cell goes to PLAN_DATE;
										// otherwise the stored PLAN_DATE of the stage with the
										// same name is used, when one was loaded.
										if (oDr.Table.Columns.Contains(sPlanCompDate) && oDr[sPlanCompDate].ToString() != string.Empty)
										{
											oDrsTaskIds["PLAN_DATE"] = oDr[sPlanCompDate];
										}
										else
										{
											if (dsNativeProject != null && dsNativeProject.Tables.Count > 0 && dsNativeProject.Tables[0].Rows.Count > 0)
											{
												drStageRows = null;
												drStageRows = dsNativeProject.Tables[0].Select("STAGE_NAME='" + sStageName + "'");
												if (drStageRows != null && drStageRows.Length != 0)
												{
													if (!oDrsTaskIds.Table.Columns.Contains("PLAN_DATE"))
													{
														oDrsTaskIds.Table.Columns.Add("PLAN_DATE", typeof(DateTime));
													}
													oDrsTaskIds["PLAN_DATE"] = drStageRows[0]["PLAN_DATE"];
												}
											}
										}
										// A non-empty "(Planned)" cell goes to PLAN_COMP_DATE,
										// with the same fallback to the stored stage row.
										if (oDr.Table.Columns.Contains(sPlanDate) && oDr[sPlanDate].ToString() != string.Empty)
										{
											oDrsTaskIds["PLAN_COMP_DATE"] = oDr[sPlanDate];
										}
										else
										{
											if (dsNativeProject != null && dsNativeProject.Tables.Count > 0 && dsNativeProject.Tables[0].Rows.Count > 0)
											{
												drStageRows = null;
												drStageRows = dsNativeProject.Tables[0].Select("STAGE_NAME='" + sStageName + "'");
												if (drStageRows != null && drStageRows.Length != 0)
												{
													if (!oDrsTaskIds.Table.Columns.Contains("PLAN_COMP_DATE"))
													{
														oDrsTaskIds.Table.Columns.Add("PLAN_COMP_DATE", typeof(DateTime));
													}
													oDrsTaskIds["PLAN_COMP_DATE"] = drStageRows[0]["PLAN_COMP_DATE"];
												}
											}
										}

										if (oDr.Table.Columns.Contains(sCompDate))
										{
											// An "(Actual)" column is copied whenever it exists,
											// even when the cell is empty, so an empty cell clears
											// COMP_DATE; the stored value is only used when the
											// column is missing.
											oDrsTaskIds["COMP_DATE"] = oDr[sCompDate];
										}
										else
										{
											if (dsNativeProject != null && dsNativeProject.Tables.Count > 0 && dsNativeProject.Tables[0].Rows.Count > 0)
											{
												drStageRows = null;
												drStageRows = dsNativeProject.Tables[0].Select("STAGE_NAME='" + sStageName + "'");
												if (drStageRows != null && drStageRows.Length != 0)
												{
													if (!oDrsTaskIds.Table.Columns.Contains("COMP_DATE"))
													{
														oDrsTaskIds.Table.Columns.Add("COMP_DATE", typeof(DateTime));
													}
													oDrsTaskIds["COMP_DATE"] = drStageRows[0]["COMP_DATE"];
												}
											}
										}
									}
								}
							}
							catch
							{
							}
						}
						#endregion
					}
					if (bCustomFields && oDs.Tables[0].Columns.Contains("Genealogy Identifier"))
					{
						iTaskId = Convert.ToInt32(oDr["TASK_ID"].ToString());
						DataSet ds1 = new DataSet();
						sErr = string.Empty;
						// This block is last in the loop body, so each continue only skips custom
						// fields for this row and moves on to the next imported row.
						if (!(oDr["Genealogy Identifier"].ToString().Length > 0))
							continue;
						getCustomeCharsOfTASK(ref ds1, Convert.ToInt32(oDr["Genealogy Identifier"].ToString()), ref sErr);
						if (!(ds1 != null && ds1.Tables.Count > 0) || !(ds1.Tables[0].Rows.Count > 0))
							continue;
						oDrsCustChars = ds1.Tables[0].Select("OBJ_TYPE_ID=" + oDr["Genealogy Identifier"]);
						if (oDrsCustChars == null || oDrsCustChars.Length == 0)
							continue;
						// The custom-value revision comes from the second table of oDsShared, and
						// a task missing there or with a non-numeric revision is skipped.
						oDrsShared = oDsShared.Tables[1].Select("TASK_ID=" + iTaskId);
						if (oDrsShared.Length == 0)
							continue;
						if (!int.TryParse(oDrsShared[0]["TASK_REVNO"].ToString(), out iCustRevNo))
							continue;
						if (oDrsShared == null || oDrsShared.Length == 0)
							continue;
						sCustCharValues = string.Empty;
						sCustCharValues1 = string.Empty;
						sCustCharValues2 = string.Empty;
						Int32 iTableId1 = 0;
						if (oDsCustProperty == null || oDsCustProperty.Tables.Count == 0)
							continue;
						//Task Custom Fields
						foreach (DataRow Dr in oDrsCustChars)
						{
							// Obsolete characteristics, characteristics not chosen for import, and
							// cells that are empty or hold the text "NULL" are all skipped.
							Int32.TryParse(Dr["IS_OBSOLETE"].ToString().Trim(), out iIsObsolete);
							if (iIsObsolete == 1)
								continue;
							//to check whether the custom char available or not;
							if (!oArrCustomNames.Contains(Dr["CHAR_NAME"].ToString()))
								continue;
							sTaskField = string.Empty;
							if (oDr.Table.Columns.Contains(Dr["CHAR_NAME"].ToString().Trim()))
								sTaskField = oDr[Dr["CHAR_NAME"].ToString()].ToString();
							if (sTaskField.ToString().Equals(string.Empty) || sTaskField == "NULL")
								continue;

							if (Dr["TABLE_ID"].ToString() != string.Empty)
								iTableId1 = Convert.ToInt32(Dr["TABLE_ID"].ToString());
							// Each characteristic lives in the custom table named by its TABLE_ID,
							// in the column named by FIELD_NAME, and the existing row is found by
							// task, object type and revision.
							DataRow[] drCustVals = oDsCustProperty.Tables["CUSTOM_OBJECT_CHAR_DETAILS_" + iTableId1].Select(" object_id=" + iTaskId + " and object=1 AND OBJECT_REV_NO=" + iCustRevNo);
							if (drCustVals != null && drCustVals.Length != 0)
							{
								try
								{
									// An existing row gets the imported value in place; a
									// FIELD_NAME that the table lacks is skipped, and conversion
									// errors are ignored.
									if (!oDsCustProperty.Tables["CUSTOM_OBJECT_CHAR_DETAILS_" + iTableId1].Columns.Contains(Dr["FIELD_NAME"].ToString()))
										continue;
									drCustVals[0][Dr["FIELD_NAME"].ToString()] = oDr[Dr["CHAR_NAME"].ToString()];
								}
								catch
								{
								}
							}
							else
							{
								try
								{
									if (!oArrCustomNames.Contains(Dr["CHAR_NAME"].ToString()))
										continue;
									if (!oDsCustProperty.Tables["CUSTOM_OBJECT_CHAR_DETAILS_" + iTableId1].Columns.Contains(Dr["FIELD_NAME"].ToString()))
										continue;
									// When no row exists for this task and revision, a new one is
									// added holding only the key columns and this field; the next
									// characteristic of the same table then finds this row and
									// fills it in place.
									DataRow oDNewRow1 = oDsCustProperty.Tables["CUSTOM_OBJECT_CHAR_DETAILS_" + iTableId1].NewRow();
									oDNewRow1["OBJECT"] = (Int32)CustomProceduresAndEnums.TableSuffix.Task;
									oDNewRow1["OBJECT_ID"] = Convert.ToInt32(oDr["TASK_ID"].ToString());
									oDNewRow1["OBJECT_REV_NO"] = iCustRevNo;
									oDNewRow1[Dr["FIELD_NAME"].ToString()] = oDr[Dr["CHAR_NAME"].ToString()];
									oDsCustProperty.Tables["CUSTOM_OBJECT_CHAR_DETAILS_" + iTableId1].Rows.Add(oDNewRow1);
								}
								catch
								{
								}
								oDsCustProperty.Tables["CUSTOM_OBJECT_CHAR_DETAILS_" + iTableId1].AcceptChanges();
							}
						}
					}
				}

				if (oImportFileType == ImportFileTypes.MsProject)
				{
					// After the loop, project-plan predecessor text is turned into task ids and
					// detail text for every row that has predecessors.
					DataRow[] oRows = oDs.Tables[0].Select("PREDECESSORS <>'' AND PREDECESSORS IS NOT NULL");
					if (oRows != null && oRows.Length != 0)
					{
						if (!(oDs.Tables[0].Columns.Contains("PRED_TASK_IDS")))
							oDs.Tables[0].Columns.Add("PRED_TASK_IDS", typeof(System.String));
						if (!(oDs.Tables[0].Columns.Contains("PRED_DETAILS")))
							oDs.Tables[0].Columns.Add("PRED_DETAILS", typeof(System.String));
						foreach (DataRow oDr in oRows)
						{
							if (oDr["PREDECESSORS"].ToString().Length > 0)
							{
								string sPredTaskIds = string.Empty;
								string sPredTaskNames = string.Empty;
								int k1 = 0;
								// GetPredTaskIds receives the whole import table so the
								// predecessor text can be resolved against other imported rows,
								// and returns ids and names through its ref strings.
								this.GetPredTaskIds(oDr["PREDECESSORS"].ToString(), ref sPredTaskIds, oDs.Tables[0], k1, ref sPredTaskNames);
								if (sPredTaskIds.Length > 0)
								{
									oDr["PRED_TASK_IDS"] = sPredTaskIds;
								}
								if (sPredTaskNames.Length > 0)
								{
									oDr["PRED_DETAILS"] = sPredTaskNames;
								}
								// The resolved values are copied onto the stored detail row, whose
								// predecessor columns were cleared in the loop.
								DataRow[] rowSel = oDtWBS_DETAILS.Select("TASK_ID ='" + oDr["TASK_ID"].ToString() + "'");
								if (rowSel.Length != 0)
								{
									rowSel[0]["PREDECESSORS"] = oDr["PREDECESSORS"].ToString();
									rowSel[0]["PRED_TASK_IDS"] = oDr["PRED_TASK_IDS"].ToString();
									rowSel[0]["PRED_DETAILS"] = oDr["PRED_DETAILS"].ToString();
								}
								oDtWBS_DETAILS.AcceptChanges();
							}
						}
					}
					if (oDs.Tables[0].Columns.Contains("PRED_TASK_IDS"))
					{
						DataRow[] oRows1 = oDs.Tables[0].Select("PRED_TASK_IDS <>'' AND PRED_TASK_IDS IS NOT NULL");
						if (oRows1 != null && oRows1.Length != 0)
						{
							#region //to export msproject predessor and succesor relation during import
							oTools.GetDate(ref sDate, ref sErr);
							// All link rows are cleared first, including those built from PR_TASK
							// and SUC_TASK in the loop, so for project-plan imports with resolved
							// predecessors the links come only from PRED_TASK_IDS.
							oDtTASK_LINKED_WBS.Rows.Clear();
							if (oDtTASK_LINKED_WBS == null)
							{
								if (!(oDtTASK_LINKED_WBS.Columns.Contains("TASK_ID")))
									oDtTASK_LINKED_WBS.Columns.Add("TASK_ID", typeof(System.Int32));
								if (!(oDtTASK_LINKED_WBS.Columns.Contains("WBS_ID")))
									oDtTASK_LINKED_WBS.Columns.Add("WBS_ID", typeof(System.Int32));
								if (!(oDtTASK_LINKED_WBS.Columns.Contains("PRE_TASKS")))
									oDtTASK_LINKED_WBS.Columns.Add("PRE_TASKS", typeof(System.String));
								if (!(oDtTASK_LINKED_WBS.Columns.Contains("CREATED_BY")))
									oDtTASK_LINKED_WBS.Columns.Add("CREATED_BY", typeof(System.String));
								if (!(oDtTASK_LINKED_WBS.Columns.Contains("CREATED_ON")))
									oDtTASK_LINKED_WBS.Columns.Add("CREATED_ON", typeof(System.DateTime));
								if (!(oDtTASK_LINKED_WBS.Columns.Contains("PRED_DETAILS")))
									oDtTASK_LINKED_WBS.Columns.Add("PRED_DETAILS");
							}
							foreach (DataRow oDr in oRows1)
							{
								DataRow oDr1 = oDtTASK_LINKED_WBS.NewRow();
								if (oDr["TASK_ID"].ToString() != string.Empty)
									oDr1["TASK_ID"] = Convert.ToInt32(oDr["TASK_ID"].ToString());
								if (oDr["WBS_ID"].ToString() != string.Empty)
									oDr1["WBS_ID"] = Convert.ToInt32(oDr["WBS_ID"].ToString());
								oDr1["PRE_TASKS"] = oDr["PRED_TASK_IDS"].ToString();
								// Rebuilt links always carry revision 0 and the database date read
								// just above.
								oDr1["TASK_REVNO"] = 0;
								oDr1["CREATED_BY"] = oTools.CompileSQL(oTools.LoginName);
								oDr1["CREATED_ON"] = System.Convert.ToDateTime(sDate.ToString()).ToString("yyyy/MM/dd HH:mm tt", CultureInfo.CreateSpecificCulture("en-US"));
								if (oDr["PRED_DETAILS"].ToString() != string.Empty)
									oDr1["PRED_DETAILS"] = oDr["PRED_DETAILS"].ToString();
								oDtTASK_LINKED_WBS.Rows.Add(oDr1);
							}
							#endregion
						}
					}
				}

				// AcceptChanges marks every edited and added row as unchanged, so row state can no
				// longer tell new rows from edited ones in these tables.
				oDtWBS_DETAILS.AcceptChanges();
				oDtTASK_LINKED_WBS.AcceptChanges();
				oDtWBS_WFSTAGEDETAILS.AcceptChanges();
				if (oDsCustProperty != null && oDsCustProperty.Tables.Count > 0)
				{
					Int32 iCount2 = 1;

					// Custom tables are reached by their numbered names from _1 up to the table
					// count, and a name that is missing is ignored.
					while (iCount2 <= oDsCustProperty.Tables.Count)
					{
						try
						{
							oDsCustProperty.Tables["CUSTOM_OBJECT_CHAR_DETAILS_" + iCount2].AcceptChanges();
						}
						catch
						{
						}
						iCount2++;
					}
				}
				// Reaching this line means every step above finished without an exception.
				iRet = 1;
			}
			catch (Exception ex)
			{
				// Any exception in the try block lands here: the transaction is rolled back, the
				// bar is reset, and the exception text replaces whatever message sErr held.
				oTools.DBTransaction("R", ref sErr);
				pgrsBar1.Value = 0;
				pgrsBar1.Visible = false;
				sErr = ex.Message;
				iRet = -1;
			}
			finally
			{
				// Only local references are cleared here; the form-level result tables filled
				// above are left in place for the caller.
				oTempObj1 = null;
				oTempObj2 = null;
				oTempObj3 = null;
				oTempObj4 = null;
				arrTemp = null;
				arrDays = null;
				sBuilder1 = null;
				sArrColNames = null;
				sDate = null;
				sParams2 = null;
				sParams3 = null;
				sPredTasks = null;
				sSucTasks = null;
				sParam6 = null;
				sParam7 = null;
				sParams8 = null;
				sParams11 = null;
				sParams12 = null;
				sParams14 = null;
				sTaskField = null;
				sCustCharValues1 = null;
				sCustCharValues = null;
				sCustCharValues2 = null;
				sParams19 = null;
				ds = null;
				oDSAreaCodes = null;
				oDrsCustChars = null;
				oDrsShared = null;
				SlNoDs = null;
				oDr4 = null;
				oDrs1 = null;
				arrIds1 = null;
				wsecure = null;
			}

			// The bar is reset and hidden on both paths, so after a failure it is reset a second
			// time.
			pgrsBar1.Value = 0;
			pgrsBar1.Visible = false;
			return iRet;
		}
	}
}
