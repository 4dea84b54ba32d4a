/*
 * Checks imported task rows in a dataset against the existing work breakdown in
 * oDsShared.Tables[1]. For each field it writes a status code into a TYPE column and a message
 * into the row's EWI column. When a changed date belongs to a task that another task lists as a
 * predecessor, it also adds a warning. ShowValidation runs the per-row checks: it calls
 * HavingSuccessorTasks for the linked-task warning, then UpdatePreSucTasks and StringToArray to
 * rewrite predecessor and successor lists as task identifiers. The other handlers toggle the
 * details panel, open frmTaskLinking and take back its datasets, clear the loaded data, pick an MS
 * Project file and adjust controls by import type. They share state through form fields such as
 * oDsExcel, oDSExelClone, oDsWrenchFields, sSheets, sFilePath and iHasWarning.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.IO;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList;
using SpreadsheetGear;
using System.Linq;
using Shared;
using AppLink;

namespace ImportWizard
{
    public partial class frmExportToWBS : Form
    {
        ///<summary>
        /// Validates the data and shows the valildation
        ///</summary>
        ///<param name="oDsLoc">Dataset containing data to be maanged.
        ///</param>
        private void ShowValidation(ref DataSet oDsLoc)
        {
            // rPrentTask holds the existing row whose TASK_ID equals the imported row's TASK_ID,
            // and every later field check compares against it. When no existing row matches it
            // stays null, so checks that read it throw; each section's own catch absorbs that and
            // leaves that section's TYPE column as it was.
            DataRow[] roPrentTask = null;
            DataRow rPrentTask = null;
            int iTaskId;
            try
            {
                foreach (DataRow roRow in oDsLoc.Tables[0].Rows)
                {
                    // Limits the linked-task warning to one per row: the start-date and
                    // finish-date checks can both find a difference, but only the first one that
                    // detects successors appends to WARNING.
                    bool Wrngflgflg = false;
                    #region Validation
                    // The column checks run inside the loop, once per row. If TASK_ID is absent,
                    // the read in the next check throws and the outer catch ends validation for
                    // every remaining row.
                    if (!oDsLoc.Tables[0].Columns.Contains("TASK_ID"))
                    {
                        roRow["EWI"] += "Incorrect Task Identifier,Task Identifier not mapped correctly";
                    }
                    // Rows with a blank or non-numeric TASK_ID are skipped entirely, keeping their
                    // old PGS, TYPE and EWI values. The numeric test also matters because the
                    // value is placed unquoted into the Select filters below.
                    if (roRow["TASK_ID"].ToString().Trim() == string.Empty || !Tools.IsNumeric(roRow["TASK_ID"].ToString().Trim()))
                    {
                        continue;
                    }
                    rPrentTask = null;
                    // Builds a filter such as "TASK_ID=12" and takes the first existing row that
                    // matches as the reference row for all comparisons in this iteration.
                    roPrentTask = oDsShared.Tables[1].Select("TASK_ID=" + roRow["TASK_ID"]);
                    if (roPrentTask != null && roPrentTask.Length != 0)
                        rPrentTask = roPrentTask[0];
                    if (!oDsLoc.Tables[0].Columns.Contains("PARENT_ID"))
                    {
                        roRow["EWI"] += "Incorrect ParentTask Identifier, Parent Task identifier not mapped correctly";
                    }
                    #region TASK ID

                    try
                    {
                        // PGS records which section the row has reached, rising by 10 per section
                        // and set to 100 after the successor check. Because every section swallows
                        // its own errors, a row normally ends at 100 even if some checks failed.
                        roRow["PGS"] = 10;


                        // TYPE1 is 2 when no existing task has this identifier and 0 when at least
                        // one does. It repeats the lookup made for rPrentTask.
                        DataRow[] roOutTask = oDsShared.Tables[1].Select("TASK_ID=" + roRow["TASK_ID"]);
                        if (roOutTask.Length == 0)
                        {
                            roRow["TYPE1"] = 2;
                            roRow["EWI"] += "Error in Task Identifier=" + roRow["TASK_ID"].ToString();
                        }
                        else
                        {
                            roRow["TYPE1"] = 0;
                            roRow["EWI"] += "Successfully mapped Task Identifier=" + roRow["TASK_ID"].ToString();
                        }
                    }
                    catch { }


                    #endregion TASK ID
                    #region WBS ID

                    try
                    {
                        roRow["PGS"] = 20;


                        // WBS_ID is placed unquoted into the filter. A blank value gives the
                        // incomplete expression "WBS_ID=", which throws; the catch then leaves
                        // TYPE2 unchanged.
                        DataRow[] roOutTask = oDsShared.Tables[1].Select("WBS_ID=" + roRow["WBS_ID"]);
                        if (roOutTask.Length == 0)
                        {
                            roRow["TYPE2"] = 2;
                            roRow["EWI"] += "Error in WBS Identifier=" + roRow["WBS_ID"].ToString();
                        }
                        else
                        {
                            roRow["TYPE2"] = 0;
                            roRow["EWI"] += "Successfully mapped WBS Identifier=" + roRow["WBS_ID"].ToString();
                        }
                    }
                    catch { }


                    #endregion WBS ID
                    #region PARENT ID
                    try
                    {
                        roRow["PGS"] = 30;
                        // A blank parent is stored as DBNull and counted as a match (TYPE7 0), so
                        // top-level tasks pass without a lookup.
                        if (roRow["PARENT_ID"] == DBNull.Value || roRow["PARENT_ID"].ToString().Trim().Equals(""))
                        {
                            roRow["PARENT_ID"] = DBNull.Value;
                            roRow["TYPE7"] = 0;
                            roRow["EWI"] += "Successfully mapped  Parent Task Identifier=" + roRow["PARENT_ID"].ToString();
                        }
                        else
                        {
                            // First requires that some existing task uses this value as its
                            // parent. Then the matched task's own parent is compared: for example,
                            // imported 5 against existing 5 gives TYPE7 0, while 5 against 7 gives
                            // TYPE7 2.
                            DataRow[] roOutTask = oDsShared.Tables[1].Select("PARENT_ID=" + roRow["PARENT_ID"]);
                            if (roOutTask.Length == 0)
                            {
                                roRow["TYPE7"] = 2;
                                roRow["EWI"] += "Error in Parent Task Identifier=" + roRow["PARENT_ID"].ToString();
                            }
                            else
                            {
                                if (rPrentTask["PARENT_ID"] != DBNull.Value || !rPrentTask["PARENT_ID"].ToString().Trim().Equals(""))
                                {
                                    if (Convert.ToInt32(roRow["PARENT_ID"]) != Convert.ToInt32(rPrentTask["PARENT_ID"]))
                                    {
                                        roRow["TYPE7"] = 2;
                                        roRow["EWI"] += "Difference in Parent Task Identifier=" + roRow["PARENT_ID"].ToString();
                                    }
                                    else
                                    {
                                        roRow["TYPE7"] = 0;
                                        roRow["EWI"] += "Successfully mapped  Parent Task Identifier=" + roRow["PARENT_ID"].ToString();
                                    }
                                }
                                else
                                {
                                    roRow["TYPE7"] = 2;
                                    roRow["EWI"] += "Difference in Parent Task Identifier=" + roRow["PARENT_ID"].ToString();
                                }
                            }
                        }
                    }
                    catch { }


                    #endregion PARENT  ID

                    #region SCH START DATE
                    try
                    {
                        roRow["PGS"] = 40;
                        // The start-date check runs only when the imported table maps
                        // SCH_START_DATE; otherwise only a "not mapped" message is added and TYPE3
                        // is left untouched.
                        if (oDsLoc.Tables[0].Columns.Contains("SCH_START_DATE"))
                        {
                            // A blank start date is accepted (TYPE3 0) only when the finish date
                            // is also blank. A blank start with a finish given is an error (TYPE3
                            // 2). In both cases the start is normalized to DBNull, which the
                            // finish-date check later reads as "".
                            if (roRow["SCH_START_DATE"] == DBNull.Value || roRow["SCH_START_DATE"].ToString().Trim().Equals(""))
                            {
                                if (roRow["SCH_FINISH_DATE"].ToString().Trim().Equals(""))
                                {
                                    roRow["SCH_START_DATE"] = DBNull.Value;
                                    roRow["TYPE3"] = 0;
                                    roRow["EWI"] += "Successfully mapped Forecasted Start Date=" + roRow["SCH_START_DATE"].ToString();
                                }
                                else
                                {
                                    roRow["SCH_START_DATE"] = DBNull.Value;
                                    roRow["TYPE3"] = 2;
                                    roRow["EWI"] += "Forecasted Start Date not specified";
                                }
                            }
                            else
                            {
                                // When both the imported and existing start dates have text, they
                                // are compared as DateTime values. A difference sets TYPE3 to 1,
                                // which marks a changed value rather than an error.
                                if (roRow["SCH_START_DATE"].ToString() != "" && rPrentTask["SCH_START_DATE"].ToString() != "")
                                {
                                    if (Convert.ToDateTime(roRow["SCH_START_DATE"]) != Convert.ToDateTime(rPrentTask["SCH_START_DATE"]))
                                    {
                                        roRow["TYPE3"] = 1;
                                        roRow["EWI"] += "Difference in Forecasted Start Date=" + roRow["SCH_START_DATE"].ToString();
                                        if (!Wrngflgflg)
                                        {

                                            // The successor lookup uses the existing task's
                                            // TASK_ID. If that fails to parse, iTaskId stays 0,
                                            // which HavingSuccessorTasks always answers with
                                            // false, so no warning is added.
                                            iTaskId = 0;
                                            int.TryParse(rPrentTask["TASK_ID"].ToString(), out iTaskId);
                                            if (oDsShared != null && oDsShared.Tables.Count > 1)
                                            {
                                                if (HavingSuccessorTasks(iTaskId, oDsShared.Tables[1]))
                                                {
                                                    roRow["WARNING"] += "The task is linked to other task(s) in the WBS.The changes in schedules made here will not be affected for the linked tasks.;";
                                                    // iHasWarning is a form field that records that at
                                                    // least one row received a linked-task warning. This
                                                    // method only ever sets it to 1 and never resets it.
                                                    iHasWarning = 1;
                                                    Wrngflgflg = true;
                                                }
                                            }

                                        }
                                    }
                                    else
                                    {
                                        roRow["TYPE3"] = 0;
                                        roRow["EWI"] += "Successfully mapped Forecasted Start Date=" + roRow["SCH_START_DATE"].ToString();
                                    }
                                }
                                else
                                {
                                    // If the existing task has no start date but the import has
                                    // one, the row is marked as a difference (TYPE3 1) without any
                                    // successor warning.
                                    roRow["TYPE3"] = 1;
                                    roRow["EWI"] += "Difference in Forecasted Start Date=" + roRow["SCH_START_DATE"].ToString();
                                }
                            }
                        }
                        else
                        {
                            roRow["EWI"] += "Forecasted Start Date not mapped correctly";
                        }
                    }
                    catch { }



                    #endregion SCH START DATE
                    #region SCH FINISH DATE

                    try
                    {
                        roRow["PGS"] = 50;

                        if (oDsLoc.Tables[0].Columns.Contains("SCH_FINISH_DATE"))
                        {
                            // Mirrors the start-date rule. A blank finish passes (TYPE31 0) only
                            // when the start is also blank, which includes a start blanked to
                            // DBNull just above. Otherwise it is an error (TYPE31 2).
                            if (roRow["SCH_FINISH_DATE"] == DBNull.Value || roRow["SCH_FINISH_DATE"].ToString().Trim().Equals(""))
                            {
                                roRow["SCH_FINISH_DATE"] = DBNull.Value;
                                if (roRow["SCH_START_DATE"].ToString().Trim().Equals(""))
                                {
                                    roRow["TYPE31"] = 0;
                                    roRow["EWI"] += "Successfully mapped Forecasted Finish Date=" + roRow["SCH_START_DATE"].ToString();
                                }
                                else{
                                    roRow["TYPE31"] = 2;
                                    roRow["EWI"] += "Forecasted Finish Date not specified";
                                }
                            }
                            else
                            {
                                if (roRow["SCH_FINISH_DATE"].ToString() != "" && rPrentTask["SCH_FINISH_DATE"].ToString() != "")
                                {
                                    // A finish-date difference sets TYPE31 to 1. It shares
                                    // Wrngflgflg with the start-date check: for a task with
                                    // successors whose start and finish both changed, only one
                                    // warning is appended.
                                    if (Convert.ToDateTime(roRow["SCH_FINISH_DATE"]) != Convert.ToDateTime(rPrentTask["SCH_FINISH_DATE"]))
                                    {
                                        roRow["TYPE31"] = 1;
                                        roRow["EWI"] += "Difference in Forecasted Finish Date=" + roRow["SCH_FINISH_DATE"].ToString();
                                        if (!Wrngflgflg)
                                        {

                                            iTaskId = 0;
                                            int.TryParse(rPrentTask["TASK_ID"].ToString(), out iTaskId);
                                            if (oDsShared != null && oDsShared.Tables.Count > 1)
                                            {
                                                if (HavingSuccessorTasks(iTaskId, oDsShared.Tables[1]))
                                                {
                                                    roRow["WARNING"] += "The task is linked to other task(s) in the WBS.The changes in schedules made here will not be affected for the linked tasks.;";
                                                    iHasWarning = 1;
                                                    Wrngflgflg = true;
                                                }
                                            }

                                        }
                                    }
                                    else
                                    {
                                        roRow["TYPE31"] = 0;
                                        roRow["EWI"] += "Successfully mapped Forecasted Finish Date=" + roRow["SCH_FINISH_DATE"].ToString();
                                    }
                                }
                                else
                                {
                                    roRow["TYPE31"] = 1;
                                    roRow["EWI"] += "Difference in Forecasted Finish Date=" + roRow["SCH_FINISH_DATE"].ToString();
                                }
                            }
                        }
                        else
                        {
                            roRow["EWI"] += "Forecasted Finish Date not mapped correctly";
                        }
                    }
                    catch { }


                    #endregion SCH FINISH DATE
                    #region TASK NAME

                    try
                    {
                        roRow["PGS"] = 60;

                        // Both names are passed through oTools.CompileSQL before comparing. The
                        // imported name is trimmed and the existing one is not. An empty imported
                        // name only adds a "not mapped" message, so TYPE4 keeps its previous
                        // value.
                        if (!oTools.CompileSQL(roRow["TASK_NAME"].ToString().Trim()).Equals(""))
                        {
                            if (oTools.CompileSQL(roRow["TASK_NAME"].ToString().Trim()) != oTools.CompileSQL(rPrentTask["TASK_NAME"].ToString()))
                            {
                                roRow["TYPE4"] = 1;
                                roRow["EWI"] += "Difference in Task Name=" + roRow["TASK_NAME"].ToString();
                            }
                            else
                            {
                                roRow["TYPE4"] = 0;
                                roRow["EWI"] += "Successfully mapped Task Name=" + roRow["TASK_NAME"].ToString();
                            }
                        }
                        else
                        {
                            roRow["EWI"] += "Task Names not mapped correctly";
                        }
                    }
                    catch { }

                    #endregion TASK NAME
                    #region TASK LEVEL
                    try
                    {
                        roRow["PGS"] = 70;
                        // The level is read from a column named "Task Level Number" in both the
                        // imported and the existing tables, and is compared as an integer.
                        if (oDsLoc.Tables[0].Columns.Contains("Task Level Number"))
                        {
                            if (roRow["Task Level Number"] == DBNull.Value || roRow["Task Level Number"].ToString().Trim().Equals(""))
                            {
                                roRow["TYPE5"] = 0;
                                roRow["EWI"] += "Successfully mapped Task Level=" + roRow["Task Level Number"].ToString();
                            }
                            else
                            {
                                if (Convert.ToInt32(roRow["Task Level Number"]) != Convert.ToInt32(rPrentTask["Task Level Number"]))
                                {
                                    roRow["TYPE5"] = 1;
                                    roRow["EWI"] += "Difference in Task Level=" + roRow["Task Level Number"].ToString();
                                }
                                else
                                {
                                    roRow["TYPE5"] = 0;
                                    roRow["EWI"] += "Successfully mapped Task Level=" + roRow["Task Level Number"].ToString();
                                }
                            }
                        }
                        else
                        {
                            roRow["EWI"] += "Task Levels not mapped correctly";
                        }
                    }
                    catch { }

                    #endregion TASK LEVEL
                    #region PRED TASK
                    try
                    {
                        roRow["PGS"] = 80;

                        if (oDsLoc.Tables[0].Columns.Contains("PR_TASK"))
                        {
                            // A blank predecessor list is normalized to DBNull and counted as
                            // matched, with TYPE6 set to the string "0".
                            if (roRow["PR_TASK"] == DBNull.Value || roRow["PR_TASK"].ToString().Trim().Equals(""))
                            {
                                roRow["PR_TASK"] = DBNull.Value;
                                roRow["TYPE6"] = "0";
                                roRow["EWI"] += "Successfully mapped Predecessor Task=" + roRow["PR_TASK"].ToString();
                            }
                            else
                            {
                                // Searches for any existing task whose PR_TASK text equals the
                                // imported text after CompileSQL, as a quoted string literal, so
                                // the match is not limited to the same task. The comparison uses
                                // the raw imported text, because the rewrite to task identifiers
                                // happens only later, at the end of the row.
                                DataRow[] roOutTask = oDsShared.Tables[1].Select("PR_TASK='" + oTools.CompileSQL(roRow["PR_TASK"].ToString()) + "'");

                                if (roOutTask.Length == 0)
                                {
                                    // When nothing matches, TYPE6 becomes 1 only if it already
                                    // holds a value other than "2". An earlier error mark of 2 is
                                    // kept, and a null TYPE6 stays null.
                                    if (roRow["TYPE6"] != DBNull.Value && roRow["TYPE6"].ToString() != "2")
                                    {
                                        roRow["TYPE6"] = 1;
                                        roRow["EWI"] += "Difference in Predecessor Task=" + roRow["PR_TASK"].ToString();
                                    }
                                }
                                else
                                {
                                    roRow["TYPE6"] = 0;
                                    roRow["EWI"] += "Successfully mapped Predecessor Task=" + roRow["PR_TASK"].ToString();
                                }
                            }
                        }
                        else
                        {
                            roRow["EWI"] += "Predecessors not mapped correctly";
                        }
                    }
                    catch { }


                    #endregion PRED TASK
                    #region SUCC TASK

                    try
                    {
                        roRow["PGS"] = 90;

                        if (oDsLoc.Tables[0].Columns.Contains("SUC_TASK"))
                        {
                            if (roRow["SUC_TASK"] == DBNull.Value || roRow["SUC_TASK"].ToString().Trim().Equals(string.Empty))
                            {
                                roRow["SUC_TASK"] = DBNull.Value;
                                roRow["TYPE61"] = "0";
                                roRow["EWI"] += "Successfully mapped Successor Task=" + roRow["SUC_TASK"].ToString() + "   ";
                            }
                            else
                            {
                                // The successor check follows the predecessor rules on SUC_TASK
                                // and TYPE61. The same "2" and null values are preserved when no
                                // existing task has the same successor text.
                                DataRow[] roOutTask = oDsShared.Tables[1].Select("SUC_TASK='" + oTools.CompileSQL(roRow["SUC_TASK"].ToString()) + "'");
                                if (roOutTask.Length == 0)
                                {
                                    if (roRow["TYPE61"] != DBNull.Value && roRow["TYPE61"].ToString() != "2")
                                    {
                                        roRow["TYPE61"] = 1;
                                        roRow["EWI"] += "Difference in Successor Task=" + roRow["SUC_TASK"].ToString() + "   ";
                                    }
                                }
                                else
                                {
                                    roRow["TYPE61"] = 0;
                                    roRow["EWI"] += "Successfully mapped Successor Task=" + roRow["SUC_TASK"].ToString() + "    ";
                                }
                            }
                        }
                        else
                        {
                            roRow["EWI"] += "Successors not mapped correctly";
                        }
                    }
                    catch { }


                    #endregion SUCC TASK

                    roRow["PGS"] = 100;

                    #region PRED SUCC TASK

                    try
                    {
                        // Runs after every field check, so the validation above always sees the
                        // original predecessor and successor text. The lists are replaced only
                        // when the mapping produced at least one identifier; otherwise the
                        // original text stays.
                        if (oDsLoc.Tables[0].Columns.Contains("TASK_ID") && oDsLoc.Tables[0].Columns.Contains("ID"))
                        {
                            string sPtask = "";
                            string sStask = "";
                            // UpdatePreSucTasks locates rows with Rows.Find, which requires a
                            // primary key on oDsLoc.Tables[0]. Without one it throws, and this
                            // catch leaves PR_TASK and SUC_TASK as they were. Both output strings
                            // start empty because the method appends to them.
                            UpdatePreSucTasks(oDsLoc, roRow["PR_TASK"].ToString(), roRow["SUC_TASK"].ToString(), ref sPtask, ref sStask);
                            if (sPtask != "")
                            {
                                roRow["PR_TASK"] = sPtask;
                            }
                            if (sStask != "")
                            {
                                roRow["SUC_TASK"] = sStask;
                            }
                        }
                    }
                    catch (Exception) { }
                    #endregion PRED SUCC TASK

                    #endregion Validation
                }
            }
            catch { }
            finally
            {
                roPrentTask = null;
                rPrentTask = null;
            }
        }

        /// <summary>
        /// Checks whether the Task is having successor task
        /// </summary>
        /// <param name="iTask_Id">Task identifier to look for</param>
        /// <param name="oDtTasks">Table of tasks holding the predecessor ids</param>
        /// <returns>True if another task lists this task as predecessor</returns>
        private bool HavingSuccessorTasks(int iTask_Id, DataTable oDtTasks)
        {
            // Reports whether any task in oDtTasks names iTask_Id in its comma-separated
            // PRED_TASK_IDS, meaning that task is a predecessor of another task. For example, id
            // 12 against a row holding "7,12" returns true.
            int iOutVal = 0;
            bool bResult = false;
            try
            {
                // A non-positive id, a null table or an empty table returns false without
                // scanning, so id 0 from a failed parse never matches.
                if (iTask_Id > 0 && oDtTasks != null && oDtTasks.Rows.Count > 0)
                {
                    DataRow[] roRows = oDtTasks.Select("PRED_TASK_IDS IS NOT NULL");

                    char[] chrs={','};

                    foreach (DataRow roRow in roRows)
                    {
                        string[] sTaskIds = roRow["PRED_TASK_IDS"].ToString().Split(chrs);

                        if (sTaskIds != null && sTaskIds.Length != 0)
                        {
                            foreach (string sTask in sTaskIds)
                            {
                                // TryParse sets iOutVal to 0 on failure, so a non-numeric entry
                                // cannot carry over the previous value or equal a positive id.
                                // Surrounding spaces such as in "7, 12" still parse under the
                                // default integer style.
                                int.TryParse(sTask, out iOutVal);

                                if(iTask_Id == iOutVal){
                                    bResult = true;
                                    break;
                                }
                            }

                            // Stops scanning further rows at the first match, because one
                            // successor is enough for the true result.
                            if (bResult)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Any error is logged, and the method returns false, so a failing table leaves the
                // caller's row without a warning.
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "HavingSuccessorTasks", this.Name, "WorkBreakeDown");
                }
                catch { }
            }
            finally { }

            return bResult;
        }

        ///<summary>
        /// Get the origin code for the given origin type
        ///</summary>
        ///<param name="sOriginType">Origin Type Description
        ///</param>
        ///<returns>
        /// Origin Code
        ///</returns>
        private int GetOriginCode(string sOriginType, ref string sErr)
        {
            // The return value is the status code from oTools.GetData, not the origin code. The
            // code itself goes into the sOriginCode field, and iRetVal stays -1 only if an
            // exception occurs before GetData returns.
            int iRetVal = -1;
            try
            {
                string[] sSQLs = new string[1];
                DataSet oDsOrigin = new DataSet();

                // Matches DESCR with LIKE against the trimmed description, with single quotes
                // doubled inside the N'...' literal. Only the first returned row is used.
                sSQLs[0] = "*,SELECT * FROM DOC_ORG_MSTR WHERE DESCR LIKE N'" + sOriginType.Trim().ToString().Replace("'", "''") + "'";

                iRetVal = oTools.GetData(oTools.Native, sSQLs, ref oDsOrigin, ref sErr);

                // sOriginCode changes only when a row with a non-blank CODE is found; otherwise it
                // keeps whatever value it already had.
                if (oDsOrigin != null && oDsOrigin.Tables.Count > 0 && oDsOrigin.Tables[0].Rows.Count > 0 && oDsOrigin.Tables[0].Rows[0]["CODE"].ToString() != string.Empty)
                {
                    sOriginCode = oDsOrigin.Tables[0].Rows[0]["CODE"].ToString();
                }
            }
            catch (Exception)
            { }

            return iRetVal;
        }

        ///<summary>
        /// Maps the predecessor and successor ids to their task ids.
        ///</summary>
        ///<param name="oDsI">Dataset containing ta pulled from the direct db.
        ///</param>
        ///<param name="sParent">Parent id to be mapped 
        ///</param>
        ///<param name="sSucc">Succ Id to be mapped 
        ///</param>
        ///<param name="sPtask">To get Pred Task_Id 
        ///</param>
        ///<param name="sStask">To get Succ Task_Id 
        ///</param>
        private void UpdatePreSucTasks(DataSet oDsI, string sParent, string sSucc, ref string sPtask, ref string sStask)
        {
            // Turns comma-separated predecessor and successor references into lists of TASK_ID
            // values by finding each reference as a primary-key value in oDsI.Tables[0]. For
            // example, "3,4" with rows 3 and 4 holding TASK_IDs 103 and 104 yields "103,104".
            string[] sParents = null;
            string[] sSuccesors = null;
            DataRow row;

            try
            {

                // An empty input leaves its array null, so that list is skipped and its output
                // string stays unchanged.
                if (!sParent.Equals(""))
                {
                    sParents = StringToArray(sParent);
                }
                if (!sSucc.Equals(""))
                {
                    sSuccesors = StringToArray(sSucc);
                }

                if (sParents != null)
                {
                    for (int iTasks = 0; iTasks < sParents.Length; iTasks++)
                    {
                        if (!sParent[iTasks].ToString().Equals(""))
                        {
                            row = oDsI.Tables[0].Rows.Find(Convert.ToDouble(sParents[iTasks]));
                            if (row != null)
                            {
                                // References with no matching row are skipped, so a partly
                                // matching list yields only the identifiers that were found.
                                sPtask = sPtask + row["TASK_ID"].ToString() + ",";

                            }
                        }
                    }

                }
                if (sSuccesors != null)
                {
                    for (int iTasks = 0; iTasks < sSuccesors.Length; iTasks++)
                    {
                        if (!sSuccesors[iTasks].ToString().Equals(""))
                        {
                            row = oDsI.Tables[0].Rows.Find(sSuccesors[iTasks]);
                            if (row != null)
                            {
                                sStask = sStask + row["TASK_ID"].ToString() + ",";
                            }
                        }
                    }
                }

                // Each found identifier is appended with a trailing comma, and the last comma is
                // removed here so the result reads "103,104" rather than "103,104,".
                if (sPtask != "")
                {
                    sPtask = sPtask.Remove(sPtask.Length - 1);
                }
                if (sStask != "")
                {
                    sStask = sStask.Remove(sStask.Length - 1);
                }


            }
            catch
            {
                // Any exception discards both partial results. The caller then sees empty strings
                // and keeps its original text.
                sPtask = "";
                sStask = "";
            }
            finally
            {
                sParents = null;
                sSuccesors = null;
                row = null;
            }

        }
        public static string[] StringToArray(string sStringToConvert)
        {
            // Splits on commas and drops empty entries, for example "3,,4," gives ["3","4"].
            // Entries are not trimmed, so " 4" keeps its space. A null input throws.
            string[] sList = null;

            char[] separatorArray = { ',' };
            sList = sStringToConvert.Split(separatorArray, StringSplitOptions.RemoveEmptyEntries);

            return sList;
        }

        ///<summary>
        /// Show/Hide validation and remarks from the advanced screen.
        ///</summary>
        ///<param name="sender">Sender that raised the event
        ///</param>
        ///<param name="e">Event Arguments
        ///</param>
        private void btnShowHide_Click(object sender, EventArgs e)
        {
            try
            {
                // The button text names the next action. Hiding the details collapses the client
                // area to 720 by 144, and showing them expands it to 720 by 410 so the panel fits.
                if (pnlShowHide.Visible)
                {
                    btnShowHide.Text = "<< Show &Details";
                    pnlShowHide.Hide();
                    pnlShowHide.Visible = false;
                    this.ClientSize = new System.Drawing.Size(720, 144);
                }
                else
                {
                    btnShowHide.Text = "Hide &Details >>";
                    pnlShowHide.Show();
                    pnlShowHide.Visible = true;
                    this.ClientSize = new System.Drawing.Size(720, 410);
                }
            }
            catch (Exception oExp)
            {
                try
                {
                    oTools.ErrorLog(oExp.ToString(), oExp.Message, "", this.Name, "Task Linking and Sequencing");
                }
                catch { }
            }
        }

        ///<summary>
        /// Advanced screen of Task Linking and Sequencing 
        ///</summary>
        ///<param name="sender">Sender that raised the event
        ///</param>
        ///<param name="e">Event Arguments
        ///</param>
        private void tsbAdvanced_Click(object sender, EventArgs e)
        {
            try
            {
                // Captures the path currently typed in the text box so the linking dialog starts
                // from what the user sees.
                sFilePath = txtExcelFilePath.Text.ToString();
                
                // Dropping and re-adding LINK as an Int32 column clears any previous link values
                // before the dialog edits them. If LINK is missing, Remove throws, the catch logs
                // the error and the dialog is not opened.
                oDsWrenchFields.Tables[0].Columns.Remove("LINK");
                oDsWrenchFields.Tables[0].Columns.Add("LINK", typeof(Int32));

                frmTaskLinking oOpt = new frmTaskLinking(oDsWrenchFields, oDSExelClone, oDsExcel , sFilePath, sSheets, ref oTools);
                oOpt.IMaxRowNumber = IMaxRowNumber;
                oOpt.ShowDialog();

                
               

                // On cancel this form keeps its own datasets, although LINK has already been
                // reset. On OK each returned dataset replaces the current one only if it is not
                // null, while the path and sheet list are always taken.
                if (oOpt.bOk)
                {
                     if(oOpt.oDsWrenchFieldsPub !=null) this.oDsWrenchFields = oOpt.oDsWrenchFieldsPub;
                     if (oOpt.oDsExcelClonePub != null)
                         this.oDSExelClone = oOpt.oDsExcelClonePub;
                     if (oOpt.oDsExcelpub != null)
                         this.oDsExcel = oOpt.oDsExcelpub;
                     txtExcelFilePath.Text = oOpt.sFilePathpub;
                     this.sSheets = oOpt.sSheetsPub;
                     // Unbinds the tree so rows built from the old data no longer show; the view
                     // has to be bound again from the updated datasets.
                     xtlTasks.DataSource = null;
                }
            }
            catch (Exception oExp)
            {
                try
                {
                    oTools.ErrorLog(oExp.ToString(), oExp.Message, "", this.Name, "Task Linking and Sequencing");
                }
                catch { }
            }
        }

        ///<summary>
        /// Clear all the data and controls 
        ///</summary>
        ///<param name="sender">Sender that raised the event
        ///</param>
        ///<param name="e">Event Arguments
        ///</param>
        private void tsbClear_Click(object sender, EventArgs e)
        {
            try
            {
                 // Uses new empty datasets rather than null, so later reads of these fields find
                 // an empty dataset. oDsWrenchFields and oDsMsProjectTask are not touched.
                 this.oDSExelClone = new DataSet();
                 this.oDsExcel = new DataSet();
                this.sSheets = null;
                this.sFilePath = string.Empty;
                txtExcelFilePath.Text = string.Empty;

                xtlTasks.DataSource = null;
                chkTaskNames.Checked = false;
            }
            catch (Exception oExp)
            {
                try
                {
                    oTools.ErrorLog(oExp.ToString(), oExp.Message, "", this.Name, "Task Linking and Sequencing");
                }
                catch { }
            }
        }

        #region Excel Operations

        ///<summary>
        /// Selects excel file from which data has to be imported.
        ///</summary>
        ///<param name="sFile">Path of Selected Excel file.
        ///</param>
        ///<returns>
        ///0 = No file is selected
        ///1 = file is selcted
        ///-1=Error
        /// </returns>
        private int SelectProjectFile(ref string sFile, ref string sErr)
        {
            try
            {
                // Only .mpp files are offered, even though the dialog and text box carry Excel
                // names.
                oSelectExcel.Filter = "Microsoft Project File (*.mpp)|*.mpp";
                oSelectExcel.RestoreDirectory = true;

                // Any result other than Cancel counts as a selection. The path is shown in the
                // text box before loading, so a failed load leaves that path displayed.
                if (oSelectExcel.ShowDialog(this) != System.Windows.Forms.DialogResult.Cancel)
                {
                    txtExcelFilePath.Text = oSelectExcel.FileName.Trim();
                   
                    MsProject_Interface osMsProjectInterface = new MsProject_Interface();

                    // Loads the project's tasks into the oDsMsProjectTask field. A non-success
                    // code is turned into an exception so the catch below logs it and returns -1
                    // with the message in sErr.
                    int i = osMsProjectInterface.Get_MsProjectDetails(txtExcelFilePath.Text, ref oDsMsProjectTask, ref sErr);

                    if (i != Tools.FUNCTION_SUCCESS_RETURN_CODE)
                        throw new Exception(sErr);

                    return Tools.FUNCTION_SUCCESS_RETURN_CODE;
                }
                // Returns 0 when the user cancels, leaving sFile, the text box and
                // oDsMsProjectTask unchanged.
                return 0;
            }
            catch (Exception oExp)
            {
                try
                {
                    oTools.ErrorLog(oExp.ToString(), oExp.Message, " ", this.Name, " Task Linking and Sequencing");
                }
                catch { }
                sErr = oExp.Message;
                return -1;
            }
        }
        #endregion

        ///<summary>
        /// Run When the Form Becomes Visible
        ///</summary>
        ///<param name="sender">Sender that raised the event
        ///</param>
        ///<param name="e">Event Arguments
        ///</param>
        private void frmExportToWBS_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                // Runs each time visibility changes, on hide as well as on show. For MS Project
                // imports the advanced linking button and the task-name check box are unavailable;
                // the other branch re-enables them but leaves label10's text as it is.
                if (this.oImportFileType == ImportFileTypes.MsProject)
                {
                    tsbAdvanced.Enabled = false;
                    chkTaskNames.Visible = false;
                    label10.Text = "Please select MS Project file.";
                }
                else
                {
                    tsbAdvanced.Enabled = true;
                    chkTaskNames.Visible = true;
                }
            }
            catch (Exception exp)
            {
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", this.Name, "Task Linking and Sequencing");
                }
                catch { }
            }

        }
    }
}
