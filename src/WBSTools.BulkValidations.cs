#region ++++++++++++++++++++++ using ++++++++++++++++++++++
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Text;
using Utilities;
using Shared;
using System.IO;
using WSecurity;
using WMsg;
using Workflow;
using System.Linq;
#endregion
namespace ImportWizard
{
    public partial class WBSTools
    {       
        #region ++++++++++++++++++++++ function 9/------>  BulkUpdateValidations ++++++++++++++++++++++
        /// <summary>
        /// To Validate Tasks for Bulk updation 
        /// </summary>
        /// <param name="oDsUpdateData">Get Dataset Tasks Info</param>
        /// <param name="oDsWrenchFields">Wbs Custom fields that need to import </param>
        /// <param name="sErr">Error description that need to return</param>
        /// <param name="iWBSId">Get Struture Id</param>
        /// <returns>Int</returns>
        public int BulkUpdateValidations(ref  DataSet oDsUpdateData, DataSet oDsWrenchFields, ref String sErr, int iWBSId)
        {
            // iStatus holds the status of whichever oTools call ran last, and each step judges it
            // in its own way: the project read needs exactly 1, the lookups fail below 0, BulkCopy
            // fails at 0 or below, and the re-reads and batch need a positive value. The value
            // finally returned is the status of the last staging delete.
            int iStatus = 0;
            string sTask = string.Empty;
            string sRule = string.Empty;
            // sApprCode is the scratch string for every truncation loop after the approval code as
            // well, not only for the approval code itself, and the finally block clears it.
            string sApprCode = string.Empty;
            // sInput holds the text of the date cell being checked. It is passed by ref to
            // ValidateDate, so ForceFormat parses whatever text ValidateDate leaves in it rather
            // than the raw cell.
            string sInput = string.Empty;
            // The login ID is embedded in many SQL literals below. Quotes are doubled once here so
            // every statement uses the same escaped value.
            string sLogidSql = (sLogid ?? string.Empty).Replace("'", "''");
            // These two arrays are reallocated and reused. sGetTaskAvailable holds the pre-step
            // delete, then the re-read queries, then the final delete. sInsertQueries is first the
            // extra argument to BulkCopy, then the update batch, then the by-ref argument of the
            // final delete.
            string[] sGetTaskAvailable;
            string[] sInsertQueries;
            // dr receives the rows picked by each truncation filter in turn, from the approval
            // code block onward.
            DataRow[] dr = null;
            // dt is the one parse target for every date cell of every row. Each successful
            // ForceFormat overwrites it before the value is written back, so no value carries over
            // between cells on the success path.
            DateTime dt = DateTime.Now;
            // One formatter instance serves every date cell in the loop below.
            CDateTimeFormatter oDateTimeFormatter = new CDateTimeFormatter();
            // sDateFormat is the local date-time format. It is used both to write the normalised
            // dates back into the cells and to stamp the two log lines around
            // CreateDatasetForBulkUpdate.
            String sDateFormat = oTools.sLocalDateTimeFormat;
            StringBuilder Sql;
            List<string> Sqllist;
            // GetData takes an array of query strings, so the single project query goes into a
            // one-element array, with the same "*," prefix that every GetData query here carries.
            string[] sGetProjectInfo = new string[1];
            DataSet oDsProjectInfo = null;
            // Both project dates stay at DateTime's default unless the project row is read and its
            // dates parse.
            DateTime dtProjectStartDate = default(DateTime);
            DateTime dtProjectEndDate = default(DateTime);
            try
            {
                // The DataSet is passed by ref to GetData, which fills it with the project row.
                oDsProjectInfo = new DataSet();
                // The project start and end dates are read once. They are only used to adjust
                // dates that fall at midnight on those exact days.
                sGetProjectInfo[0] = "*,SELECT START_DATE,END_DATE FROM ORDER_MASTER WHERE ORDER_ID =" + iOrderID;
                // iOrderID is the class's order. Only a status of exactly 1 with at least one row
                // is treated as a usable project row.
                iStatus = oTools.GetData(oTools.Native, sGetProjectInfo, ref oDsProjectInfo, ref sErr);
                // If the query fails or returns no row, both project dates keep DateTime's default
                // value.
                if (iStatus == 1 && oDsProjectInfo != null && oDsProjectInfo.Tables.Count > 0 && oDsProjectInfo.Tables[0].Rows.Count > 0)
                {
                    // TryParse writes DateTime.MinValue, the same value as default, when a stored
                    // date cannot be parsed, so an unparsable start or end date behaves exactly
                    // like a missing one.
                    DateTime.TryParse(oDsProjectInfo.Tables[0].Rows[0]["START_DATE"].ToString(), out dtProjectStartDate);
                    DateTime.TryParse(oDsProjectInfo.Tables[0].Rows[0]["END_DATE"].ToString(), out dtProjectEndDate);
                }
                // Each truncation block below follows the same steps when its column is present:
                // drop any leftover helper column, add a string expression column that is 1 for
                // values over the limit, select the flagged rows, keep the first limit-minus-three
                // characters and append "...", commit, and drop the helper again. A column the
                // sheet lacks is skipped without any change.
                if (oDsUpdateData.Tables[0].Columns.Contains("TASK_NAME"))
                {
                     // A helper column left over from an earlier call would make Columns.Add throw
                     // a duplicate-name error, so it is removed before it is added.
                     if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_TASK_NAME"))
                     {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_TASK_NAME");
                     }
                        // The expression column yields 1 for each name over 255 characters. Select
                        // then returns just those rows.
                        oDsUpdateData.Tables[0].Columns.Add("TRIM_TASK_NAME", typeof(string), "IIF((LEN(TASK_NAME) > 255 ),1,0)");
                        // The expression column is typed as string, and the filter compares it
                        // with 1. Only names longer than 255 characters match.
                        DataRow[] drr = oDsUpdateData.Tables[0].Select("TRIM_TASK_NAME = 1");
                        if ((drr.Length != 0))
                        {
                            // Because only rows over the limit are selected, Substring can never
                            // run past the end of the text in this loop or in the loops below.
                            for (int it = 0; it < drr.Length; it++)
                            {
                                sTask = drr[it]["TASK_NAME"].ToString();
                                // 252 characters plus "..." gives 255. For example, a
                                // 300-character name is stored as 252 + 3 = 255 characters.
                                sTask = sTask.Substring(0, 252);
                                sTask += "...";
                                // Writing the shortened value back makes the expression column
                                // evaluate to 0 for this row, since 255 characters is not over the
                                // limit.
                                drr[it]["TASK_NAME"] = sTask;
                            }
                          // The truncation is committed here so the trimmed values count as
                          // original values from now on.
                          oDsUpdateData.AcceptChanges();
                        }
                        if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_TASK_NAME"))
                        {
                            // The helper column is removed again so it is neither staged nor
                            // counted as a caller column in the snapshot.
                            oDsUpdateData.Tables[0].Columns.Remove("TRIM_TASK_NAME");
                        }
                };
                if (oDsUpdateData.Tables[0].Columns.Contains("Approval Requirement Code"))
                {
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_Approval Requirement Code"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_Approval Requirement Code");
                    }
                    // The column name contains spaces, so both the expression and the filter below
                    // wrap it in square brackets.
                    oDsUpdateData.Tables[0].Columns.Add("TRIM_Approval Requirement Code", typeof(string), "IIF((LEN([Approval Requirement Code]) > 16 ),1,0)");
                    dr = oDsUpdateData.Tables[0].Select("[TRIM_Approval Requirement Code] = 1");
                    if ((dr.Length != 0))
                    {
                        for (int i = 0; i < dr.Length; i++)
                        {
                            sApprCode = dr[i]["Approval Requirement Code"].ToString();
                            // 13 + "..." gives 16, the limit in the expression above.
                            sApprCode = sApprCode.Substring(0, 13);
                            sApprCode += "...";
                            dr[i]["Approval Requirement Code"] = sApprCode;
                        }
                        oDsUpdateData.AcceptChanges();
                    }
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_Approval Requirement Code"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_Approval Requirement Code");
                    }

                }
                if (oDsUpdateData.Tables[0].Columns.Contains("SHEET_NO"))
                {
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_SHEET_NO"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_SHEET_NO");
                    }
                    // SHEET_NO uses the same 16-character limit as the approval code.
                    oDsUpdateData.Tables[0].Columns.Add("TRIM_SHEET_NO", typeof(string), "IIF((LEN(SHEET_NO) > 16 ),1,0)");
                    dr = oDsUpdateData.Tables[0].Select("TRIM_SHEET_NO = 1");
                    if ((dr.Length != 0))
                    {
                        for (int i = 0; i < dr.Length; i++)
                        {
                            sApprCode = dr[i]["SHEET_NO"].ToString();
                            // 13 characters plus "..." keep the sheet number at the 16-character
                            // limit. For example, a 20-character value becomes 13 + 3 = 16
                            // characters.
                            sApprCode = sApprCode.Substring(0, 13);
                            sApprCode += "...";
                            dr[i]["SHEET_NO"] = sApprCode;
                        }
                        oDsUpdateData.AcceptChanges();
                    }
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_SHEET_NO"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_SHEET_NO");
                    }

                }
                if (oDsUpdateData.Tables[0].Columns.Contains("DOC_NO"))
                {
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_DOC_NO"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_DOC_NO");
                    }
                    // Document numbers are limited to 100 characters here. Blank document numbers
                    // are handled separately after staging, where they become NULL for rows that
                    // match a stored task.
                    oDsUpdateData.Tables[0].Columns.Add("TRIM_DOC_NO", typeof(string), "IIF((LEN(DOC_NO) > 100 ),1,0)");
                    dr = oDsUpdateData.Tables[0].Select("TRIM_DOC_NO = 1");
                    if ((dr.Length != 0))
                    {
                        for (int i = 0; i < dr.Length; i++)
                        {
                            sApprCode = dr[i]["DOC_NO"].ToString();
                            // 97 + "..." gives 100.
                            sApprCode = sApprCode.Substring(0, 97);
                            sApprCode += "...";
                            dr[i]["DOC_NO"] = sApprCode;
                        }
                        oDsUpdateData.AcceptChanges();
                    }
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_DOC_NO"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_DOC_NO");
                    }

                }
                if (oDsUpdateData.Tables[0].Columns.Contains("CLIENT_DOC_NO"))
                {
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_CLIENT_DOC_NO"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_CLIENT_DOC_NO");
                    }
                    // Client document numbers share the 100-character limit of DOC_NO and are cut
                    // to 97 characters plus "..." in the loop below.
                    oDsUpdateData.Tables[0].Columns.Add("TRIM_CLIENT_DOC_NO", typeof(string), "IIF((LEN(CLIENT_DOC_NO) > 100 ),1,0)");
                    dr = oDsUpdateData.Tables[0].Select("TRIM_CLIENT_DOC_NO = 1");
                    if ((dr.Length != 0))
                    {
                        for (int i = 0; i < dr.Length; i++)
                        {
                            sApprCode = dr[i]["CLIENT_DOC_NO"].ToString();
                            sApprCode = sApprCode.Substring(0, 97);
                            sApprCode += "...";
                            dr[i]["CLIENT_DOC_NO"] = sApprCode;
                        }
                        oDsUpdateData.AcceptChanges();
                    }
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_CLIENT_DOC_NO"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_CLIENT_DOC_NO");
                    }

                }
                if (oDsUpdateData.Tables[0].Columns.Contains("VENDOR_DOC_NO"))
                {
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_VENDOR_DOC_NO"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_VENDOR_DOC_NO");
                    }
                    // Vendor document numbers use the same 100-character limit and the same
                    // 97-character cut as the other document numbers.
                    oDsUpdateData.Tables[0].Columns.Add("TRIM_VENDOR_DOC_NO", typeof(string), "IIF((LEN(VENDOR_DOC_NO) > 100 ),1,0)");
                    dr = oDsUpdateData.Tables[0].Select("TRIM_VENDOR_DOC_NO = 1");
                    if ((dr.Length != 0))
                    {
                        for (int i = 0; i < dr.Length; i++)
                        {
                            sApprCode = dr[i]["VENDOR_DOC_NO"].ToString();
                            sApprCode = sApprCode.Substring(0, 97);
                            sApprCode += "...";
                            dr[i]["VENDOR_DOC_NO"] = sApprCode;
                        }
                        oDsUpdateData.AcceptChanges();
                    }
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_VENDOR_DOC_NO"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_VENDOR_DOC_NO");
                    }

                }
                if (oDsUpdateData.Tables[0].Columns.Contains("Task Level Number"))
                {
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_Task Level"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_Task Level");
                    }
                    // The helper is named TRIM_Task Level, not after the full column name. The
                    // brackets in the expression and filter are needed because both names contain
                    // a space.
                    oDsUpdateData.Tables[0].Columns.Add("TRIM_Task Level", typeof(string), "IIF((LEN([Task Level Number]) > 50 ),1,0)");
                    dr = oDsUpdateData.Tables[0].Select("[TRIM_Task Level] = 1");
                    if ((dr.Length != 0))
                    {
                        for (int i = 0; i < dr.Length; i++)
                        {
                            sApprCode = dr[i]["Task Level Number"].ToString();
                            // 47 + "..." gives 50.
                            sApprCode = sApprCode.Substring(0, 47);
                            sApprCode += "...";
                            dr[i]["Task Level Number"] = sApprCode;
                        }
                        oDsUpdateData.AcceptChanges();
                    }
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_Task Level"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_Task Level");
                    }

                }
                if (oDsUpdateData.Tables[0].Columns.Contains("SYSTEM_CODE"))
                {
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_SYSTEM_CODE"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_SYSTEM_CODE");
                    }

                    // SYSTEM_CODE is limited to 16 characters and cut to 13 plus "..." in the loop
                    // below. The shortened code is what is later matched against ORDER_SYSTEM to
                    // set STRUCTURE_ID.
                    oDsUpdateData.Tables[0].Columns.Add("TRIM_SYSTEM_CODE", typeof(string), "IIF((LEN(SYSTEM_CODE) > 16 ),1,0)");
                    dr = oDsUpdateData.Tables[0].Select("TRIM_SYSTEM_CODE = 1");
                    if ((dr.Length != 0))
                    {
                        for (int i = 0; i < dr.Length; i++)
                        {
                            sApprCode = dr[i]["SYSTEM_CODE"].ToString();
                            sApprCode = sApprCode.Substring(0, 13);
                            sApprCode += "...";
                            dr[i]["SYSTEM_CODE"] = sApprCode;
                        }
                        oDsUpdateData.AcceptChanges();
                    }
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_SYSTEM_CODE"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_SYSTEM_CODE");
                    }

                }

                if (oDsUpdateData.Tables[0].Columns.Contains("SYSTEM_DESC"))
                {
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_SYSTEM_DESC"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_SYSTEM_DESC");
                    }
                    // System descriptions have the largest limit checked here, 400 characters.
                    oDsUpdateData.Tables[0].Columns.Add("TRIM_SYSTEM_DESC", typeof(string), "IIF((LEN(SYSTEM_DESC) > 400 ),1,0)");
                    dr = oDsUpdateData.Tables[0].Select("TRIM_SYSTEM_DESC = 1");
                    if ((dr.Length != 0))
                    {
                        for (int i = 0; i < dr.Length; i++)
                        {
                            sApprCode = dr[i]["SYSTEM_DESC"].ToString();
                            // 397 + "..." gives 400.
                            sApprCode = sApprCode.Substring(0, 397);
                            sApprCode += "...";
                            dr[i]["SYSTEM_DESC"] = sApprCode;
                        }
                        oDsUpdateData.AcceptChanges();
                    }
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_SYSTEM_DESC"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_SYSTEM_DESC");
                    }

                }
                if (oDsUpdateData.Tables[0].Columns.Contains("WF_TEAM_NAME"))
                {
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_WF_TEAM_NAME"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_WF_TEAM_NAME");
                    }
                    // Workflow team names are cut at 100 characters. After staging the team ID is
                    // looked up by exact name, so a shortened name finds a team only if one is
                    // stored under that shortened text.
                    oDsUpdateData.Tables[0].Columns.Add("TRIM_WF_TEAM_NAME", typeof(string), "IIF((LEN(WF_TEAM_NAME) > 100 ),1,0)");
                    dr = oDsUpdateData.Tables[0].Select("TRIM_WF_TEAM_NAME = 1");
                    if ((dr.Length != 0))
                    {
                        for (int i = 0; i < dr.Length; i++)
                        {
                            sApprCode = dr[i]["WF_TEAM_NAME"].ToString();
                            sApprCode = sApprCode.Substring(0, 97);
                            sApprCode += "...";
                            dr[i]["WF_TEAM_NAME"] = sApprCode;
                        }
                        oDsUpdateData.AcceptChanges();
                    }
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_WF_TEAM_NAME"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_WF_TEAM_NAME");
                    }

                }
                if (oDsUpdateData.Tables[0].Columns.Contains("AREA_DESCRIPTION(AREA_CODE)"))
                {
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_AREA"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_AREA");
                    }
                    if(oDsUpdateData.Tables[0].Columns.Contains("AREA_DESCRIPTION(AREA_CODE)"))
                    {
                        // The column is renamed to AREA only while the length expression is built,
                        // so the expression does not have to refer to a name containing
                        // parentheses. It is renamed back at once, because every later step and
                        // the location lookup find the column by its original name.
                        oDsUpdateData.Tables[0].Columns["AREA_DESCRIPTION(AREA_CODE)"].ColumnName = "AREA";
                    }
                    // While the data column is named AREA, the expression refers to it without
                    // brackets. The limit is 352 characters.
                    oDsUpdateData.Tables[0].Columns.Add("TRIM_AREA", typeof(string), "IIF((LEN(AREA) > 352 ),1,0)");
                    if(oDsUpdateData.Tables[0].Columns.Contains("AREA"))
                    {
                        // ADO.NET rewrites expression columns when a column they refer to is
                        // renamed, so TRIM_AREA keeps working after the original name is restored.
                        oDsUpdateData.Tables[0].Columns["AREA"].ColumnName = "AREA_DESCRIPTION(AREA_CODE)";
                    }
                    // The filter runs after the original name is restored. It reads the helper
                    // column, which keeps following the renamed data column.
                    dr = oDsUpdateData.Tables[0].Select("TRIM_AREA = 1");
                    if ((dr.Length != 0))
                    {
                        for (int i = 0; i < dr.Length; i++)
                        {
                            sApprCode = dr[i]["AREA_DESCRIPTION(AREA_CODE)"].ToString();
                            // 349 characters plus "..." gives 352, the limit checked in the
                            // expression above. For example, a 400-character label is stored as
                            // 349 + 3 = 352 characters.
                            sApprCode = sApprCode.Substring(0, 349);
                            sApprCode += "...";
                            dr[i]["AREA_DESCRIPTION(AREA_CODE)"] = sApprCode;
                        }
                        oDsUpdateData.AcceptChanges();
                    }
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_AREA"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_AREA");
                    }

                }
                if (oDsUpdateData.Tables[0].Columns.Contains("WBS_CODE"))
                {
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_WBS_CODE"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_WBS_CODE");
                    }
                    // WBS codes are limited to 100 characters and cut to 97 plus "..." below. Only
                    // the task's own WBS_CODE is trimmed; PARENT_WBS_CODE is not trimmed anywhere
                    // on the client.
                    oDsUpdateData.Tables[0].Columns.Add("TRIM_WBS_CODE", typeof(string), "IIF((LEN(WBS_CODE) > 100),1,0)");
                    dr = oDsUpdateData.Tables[0].Select("TRIM_WBS_CODE = 1");
                    if ((dr.Length != 0))
                    {
                        for (int i = 0; i < dr.Length; i++)
                        {
                            sApprCode = dr[i]["WBS_CODE"].ToString();
                            sApprCode = sApprCode.Substring(0, 97);
                            sApprCode += "...";
                            dr[i]["WBS_CODE"] = sApprCode;
                        }
                        oDsUpdateData.AcceptChanges();
                    }
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_WBS_CODE"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_WBS_CODE");
                    }

                }
                if (oDsUpdateData.Tables[0].Columns.Contains("Task Priority"))
                {
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_Task Priority"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_Task Priority");
                    }
                    // Task Priority is limited to 50 characters on the client before the SQL batch
                    // maps it to -1, 0, 1 or 2.
                    oDsUpdateData.Tables[0].Columns.Add("TRIM_Task Priority", typeof(string), "IIF((LEN([Task Priority]) > 50 ),1,0)");
                    dr = oDsUpdateData.Tables[0].Select("[TRIM_Task Priority] = 1");
                    if ((dr.Length != 0))
                    {
                        for (int i = 0; i < dr.Length; i++)
                        {
                            sApprCode = dr[i]["Task Priority"].ToString();
                            // 47 plus "..." gives 50. Text that long is not one of the accepted
                            // priority values, so after staging the batch turns it into -1.
                            sApprCode = sApprCode.Substring(0, 47);
                            sApprCode += "...";
                            dr[i]["Task Priority"] = sApprCode;
                        }
                        oDsUpdateData.AcceptChanges();
                    }
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_Task Priority"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_Task Priority");
                    }

                }
                if (oDsUpdateData.Tables[0].Columns.Contains("Origin Type"))
                {
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_Origin Type"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_Origin Type");
                    }
                    // Origin types longer than 64 characters are cut to 61 plus "..." below.
                    oDsUpdateData.Tables[0].Columns.Add("TRIM_Origin Type", typeof(string), "IIF((LEN([Origin Type]) > 64 ),1,0)");
                    dr = oDsUpdateData.Tables[0].Select("[TRIM_Origin Type] = 1");
                    if ((dr.Length != 0))
                    {
                        for (int i = 0; i < dr.Length; i++)
                        {
                            sApprCode = dr[i]["Origin Type"].ToString();
                            // 61 + "..." gives 64.
                            sApprCode = sApprCode.Substring(0, 61);
                            sApprCode += "...";
                            dr[i]["Origin Type"] = sApprCode;
                        }
                        oDsUpdateData.AcceptChanges();
                    }
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_Origin Type"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_Origin Type");
                    }

                }
                if (oDsUpdateData.Tables[0].Columns.Contains("RuleSet Name"))
                {
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_RuleSet Name"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_RuleSet Name");
                    }
                    // Rule set names are limited to 128 characters. A shortened name is then
                    // checked against the order's rule sets after staging like any other name, and
                    // is marked TO_DROP if no rule set has that exact name.
                    oDsUpdateData.Tables[0].Columns.Add("TRIM_RuleSet Name", typeof(string), "IIF((LEN([RuleSet Name]) > 128 ),1,0)");
                    dr = oDsUpdateData.Tables[0].Select("[TRIM_RuleSet Name] = 1");
                    if ((dr.Length != 0))
                    {
                        for (int i = 0; i < dr.Length; i++)
                        {
                            sApprCode = dr[i]["RuleSet Name"].ToString();
                            // 125 + "..." gives 128.
                            sApprCode = sApprCode.Substring(0, 125);
                            sApprCode += "...";
                            dr[i]["RuleSet Name"] = sApprCode;
                        }
                        oDsUpdateData.AcceptChanges();
                    }
                    if (oDsUpdateData.Tables[0].Columns.Contains("TRIM_RuleSet Name"))
                    {
                        oDsUpdateData.Tables[0].Columns.Remove("TRIM_RuleSet Name");
                    }

                }
                // The date pass walks every row. For each date column present, it reads the text,
                // looks up a field name for messages, calls ValidateDate, parses the text with
                // ForceFormat, sends start and finish dates at 00:00 on a project start or end day
                // through the project-date helpers, and writes the date back as formatted text.
                // Errors go to EWI instead of stopping the loop, so one bad cell does not block
                // the other rows or columns.
                for (int i = 0; i < oDsUpdateData.Tables[0].Rows.Count; i++)
                {
                    // drataDbCol holds the mapping rows for the date column being checked. It is
                    // reset for each row.
                    DataRow[] drataDbCol = null;

                    if (oDsUpdateData.Tables[0].Columns.Contains("SCH_START_DATE"))
                    {
                        if (oDsUpdateData.Tables[0].Rows[i]["SCH_START_DATE"].ToString() != string.Empty || oDsUpdateData.Tables[0].Rows[i]["SCH_START_DATE"].ToString() != "''")
                        {
                            sInput = oDsUpdateData.Tables[0].Rows[i]["SCH_START_DATE"].ToString();
                            // An empty cell skips validation and is left empty.
                            if (sInput != "")
                            {
                                // iResultdt starts at -1, so nothing counts as valid until
                                // ValidateDate has returned.
                                int iResultdt = -1;
                                string sFiledDb = string.Empty;
                                // The wrench-field mapping is read only when the set has a table
                                // with rows and both ORGINAL and Field columns. Otherwise sFiledDb
                                // stays empty.
                                if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0 && oDsWrenchFields.Tables[0].Rows.Count > 0)
                                {
                                    if (oDsWrenchFields.Tables[0].Columns.Contains("ORGINAL") && oDsWrenchFields.Tables[0].Columns.Contains("Field"))
                                    {
                                        // Select may return several mapping rows with the same
                                        // ORGINAL value. Only the first row's Field is used.
                                        drataDbCol = oDsWrenchFields.Tables[0].Select("ORGINAL='SCH_START_DATE'");
                                        if (drataDbCol != null && drataDbCol.Length != 0)
                                        {
                                            sFiledDb = drataDbCol[0]["Field"].ToString();
                                        }
                                    }
                                }
                                // The field name given for validation comes from the wrench-field
                                // mapping row whose ORGINAL is this column. When there is no
                                // mapping it is an empty string.
                                iResultdt = oTools.ValidateDate(ref sInput, sFiledDb, ref sErr);
                                // A cell counts as valid only when ValidateDate returns 1 and sErr
                                // is also empty afterwards. Either condition failing sends the
                                // cell to the error branch below.
                                if (iResultdt == 1 && sErr.Length == 0)
                                {
                                    // When ForceFormat returns false, M_9449 is appended only if
                                    // sErr is non-empty at that point. Otherwise nothing is
                                    // recorded and the cell keeps its incoming text.
                                    if (oDateTimeFormatter.ForceFormat(sInput, ref dt, ref sErr))
                                    {

                                        // A date that falls on the project start day at exactly
                                        // 00:00 is passed to ValidateDateWithProjectStartDate. If
                                        // the project dates could not be read they stay at
                                        // DateTime's default value, so this match applies only to
                                        // rows dated that default day.
                                        if (dt.Date.ToString() == dtProjectStartDate.Date.ToString() && (dt.Hour == 0 && dt.Minute == 0))
                                        {
                                            // dt is passed by ref, so whatever the helper leaves
                                            // in it is what gets formatted and stored below.
                                            ValidateDateWithProjectStartDate(ref dt, dtProjectStartDate);
                                        }
                                        // The date is written back as text in the local format,
                                        // using en-US culture. Formatting therefore does not
                                        // depend on the machine's regional settings.
                                        oDsUpdateData.Tables[0].Rows[i]["SCH_START_DATE"] = dt.ToString(sDateFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        // When ForceFormat fails, the generic message M_9449 is
                                        // appended to EWI instead of sErr. EWI is written only
                                        // when the sheet has that column.
                                        if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                        {
                                            // M_9449 is resolved through MsgManager, so EWI
                                            // receives the message text rather than the key. When
                                            // EWI is DBNull, the concatenation treats it as an
                                            // empty string, so the stored text begins with the
                                            // separating space.
                                            oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + MsgManager.GetMessage("M_9449");
                                        }
                                    }
                                }
                                else
                                {
                                    // When ValidateDate rejects the value, its own error text is
                                    // appended to EWI, separated by a space.
                                    if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                    {
                                        oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }
                    // Each finish column repeats the start column's steps, but it compares the
                    // parsed value with the project end day instead of the start day.
                    if (oDsUpdateData.Tables[0].Columns.Contains("SCH_FINISH_DATE"))
                    {
                        if (oDsUpdateData.Tables[0].Rows[i]["SCH_FINISH_DATE"].ToString() != string.Empty || oDsUpdateData.Tables[0].Rows[i]["SCH_FINISH_DATE"].ToString() != "''")
                        {
                            sInput = oDsUpdateData.Tables[0].Rows[i]["SCH_FINISH_DATE"].ToString();
                            if (sInput != "")
                            {
                                int iResultdt = -1;
                                string sFiledDb = string.Empty;
                                if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0 && oDsWrenchFields.Tables[0].Rows.Count > 0)
                                {
                                    if (oDsWrenchFields.Tables[0].Columns.Contains("ORGINAL") && oDsWrenchFields.Tables[0].Columns.Contains("Field"))
                                    {
                                        // The mapping row is looked up by the exact column name
                                        // SCH_FINISH_DATE, so the message field name can differ
                                        // from the start date's.
                                        drataDbCol = oDsWrenchFields.Tables[0].Select("ORGINAL='SCH_FINISH_DATE'");
                                        if (drataDbCol != null && drataDbCol.Length != 0)
                                        {
                                            sFiledDb = drataDbCol[0]["Field"].ToString();
                                        }
                                    }
                                }
                                iResultdt = oTools.ValidateDate(ref sInput, sFiledDb, ref sErr);
                                if (iResultdt == 1 && sErr.Length == 0)
                                {
                                    if (oDateTimeFormatter.ForceFormat(sInput, ref dt, ref sErr))
                                    {
                                        // A finish date on the project end day at exactly 00:00 is
                                        // passed to ValidateDateWithProjectEndDate.
                                        if (dt.Date.ToString() == dtProjectEndDate.Date.ToString() && (dt.Hour == 0 && dt.Minute == 0))
                                        {
                                            // Only a finish at 00:00 on the end day is handed to
                                            // the end-date helper. A finish at 14:30 that day, or
                                            // at any time on another day, is stored with its
                                            // formatting changed and nothing else.
                                            ValidateDateWithProjectEndDate(ref dt, dtProjectEndDate);
                                        }
                                        oDsUpdateData.Tables[0].Rows[i]["SCH_FINISH_DATE"] = dt.ToString(sDateFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        // Without an EWI column the failure is not recorded
                                        // anywhere. The cell also keeps the text it came in with,
                                        // because it is written only on success.
                                        if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                        {
                                            oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + MsgManager.GetMessage("M_9449");
                                        }
                                    }
                                }
                                else
                                {
                                    if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                    {
                                        oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }
                    // Actual, internal and constraint dates are validated under their own column
                    // names. They are aligned with the project start or end day in the same way as
                    // the scheduled dates.
                    if (oDsUpdateData.Tables[0].Columns.Contains("Actual Start"))
                    {
                        if (oDsUpdateData.Tables[0].Rows[i]["Actual Start"].ToString() != string.Empty || oDsUpdateData.Tables[0].Rows[i]["Actual Start"].ToString() != "''")
                        {
                            sInput = oDsUpdateData.Tables[0].Rows[i]["Actual Start"].ToString();
                            if (sInput != "")
                            {
                                int iResultdt = -1;
                                string sFiledDb = string.Empty;
                                // These columns have no wrench-field mapping, so the column's own
                                // name is passed for validation.
                                sFiledDb = "Actual Start";
                                // The literal column name serves as the field name that
                                // ValidateDate receives for its messages.
                                iResultdt = oTools.ValidateDate(ref sInput, sFiledDb, ref sErr);
                                if (iResultdt == 1 && sErr.Length == 0)
                                {
                                    if (oDateTimeFormatter.ForceFormat(sInput, ref dt, ref sErr))
                                    {
                                        if (dt.Date.ToString() == dtProjectStartDate.Date.ToString() && (dt.Hour == 0 && dt.Minute == 0))
                                        {
                                            ValidateDateWithProjectStartDate(ref dt, dtProjectStartDate);
                                        }
                                        oDsUpdateData.Tables[0].Rows[i]["Actual Start"] = dt.ToString(sDateFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                        {
                                            oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + MsgManager.GetMessage("M_9449");
                                        }
                                    }
                                }
                                else
                                {
                                    if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                    {
                                        oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }
                    // Actual Finish is compared with the project end day, like the other finish
                    // columns.
                    if (oDsUpdateData.Tables[0].Columns.Contains("Actual Finish"))
                    {
                        if (oDsUpdateData.Tables[0].Rows[i]["Actual Finish"].ToString() != string.Empty || oDsUpdateData.Tables[0].Rows[i]["Actual Finish"].ToString() != "''")
                        {
                            sInput = oDsUpdateData.Tables[0].Rows[i]["Actual Finish"].ToString();
                            if (sInput != "")
                            {
                                int iResultdt = -1;
                                string sFiledDb = string.Empty;
                                sFiledDb = "Actual Finish";
                                iResultdt = oTools.ValidateDate(ref sInput, sFiledDb, ref sErr);
                                if (iResultdt == 1 && sErr.Length == 0)
                                {
                                    if (oDateTimeFormatter.ForceFormat(sInput, ref dt, ref sErr))
                                    {
                                        if (dt.Date.ToString() == dtProjectEndDate.Date.ToString() && (dt.Hour == 0 && dt.Minute == 0))
                                        {
                                            ValidateDateWithProjectEndDate(ref dt, dtProjectEndDate);
                                        }
                                        oDsUpdateData.Tables[0].Rows[i]["Actual Finish"] = dt.ToString(sDateFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                        {
                                            oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + MsgManager.GetMessage("M_9449");
                                        }
                                    }
                                }
                                else
                                {
                                    if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                    {
                                        oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }
                    // Internal Start is compared with the project start day.
                    if (oDsUpdateData.Tables[0].Columns.Contains("Internal Start"))
                    {
                        if (oDsUpdateData.Tables[0].Rows[i]["Internal Start"].ToString() != string.Empty || oDsUpdateData.Tables[0].Rows[i]["Internal Start"].ToString() != "''")
                        {
                            sInput = oDsUpdateData.Tables[0].Rows[i]["Internal Start"].ToString();
                            if (sInput != "")
                            {
                                int iResultdt = -1;
                                string sFiledDb = string.Empty;
                                sFiledDb = "Internal Start";
                                iResultdt = oTools.ValidateDate(ref sInput, sFiledDb, ref sErr);
                                if (iResultdt == 1 && sErr.Length == 0)
                                {
                                    if (oDateTimeFormatter.ForceFormat(sInput, ref dt, ref sErr))
                                    {
                                        if (dt.Date.ToString() == dtProjectStartDate.Date.ToString() && (dt.Hour == 0 && dt.Minute == 0))
                                        {
                                            ValidateDateWithProjectStartDate(ref dt, dtProjectStartDate);
                                        }
                                        oDsUpdateData.Tables[0].Rows[i]["Internal Start"] = dt.ToString(sDateFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                        {
                                            oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + MsgManager.GetMessage("M_9449");
                                        }
                                    }
                                }
                                else
                                {
                                    if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                    {
                                        oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }
                    // Internal Finish is compared with the project end day.
                    if (oDsUpdateData.Tables[0].Columns.Contains("Internal Finish"))
                    {
                        if (oDsUpdateData.Tables[0].Rows[i]["Internal Finish"].ToString() != string.Empty || oDsUpdateData.Tables[0].Rows[i]["Internal Finish"].ToString() != "''")
                        {
                            sInput = oDsUpdateData.Tables[0].Rows[i]["Internal Finish"].ToString();
                            if (sInput != "")
                            {
                                int iResultdt = -1;
                                string sFiledDb = string.Empty;
                                sFiledDb = "Internal Finish";
                                iResultdt = oTools.ValidateDate(ref sInput, sFiledDb, ref sErr);
                                if (iResultdt == 1 && sErr.Length == 0)
                                {
                                    if (oDateTimeFormatter.ForceFormat(sInput, ref dt, ref sErr))
                                    {
                                        if (dt.Date.ToString() == dtProjectEndDate.Date.ToString() && (dt.Hour == 0 && dt.Minute == 0))
                                        {
                                            ValidateDateWithProjectEndDate(ref dt, dtProjectEndDate);
                                        }
                                        oDsUpdateData.Tables[0].Rows[i]["Internal Finish"] = dt.ToString(sDateFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                        {
                                            oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + MsgManager.GetMessage("M_9449");
                                        }
                                    }
                                }
                                else
                                {
                                    if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                    {
                                        oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }
                    // Planned dates take their field name from the wrench-field mapping, like the
                    // scheduled dates, and an empty name is used when no mapping row exists.
                    if (oDsUpdateData.Tables[0].Columns.Contains("PLAN_START_DATE"))
                    {
                        if (oDsUpdateData.Tables[0].Rows[i]["PLAN_START_DATE"].ToString() != string.Empty || oDsUpdateData.Tables[0].Rows[i]["PLAN_START_DATE"].ToString() != "''")
                        {
                            sInput = oDsUpdateData.Tables[0].Rows[i]["PLAN_START_DATE"].ToString();
                            if (sInput != "")
                            {
                                int iResultdt = -1;
                                string sFiledDb = string.Empty;
                                if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0 && oDsWrenchFields.Tables[0].Rows.Count > 0)
                                {
                                    if (oDsWrenchFields.Tables[0].Columns.Contains("ORGINAL") && oDsWrenchFields.Tables[0].Columns.Contains("Field"))
                                    {
                                        drataDbCol = oDsWrenchFields.Tables[0].Select("ORGINAL='PLAN_START_DATE'");
                                        if (drataDbCol != null && drataDbCol.Length != 0)
                                        {
                                            sFiledDb = drataDbCol[0]["Field"].ToString();
                                        }
                                    }
                                }
                                iResultdt = oTools.ValidateDate(ref sInput, sFiledDb, ref sErr);
                                if (iResultdt == 1 && sErr.Length == 0)
                                {
                                    if (oDateTimeFormatter.ForceFormat(sInput, ref dt, ref sErr))
                                    {
                                        // A planned start at 00:00 on the project start day goes
                                        // through the start-date helper before it is written.
                                        if (dt.Date.ToString() == dtProjectStartDate.Date.ToString() && (dt.Hour == 0 && dt.Minute == 0))
                                        {
                                            ValidateDateWithProjectStartDate(ref dt, dtProjectStartDate);
                                        }

                                        oDsUpdateData.Tables[0].Rows[i]["PLAN_START_DATE"] = dt.ToString(sDateFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

                                    }
                                    else
                                    {
                                        if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                        {

                                            oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + MsgManager.GetMessage("M_9449");

                                        }
                                    }
                                }
                                else
                                {
                                    if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                    {
                                        oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }
                    if (oDsUpdateData.Tables[0].Columns.Contains("PLAN_FINISH_DATE"))
                    {
                        if (oDsUpdateData.Tables[0].Rows[i]["PLAN_FINISH_DATE"].ToString() != string.Empty || oDsUpdateData.Tables[0].Rows[i]["PLAN_FINISH_DATE"].ToString() != "''")
                        {
                            sInput = oDsUpdateData.Tables[0].Rows[i]["PLAN_FINISH_DATE"].ToString();
                            if (sInput != "")
                            {
                                int iResultdt = -1;
                                string sFiledDb = string.Empty;
                                if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0 && oDsWrenchFields.Tables[0].Rows.Count > 0)
                                {
                                    if (oDsWrenchFields.Tables[0].Columns.Contains("ORGINAL") && oDsWrenchFields.Tables[0].Columns.Contains("Field"))
                                    {
                                        drataDbCol = oDsWrenchFields.Tables[0].Select("ORGINAL='PLAN_FINISH_DATE'");
                                        if (drataDbCol != null && drataDbCol.Length != 0)
                                        {
                                            sFiledDb = drataDbCol[0]["Field"].ToString();
                                        }
                                    }
                                }
                                iResultdt = oTools.ValidateDate(ref sInput, sFiledDb, ref sErr);
                                if (iResultdt == 1 && sErr.Length == 0)
                                {
                                    if (oDateTimeFormatter.ForceFormat(sInput, ref dt, ref sErr))
                                    {
                                        // A planned finish at 00:00 on the project end day goes
                                        // through the end-date helper.
                                        if (dt.Date.ToString() == dtProjectEndDate.Date.ToString() && (dt.Hour == 0 && dt.Minute == 0))
                                        {
                                            ValidateDateWithProjectEndDate(ref dt, dtProjectEndDate);
                                        }
                                        oDsUpdateData.Tables[0].Rows[i]["PLAN_FINISH_DATE"] = dt.ToString(sDateFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

                                    }
                                    else
                                    {
                                        if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                        {
                                            oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + MsgManager.GetMessage("M_9449");
                                        }
                                    }
                                }
                                else
                                {
                                    if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                    {

                                        oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + sErr;

                                    }
                                }
                            }
                        }
                    }
                    // DOC_CREATED_ON also takes its field name from the mapping.
                    if (oDsUpdateData.Tables[0].Columns.Contains("DOC_CREATED_ON"))
                    {
                        if (oDsUpdateData.Tables[0].Rows[i]["DOC_CREATED_ON"].ToString() != string.Empty || oDsUpdateData.Tables[0].Rows[i]["DOC_CREATED_ON"].ToString() != "''")
                        {
                            sInput = oDsUpdateData.Tables[0].Rows[i]["DOC_CREATED_ON"].ToString();
                            if (sInput != "")
                            {
                                int iResultdt = -1;
                                string sFiledDb = string.Empty;
                                if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0 && oDsWrenchFields.Tables[0].Rows.Count > 0)
                                {
                                    if (oDsWrenchFields.Tables[0].Columns.Contains("ORGINAL") && oDsWrenchFields.Tables[0].Columns.Contains("Field"))
                                    {
                                        drataDbCol = oDsWrenchFields.Tables[0].Select("ORGINAL='DOC_CREATED_ON'");
                                        if (drataDbCol != null && drataDbCol.Length != 0)
                                        {
                                            sFiledDb = drataDbCol[0]["Field"].ToString();
                                        }
                                    }
                                }
                                iResultdt = oTools.ValidateDate(ref sInput, sFiledDb, ref sErr);
                                if (iResultdt == 1 && sErr.Length == 0)
                                {
                                    if (oDateTimeFormatter.ForceFormat(sInput, ref dt, ref sErr))
                                    {

                                        // Document-created dates are normalised only. Unlike the
                                        // start and finish dates, they are never aligned to the
                                        // project dates.
                                        oDsUpdateData.Tables[0].Rows[i]["DOC_CREATED_ON"] = dt.ToString(sDateFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

                                    }
                                    else
                                    {
                                        if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                        {

                                            oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + MsgManager.GetMessage("M_9449");

                                        }
                                    }
                                }
                                else
                                {
                                    if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                    {
                                        oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }
                    // INTRFDATE takes its field name from the mapping and is only validated and
                    // reformatted.
                    if (oDsUpdateData.Tables[0].Columns.Contains("INTRFDATE"))
                    {
                        if (oDsUpdateData.Tables[0].Rows[i]["INTRFDATE"].ToString() != string.Empty || oDsUpdateData.Tables[0].Rows[i]["INTRFDATE"].ToString() != "''")
                        {
                            sInput = oDsUpdateData.Tables[0].Rows[i]["INTRFDATE"].ToString();
                            if (sInput != "")
                            {
                                int iResultdt = -1;
                                string sFiledDb = string.Empty;
                                if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0 && oDsWrenchFields.Tables[0].Rows.Count > 0)
                                {
                                    if (oDsWrenchFields.Tables[0].Columns.Contains("ORGINAL") && oDsWrenchFields.Tables[0].Columns.Contains("Field"))
                                    {
                                        drataDbCol = oDsWrenchFields.Tables[0].Select("ORGINAL='INTRFDATE'");
                                        if (drataDbCol != null && drataDbCol.Length != 0)
                                        {
                                            sFiledDb = drataDbCol[0]["Field"].ToString();
                                        }
                                    }
                                }
                                iResultdt = oTools.ValidateDate(ref sInput, sFiledDb, ref sErr);
                                if (iResultdt == 1 && sErr.Length == 0)
                                {
                                    if (oDateTimeFormatter.ForceFormat(sInput, ref dt, ref sErr))
                                    {
                                        // Interface dates are reformatted only, with no
                                        // project-date adjustment.
                                        oDsUpdateData.Tables[0].Rows[i]["INTRFDATE"] = dt.ToString(sDateFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                        {
                                            oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + MsgManager.GetMessage("M_9449");
                                        }
                                    }
                                }
                                else
                                {
                                    if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                    {
                                        oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }

                    // INTRSDATE is handled like INTRFDATE: a mapped field name, validation and
                    // formatting, with no project-date adjustment.
                    if (oDsUpdateData.Tables[0].Columns.Contains("INTRSDATE"))
                    {
                        if (oDsUpdateData.Tables[0].Rows[i]["INTRSDATE"].ToString() != string.Empty || oDsUpdateData.Tables[0].Rows[i]["INTRSDATE"].ToString() != "''")
                        {
                            sInput = oDsUpdateData.Tables[0].Rows[i]["INTRSDATE"].ToString();
                            if (sInput != "")
                            {
                                int iResultdt = -1;
                                string sFiledDb = string.Empty;
                                if (oDsWrenchFields != null && oDsWrenchFields.Tables.Count > 0 && oDsWrenchFields.Tables[0].Rows.Count > 0)
                                {
                                    if (oDsWrenchFields.Tables[0].Columns.Contains("ORGINAL") && oDsWrenchFields.Tables[0].Columns.Contains("Field"))
                                    {
                                        drataDbCol = oDsWrenchFields.Tables[0].Select("ORGINAL='INTRSDATE'");
                                        if (drataDbCol != null && drataDbCol.Length != 0)
                                        {
                                            sFiledDb = drataDbCol[0]["Field"].ToString();
                                        }
                                    }
                                }
                                iResultdt = oTools.ValidateDate(ref sInput, sFiledDb, ref sErr);
                                if (iResultdt == 1 && sErr.Length == 0)
                                {
                                    if (oDateTimeFormatter.ForceFormat(sInput, ref dt, ref sErr))
                                    {
                                        oDsUpdateData.Tables[0].Rows[i]["INTRSDATE"] = dt.ToString(sDateFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                        {
                                            oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + MsgManager.GetMessage("M_9449");
                                        }
                                    }
                                }
                                else
                                {
                                    if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                    {
                                        oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }

                    // Constraint Start is aligned with the project start day and uses its own
                    // column name for messages.
                    if (oDsUpdateData.Tables[0].Columns.Contains("Constraint Start"))
                    {
                        if (oDsUpdateData.Tables[0].Rows[i]["Constraint Start"].ToString() != string.Empty || oDsUpdateData.Tables[0].Rows[i]["Constraint Start"].ToString() != "''")
                        {
                            sInput = oDsUpdateData.Tables[0].Rows[i]["Constraint Start"].ToString();
                            if (sInput != "")
                            {
                                int iResultdt = -1;
                                string sFiledDb = string.Empty;
                                sFiledDb = "Constraint Start";
                                iResultdt = oTools.ValidateDate(ref sInput, sFiledDb, ref sErr);
                                if (iResultdt == 1 && sErr.Length == 0)
                                {
                                    if (oDateTimeFormatter.ForceFormat(sInput, ref dt, ref sErr))
                                    {
                                        if (dt.Date.ToString() == dtProjectStartDate.Date.ToString() && (dt.Hour == 0 && dt.Minute == 0))
                                        {
                                            ValidateDateWithProjectStartDate(ref dt, dtProjectStartDate);
                                        }
                                        oDsUpdateData.Tables[0].Rows[i]["Constraint Start"] = dt.ToString(sDateFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                        {
                                            oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + MsgManager.GetMessage("M_9449");
                                        }
                                    }
                                }
                                else
                                {
                                    if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                    {
                                        oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }

                    // Constraint Finish is the last date column checked in each row.
                    if (oDsUpdateData.Tables[0].Columns.Contains("Constraint Finish"))
                    {
                        if (oDsUpdateData.Tables[0].Rows[i]["Constraint Finish"].ToString() != string.Empty || oDsUpdateData.Tables[0].Rows[i]["Constraint Finish"].ToString() != "''")
                        {
                            sInput = oDsUpdateData.Tables[0].Rows[i]["Constraint Finish"].ToString();
                            if (sInput != "")
                            {
                                int iResultdt = -1;
                                string sFiledDb = string.Empty;
                                sFiledDb = "Constraint Finish";
                                iResultdt = oTools.ValidateDate(ref sInput, sFiledDb, ref sErr);
                                if (iResultdt == 1 && sErr.Length == 0)
                                {
                                    if (oDateTimeFormatter.ForceFormat(sInput, ref dt, ref sErr))
                                    {
                                        // A constraint finish at 00:00 on the project end day is
                                        // passed to the end-date helper.
                                        if (dt.Date.ToString() == dtProjectEndDate.Date.ToString() && (dt.Hour == 0 && dt.Minute == 0))
                                        {
                                            ValidateDateWithProjectEndDate(ref dt, dtProjectEndDate);
                                        }
                                        oDsUpdateData.Tables[0].Rows[i]["Constraint Finish"] = dt.ToString(sDateFormat, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    else
                                    {
                                        if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                        {
                                            oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + MsgManager.GetMessage("M_9449");
                                        }
                                    }
                                }
                                else
                                {
                                    if (sInput.Length > 0 && sErr.Length > 0 && oDsUpdateData.Tables[0].Columns.Contains("EWI"))
                                    {
                                        oDsUpdateData.Tables[0].Rows[i]["EWI"] = oDsUpdateData.Tables[0].Rows[i]["EWI"] + " " + sErr;
                                    }
                                }
                            }
                        }
                    }

                }

                // This snapshot is taken after the dates are normalised but before TASK_CODE is
                // trimmed, CUST_WEIGHTAGE is formatted and the data is staged. Its column set
                // later decides which columns of the re-read result are kept. It is also what the
                // caller gets back when that re-read comes back empty.
                DataSet oDsCopy = new DataSet();
                oDsCopy = oDsUpdateData.Copy();

                if (oDsUpdateData.Tables[0].Columns.Contains("TASK_CODE"))
                {
                    // LEN needs a string. When TASK_CODE was typed as something else, for example
                    // numbers read from the sheet, it is converted first.
                    if (oDsUpdateData.Tables[0].Columns["TASK_CODE"].DataType == typeof(string))
                        oDsUpdateData.Tables[0].Columns.Add("TRIM_TASK_CODE", typeof(string), "IIF((LEN(TASK_CODE) > 100 ),1,0)");
                    else
                        oDsUpdateData.Tables[0].Columns.Add("TRIM_TASK_CODE", typeof(string), "IIF((LEN(CONVERT(TASK_CODE,'System.String')) > 100 ),1,0)");
                    // The filter picks codes whose text is longer than 100 characters, whatever
                    // the column's type.
                    DataRow[] drTest = oDsUpdateData.Tables[0].Select("TRIM_TASK_CODE = 1");
                    if ((drTest.Length != 0))
                    {
                        for (int i = 0; i < drTest.Length; i++)
                        {
                            sRule = drTest[i]["TASK_CODE"].ToString();
                            // 97 + "..." gives 100.
                            sRule = sRule.Substring(0, 97);
                            sRule += "...";
                            drTest[i]["TASK_CODE"] = sRule;
                        }
                        // Committing here, as in the earlier blocks, makes the trimmed codes the
                        // original values. The snapshot taken just before still holds the
                        // untrimmed codes.
                        oDsUpdateData.AcceptChanges();
                    }
                    // The helper column is always removed here, whether or not any row was
                    // trimmed.
                    oDsUpdateData.Tables[0].Columns.Remove("TRIM_TASK_CODE");
                }



                if (oDsUpdateData.Tables[0].Columns.Contains("CUST_WEIGHTAGE"))
                {
                    // Only non-null weightages are reformatted. A value that is not a number makes
                    // Convert.ToDecimal throw, and the whole method then returns -1.
                    DataRow[] drweightage = oDsUpdateData.Tables[0].Select("CUST_WEIGHTAGE is not null");
                    // An empty selection skips the formatting.
                    if ((drweightage.Length != 0))
                    {
                        string sWeightage = string.Empty;
                        for (int i = 0; i < drweightage.Length; i++)
                        {                          
                            // Values get thousands separators and exactly three decimals. For
                            // example, 1234.5 becomes "1,234.500". Text longer than 18 characters
                            // is cut to 18.
                            sWeightage = Convert.ToDecimal(Convert.ToDecimal(drweightage[i]["CUST_WEIGHTAGE"].ToString())).ToString("#,##0.000");
                            // The 18-character cap applies to the formatted text, separators
                            // included. For example, 12345678901234.5 formats as
                            // "12,345,678,901,234.500", which is 22 characters, and keeps its
                            // first 18, "12,345,678,901,234".
                            if (sWeightage.Length > 18)
                            {
                                sWeightage = sWeightage.Substring(0, 18);                             
                            }
                            // The formatted text is written back into the cell that is later
                            // staged.
                            drweightage[i]["CUST_WEIGHTAGE"] = sWeightage;                           
                        }
                    }
                }
                // Start and end times of CreateDatasetForBulkUpdate are appended to a log file in
                // the application folder.
                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "CreateDatasetForBulkUpdate() --> Start \t" + System.DateTime.Now.ToString(sDateFormat) + "\t" + Environment.NewLine);
                // A negative result from CreateDatasetForBulkUpdate is raised as an exception
                // carrying its error text, so it ends up in the catch below.
                if (CreateDatasetForBulkUpdate(ref oDsUpdateData, ref sErr, iOrderID, iWBSId) < 0)
                    throw new Exception(sErr);
                // The END line is written only when the preparation succeeded, because a negative
                // result throws before reaching it.
                File.AppendAllText(Path.Combine(Application.StartupPath, "BulkUpdateErrorLog.txt"), "CreateDatasetForBulkUpdate() --> END \t" + System.DateTime.Now.ToString(sDateFormat) + "\t" + Environment.NewLine);

                // Committing marks every row of the prepared set as unchanged before it is copied
                // for the lookups and staged.
                oDsUpdateData.AcceptChanges();
                #region to insert data into temp database table
                // Fresh one-element arrays: the first carries the pre-step delete for BulkCopy,
                // and the second is passed to BulkCopy with a null entry.
                sGetTaskAvailable = new string[1];
                sInsertQueries = new string[1];
                // This delete is passed to BulkCopy as its pre-step. It clears only this login's
                // earlier staging rows, so other users' staging rows stay untouched.
                sGetTaskAvailable[0] = "DELETE FROM TEMP_UPDATE_TASKS WHERE LOGIN_ID=N'" + sLogidSql + "' ";

                // oDsdata is what BulkCopy receives. It stays an empty DataSet when there are no
                // rows to prepare.
                DataSet oDsdata = new DataSet();
                if (oDsUpdateData != null && oDsUpdateData.Tables.Count > 0 && oDsUpdateData.Tables[0].Rows.Count > 0)
                {
                    string[] sGetLocionformation = new string[1];
                    DataSet oDsLocation = new DataSet();
                    // The label is built as description + "(" + code + ")", the same shape as the
                    // spreadsheet column, so the label typed in the sheet can be matched to an
                    // area directly.
                    sGetLocionformation[0] = "*,select area_description+'('+area_code+')' as [AREA_DESCRIPTION(AREA_CODE)],area_code,area_description,order_id from order_area where order_id=" + iOrderID + "";
                    // Area labels are resolved only against the areas of this order.
                    iStatus = oTools.GetData(oTools.Native, sGetLocionformation, ref oDsLocation, ref sErr);
                    // A failed area lookup returns -1 directly, without going through the catch.
                    if (iStatus < 0)
                    {
                        return -1;
                    }
                    // The area and parent lookups write into this copy, and this copy is what gets
                    // bulk-copied. oDsUpdateData itself is not changed by them.
                    oDsdata = oDsUpdateData.Copy();

                    // Each row's label is resolved into AREA_CODE and AREA_DESC of the copy.
                    foreach (DataRow drr in oDsdata.Tables[0].Rows)
                    {
                        string sLocation = "";
                        string sSAP = "";
                        // A label with both parentheses is looked up to get code and description.
                        // Any other non-empty text is taken as the area code itself.
                        string locid = drr["AREA_DESCRIPTION(AREA_CODE)"].ToString();
                        if (locid != "")
                        {
                            // For example, "Pump House(PH1)" is looked up as a whole label, while
                            // "PH1" is written to AREA_CODE as it stands. A label with parentheses
                            // that matches no area leaves AREA_CODE and AREA_DESC as they came in,
                            // and AREACODE_ID is later resolved from that incoming code, if any.
                            if (locid.Contains("(") == true && locid.Contains(")") == true)
                            {
                                // The label is passed through CompileSQL before it goes into the
                                // Select filter text.
                                DataRow[] dr1 = oDsLocation.Tables[0].Select("[AREA_DESCRIPTION(AREA_CODE)]='" + oTools.CompileSQL(locid) + "'");
                                // When several area rows share the label, the first one is used.
                                if (dr1 != null && dr1.Length != 0)
                                {
                                    // Code and description come from the same lookup row, so they
                                    // describe one area.
                                    drr["AREA_CODE"] = dr1[0]["area_code"];
                                    drr["AREA_DESC"] = dr1[0]["area_description"];
                                }

                            }
                            else
                                drr["AREA_CODE"] = locid;
                        }

                    }
                }
                //    SetParentIdInTheDataSetFromTheGivenDataSet

                if (oDsUpdateData != null && oDsUpdateData.Tables.Count > 0 && oDsUpdateData.Tables[0].Rows.Count > 0)
                {
                    string[] sGetLocionformation = new string[1];
                    DataSet oDsLocation = new DataSet();
                    // drrNew is the current row of the copy, and drrNewDest holds the WBS tasks
                    // whose code matches its parent code.
                    DataRow drrNew = null;
                    DataRow[] drrNewDest = null;
                    // Parent codes are resolved only against tasks of the given WBS.
                    sGetLocionformation[0] = "*,SELECT WBS_CODE,TASK_ID FROM WBS_DETAILS WHERE WBS_ID=" + iWBSId + "";
                    iStatus = oTools.GetData(oTools.Native, sGetLocionformation, ref oDsLocation, ref sErr);
                    if (iStatus < 0)
                    {
                        // As with the area lookup, a failed read returns -1 directly, with sErr as
                        // GetData left it.
                        return -1;
                    }
                    // The copy is filled under the same row condition as this block, so an empty
                    // copy here is treated as a failure.
                    if (oDsdata == null || oDsdata.Tables.Count == 0 || oDsdata.Tables[0].Rows.Count == 0)
                        return -1;
                    for (int i = 0; i < oDsdata.Tables[0].Rows.Count; i++)
                    {
                        drrNew = oDsdata.Tables[0].Rows[i];

                        if (drrNew != null)
                        {
                            // When the WBS has no tasks, PARENT_ID is not set for any row.
                            if (oDsLocation != null && oDsLocation.Tables.Count > 0 && oDsLocation.Tables[0].Rows.Count > 0)
                            {
                                // Rows are matched by parent code only when the data supplies
                                // PARENT_WBS_CODE.
                                if (oDsdata.Tables[0].Columns.Contains("PARENT_WBS_CODE"))
                                {
                                    // Single quotes are doubled so a parent code containing a
                                    // quote does not break the DataTable filter.
                                    drrNewDest = oDsLocation.Tables[0].Select("WBS_CODE ='" + drrNew["PARENT_WBS_CODE"].ToString().Replace("'", "''") + "'");

                                    // When several tasks share the parent code, the first match's
                                    // TASK_ID is used.
                                    if (drrNewDest != null && drrNewDest.Length != 0)
                                    {
                                        // PARENT_ID is set only when the parent code exists in
                                        // this WBS. Otherwise it keeps its incoming value.
                                        drrNew["PARENT_ID"] = drrNewDest[0]["TASK_ID"];
                                    }
                                }
                            }
                        }
                    }
                }
                if (oDsdata.Tables.Count > 0 && oDsdata.Tables[0].Columns.Contains("AREA_DESCRIPTION(AREA_CODE)"))
                {
                    // The combined label is removed before staging. The table receives AREA_CODE
                    // and AREA_DESC, and the label is rebuilt after the re-read.
                    oDsdata.Tables[0].Columns.Remove("AREA_DESCRIPTION(AREA_CODE)");
                }
                // BulkCopy runs the login's delete first and then copies the rows of oDsdata into
                // TEMP_UPDATE_TASKS. A status of 0 or below counts as failure.
                iStatus = oTools.BulkCopy(oDsdata, sGetTaskAvailable, sInsertQueries, "TEMP_UPDATE_TASKS", ref sErr);
                if (iStatus <= 0)
                {
                    // The database's date overflow text is replaced with "Invalid date." before
                    // the message is wrapped and thrown.
                    if (sErr.Contains("SqlDateTime overflow."))
                        sErr = sErr.Replace("SqlDateTime overflow.", "Invalid date.");

                    // The adjusted text goes through oTools.GetMessage with a fixed message
                    // number, and the catch stores the result in sErr.
                    throw new Exception(oTools.GetMessage(sErr, 1800050, true));
                }

                // One StringBuilder is cleared and reused for each multi-part statement. Each
                // finished statement is copied into Sqllist with ToString before the next Clear.
                Sql = new StringBuilder();
                sGetTaskAvailable = new string[1];
                // EWI_NEW turns a NULL EWI into an empty string. It then takes EWI's place, so
                // callers always see text in EWI.
                sGetTaskAvailable[0] = "*,SELECT *,CASE WHEN  EWI is null THEN '' ELSE EWI END AS EWI_NEW FROM TEMP_UPDATE_TASKS WHERE LOGIN_ID=N'" + sLogidSql + "' order by SLNO ";
                // GetData replaces the caller's DataSet with this login's staged rows, in SLNO
                // order.
                iStatus = oTools.GetData(oTools.Native, sGetTaskAvailable, ref oDsUpdateData, ref sErr);
                // A failed or empty re-read skips the EWI swap and the TO_DROP check. The SQL
                // batch below is still built and run.
                if (iStatus > 0)
                {

                    if (oDsUpdateData != null && oDsUpdateData.Tables.Count > 0 && oDsUpdateData.Tables[0].Rows.Count > 0)
                    {
                        // The original EWI is dropped so EWI_NEW, with NULL replaced by an empty
                        // string, can take its name.
                        oDsUpdateData.Tables[0].Columns.Remove("EWI");
                        oDsUpdateData.Tables[0].Columns["EWI_NEW"].ColumnName = "EWI";
                        oDsUpdateData.AcceptChanges();
                        if (oDsUpdateData != null && oDsUpdateData.Tables.Count > 0 && oDsUpdateData.Tables[0].Rows.Count > 0)
                        {
                            // Rows already marked TO_DROP after staging end the method here with
                            // status 1. The SQL clean-up batch below is then never run for this
                            // load.
                            DataRow[] drTemp = oDsUpdateData.Tables[0].Select("TO_DROP=1");
                            // Returning here also skips the final delete and the column pruning.
                            // This login's staged rows therefore stay in TEMP_UPDATE_TASKS until
                            // the next call's pre-step removes them, and the caller gets every
                            // staging column.
                            if ((drTemp.Length != 0)) return iStatus = 1;
                        }
                    }
                }

                Sql.Clear();
                // Sqllist collects the batch in order. ExecuteSQL runs it only after the last
                // statement has been added.
                Sqllist = new List<string>();
                //---------Genealogy Identifier
                Sqllist.Add("UPDATE TUT SET [Genealogy Identifier] = G.GENO_KEY FROM TEMP_UPDATE_TASKS TUT JOIN GENEALOGY G ON G.GENEALOGY_STRING = TUT.TASK_GENO_KEY");
                //------
                Sql.Clear();
                // B_DUR is 0 when the sheet's contribution equals the value stored for the task
                // and 1 when it differs. Staged rows with no matching task are left untouched.
                Sql.Append(" update TEMP_UPDATE_TASKS set [B_DUR]=0 ");
                // The join with WBS_DETAILS limits this statement and the next one to staged rows
                // whose TASK_ID names a stored task.
                Sql.Append(" from TEMP_UPDATE_TASKS tut INNER JOIN WBS_DETAILS WD ON WD.TASK_ID=TUT.TASK_ID ");
                Sql.Append(" WHERE WD.CONTRIBUTION_TO_PROJECT =TUT.CONTRIBUTION_TO_PROJECT AND tut.LOGIN_ID =N'" + sLogidSql + "' ");
                Sqllist.Add(Sql.ToString());

                Sql.Clear();
                // For example, a task stored with contribution 10 and staged with 12 gets B_DUR 1,
                // while one staged with 10 got 0 from the statement before. A NULL on either side
                // satisfies neither comparison and leaves B_DUR as staged.
                Sql.Append(" update TEMP_UPDATE_TASKS set [B_DUR]=1 ");
                Sql.Append(" from TEMP_UPDATE_TASKS tut INNER JOIN WBS_DETAILS WD ON WD.TASK_ID=TUT.TASK_ID ");
                Sql.Append(" WHERE WD.CONTRIBUTION_TO_PROJECT <>TUT.CONTRIBUTION_TO_PROJECT AND tut.LOGIN_ID =N'" + sLogidSql + "' ");
                Sqllist.Add(Sql.ToString());

                // Every staged row receives the same SET_BUD_AS_WEIGHTAGE value, taken from
                // CONFIG_WBS.
                Sqllist.Add(" UPDATE TEMP_UPDATE_TASKS SET SET_BUD_AS_WEIGHTAGE=(SELECT SET_BUD_AS_WEIGHTAGE FROM CONFIG_WBS) WHERE LOGIN_ID=N'" + sLogidSql + "' ");

                // Missing task IDs are only flagged here. TO_DROP is set by the numeric check
                // further down, which also catches a NULL ID because ISNUMERIC(NULL) is 0.
                Sqllist.Add(" UPDATE TEMP_UPDATE_TASKS SET EWI=ISNULL ( EWI,'')+'Incorrect Task Identifier,Task Identifier not mapped correctly;'  WHERE LOGIN_ID=N'" + sLogidSql + "' AND (TASK_ID IS NULL OR TASK_ID='') ");
               

                Sql.Clear();
                // A rule set name is rejected, and the row marked TO_DROP, when it is not among
                // the rule sets of the orders staged by this login. Blank and null names are not
                // checked.
                Sql.Append(" UPDATE TEMP_UPDATE_TASKS SET EWI=ISNULL ( EWI,'')  + 'Invalid Rule Set name;',TO_DROP=1  where [RuleSet Name]  ");
                // The subquery collects the rule sets of every order that appears among this
                // login's staged rows.
                Sql.Append(" not in (select rule_set_name from ORDER_RULE_SET_MSTR ors inner join TEMP_UPDATE_TASKS  tit ");
                Sql.Append(" on tit.ORDER_ID =ors.ORDER_ID where tit.LOGIN_ID =N'" + sLogidSql + "') and LOGIN_ID=N'" + sLogidSql + "' and [RuleSet Name]<>'' and [RuleSet Name] is not null;");
                Sqllist.Add(Sql.ToString());

                Sql.Clear();
                // STRUCTURE_ID is resolved from SYSTEM_CODE within the order that owns the staged
                // WBS. Unmatched or blank codes leave it unchanged.
                Sql.Append(" UPDATE TEMP_UPDATE_TASKS SET STRUCTURE_ID= V.ORD_SYS_ID  ");
                Sql.Append(" FROM TEMP_UPDATE_TASKS TUT, (SELECT OS.ORD_SYS_ID ,OS.SYSTEM_CODE ");
                Sql.Append(" FROM ORDER_SYSTEM OS ");
                Sql.Append(" INNER JOIN  WBS_HEADER WH ON WH.ORDER_ID =OS.ORDER_ID ");
                // The scalar subquery expects all of this login's staged rows to share one WBS_ID.
                // SQL Server raises an error when a subquery used with = returns more than one
                // value.
                Sql.Append(" WHERE WH.WBS_ID=(SELECT DISTINCT WBS_ID FROM TEMP_UPDATE_TASKS WHERE LOGIN_ID=N'" + sLogidSql + "' ))V WHERE V.SYSTEM_CODE=TUT.SYSTEM_CODE ");
                Sql.Append(" AND TUT.SYSTEM_CODE<>'' AND TUT.SYSTEM_CODE IS NOT NULL and LOGIN_ID=N'" + sLogidSql + "';");
                Sqllist.Add(Sql.ToString());

                Sql.Clear();
                // The team ID is looked up by exact team name. Rows whose name is not found keep
                // whatever WF_TEAM_ID they had.
                Sql.Append(" UPDATE TEMP_UPDATE_TASKS SET TEMP_UPDATE_TASKS.WF_TEAM_ID= WF_TEAM_MST.WF_TEAM_ID  ");
                Sql.Append(" FROM TEMP_UPDATE_TASKS INNER JOIN WF_TEAM_MST ON ");
                // Team names are matched as staged, after the client-side cut at 100 characters.
                Sql.Append(" WF_TEAM_MST.WF_TEAM_NAME=TEMP_UPDATE_TASKS.WF_TEAM_NAME and LOGIN_ID=N'" + sLogidSql + "';");
                Sqllist.Add(Sql.ToString());


                Sql.Clear();
                Sql.Clear();
                // Non-numeric identifiers are flagged and marked TO_DROP, and the message is
                // appended to any earlier ones in EWI.
                Sqllist.Add(" UPDATE TEMP_UPDATE_TASKS SET EWI=ISNULL ( EWI,'')  + 'Task Identifier must be a number ;',TO_DROP=1 WHERE ISNUMERIC(TASK_ID) <>1 and LOGIN_ID= N'" + sLogidSql + "'; ");
                Sql.Clear();
                // For example, two rows that both give task ID 42 each receive the message and
                // TO_DROP. COUNT(TASK_ID) ignores NULLs and blank IDs are excluded, so rows with
                // no ID are never reported as duplicates here.
                Sql.Append(" UPDATE TEMP_UPDATE_TASKS SET EWI=ISNULL ( EWI,'')  + 'Task Identifier cannot be duplicated ;',TO_DROP=1 ");
                // The counting subquery looks only at this login's rows, so another login's
                // staging rows never make an ID a duplicate.
                Sql.Append(" from TEMP_UPDATE_TASKS TUT,(SELECT TASK_ID, COUNT(TASK_ID ) as cnt from  TEMP_UPDATE_TASKS WHERE  LOGIN_ID=N'" + sLogidSql + "' group by TASK_ID ");
                Sql.Append(" having COUNT(TASK_ID )>1)C where c.cnt>1 and C.TASK_ID=TUT.TASK_ID and TUT.TASK_ID<>'' and TUT.TASK_ID is not null ");
                Sql.Append(" and LOGIN_ID=N'" + sLogidSql + "';");

                Sqllist.Add(Sql.ToString());
                Sql.Clear();
                // YES/NO text is turned into 1/0. Any other value is left as typed.
                Sql.Append(" update TEMP_UPDATE_TASKS set IS_CUST_SCH=0 where IS_CUST_SCH='NO' ");
                // Only the exact words are converted, and the comparison follows the database's
                // collation.
                Sql.Append(" AND IS_CUST_SCH <>'' AND IS_CUST_SCH IS NOT NULL AND LOGIN_ID=N'" + sLogidSql + "'; ");
                Sqllist.Add(Sql.ToString());
                Sql.Clear();
                Sql.Append(" update TEMP_UPDATE_TASKS set IS_CUST_SCH=1 where IS_CUST_SCH='YES' ");
                Sql.Append(" AND IS_CUST_SCH <>'' AND IS_CUST_SCH IS NOT NULL AND LOGIN_ID=N'" + sLogidSql + "'; ");
                Sqllist.Add(Sql.ToString());

                // The order of these four statements matters. Anything that is not 0/1/2 or one of
                // the three words becomes -1 first. The words are then mapped to 0, 1 and 2, so
                // values already given as numbers are left unchanged.
                Sqllist.Add(" UPDATE TEMP_UPDATE_TASKS SET [Task Priority]=-1 WHERE  (UPPER([Task Priority])<>'1' AND UPPER([Task Priority])<>'0' AND UPPER([Task Priority])<>'2' AND UPPER([Task Priority])<>'High' AND UPPER([Task Priority])<>'Low' AND UPPER([Task Priority])<>'Medium') AND LOGIN_ID=N'" + sLogidSql + "';");
                // The three word mappings compare UPPER of the value with upper-case words, so
                // "high", "High" and "HIGH" all become 2.
                Sqllist.Add(" UPDATE TEMP_UPDATE_TASKS SET [Task Priority]=0 WHERE UPPER([Task Priority])='LOW' AND LOGIN_ID=N'" + sLogidSql + "';");
                Sqllist.Add(" UPDATE TEMP_UPDATE_TASKS SET [Task Priority]=1 WHERE  UPPER([Task Priority])='MEDIUM' AND LOGIN_ID=N'" + sLogidSql + "';");
                Sqllist.Add(" UPDATE TEMP_UPDATE_TASKS SET [Task Priority]=2 WHERE  UPPER([Task Priority])='HIGH' AND LOGIN_ID=N'" + sLogidSql + "';");

                Sql.Clear();
                // AREACODE_ID is resolved from the AREA_CODE filled in on the client from the area
                // label. The order is matched as well, so a code that exists under another order
                // does not match.
                Sql.Append(" UPDATE TEMP_UPDATE_TASKS SET AREACODE_ID= OA.ORD_AREA_ID FROM TEMP_UPDATE_TASKS TT ");
                Sql.Append(" INNER JOIN ORDER_AREA OA ON OA.ORDER_ID =TT.ORDER_ID AND OA.AREA_CODE = TT.AREA_CODE ");
                // Blank and NULL codes are skipped, so AREACODE_ID keeps its staged value for
                // them.
                Sql.Append(" WHERE TT.AREA_CODE IS NOT NULL  AND TT.AREA_CODE <>'' AND LOGIN_ID=N'" + sLogidSql + "'");
                Sqllist.Add(Sql.ToString());

                Sql.Clear();
                // YES/NO text is turned into 1/0. Any other value is left as typed.
                Sql.Append(" update TEMP_UPDATE_TASKS set IS_MILESTONE=1 where IS_MILESTONE='YES'  ");
                Sql.Append(" AND IS_MILESTONE <>'' AND IS_MILESTONE IS NOT NULL AND LOGIN_ID=N'" + sLogidSql + "'; ");
                Sqllist.Add(Sql.ToString());

                Sql.Clear();
                Sql.Append(" update TEMP_UPDATE_TASKS set IS_MILESTONE=0 where IS_MILESTONE='NO' ");
                Sql.Append(" AND IS_MILESTONE <>'' AND IS_MILESTONE IS NOT NULL AND LOGIN_ID=N'" + sLogidSql + "'; ");
                Sqllist.Add(Sql.ToString());

                Sql.Clear();
                // Blank document numbers become NULL, but only for rows that match an existing
                // task.
                Sql.Append(" UPDATE TEMP_UPDATE_TASKS SET DOC_NO= null ");
                Sql.Append(" FROM TEMP_UPDATE_TASKS T INNER JOIN WBS_DETAILS WD ON T.TASK_ID =WD.TASK_ID ");
                Sql.Append(" WHERE (T.DOC_NO ='' or T.DOC_NO IS NULL)  AND T.LOGIN_ID=N'" + sLogidSql + "'; ");
                Sqllist.Add(Sql.ToString());


                Sql.Clear();
                Sql.Append(" UPDATE TEMP_UPDATE_TASKS SET SHEET_NO= null ");
                Sql.Append(" FROM TEMP_UPDATE_TASKS T INNER JOIN WBS_DETAILS WD ON T.TASK_ID =WD.TASK_ID ");
                Sql.Append(" WHERE (T.SHEET_NO ='' or T.SHEET_NO IS NULL ) AND T.LOGIN_ID=N'" + sLogidSql + "'; ");
                Sqllist.Add(Sql.ToString());


                Sql.Clear();
                Sql.Append(" UPDATE TEMP_UPDATE_TASKS SET VENDOR_DOC_NO= null ");
                Sql.Append(" FROM TEMP_UPDATE_TASKS T INNER JOIN WBS_DETAILS WD ON T.TASK_ID =WD.TASK_ID ");
                Sql.Append(" WHERE (T.VENDOR_DOC_NO ='' or T.VENDOR_DOC_NO IS NULL)  AND T.LOGIN_ID=N'" + sLogidSql + "'; ");
                Sqllist.Add(Sql.ToString());

                Sql.Clear();
                Sql.Append(" UPDATE TEMP_UPDATE_TASKS SET CLIENT_DOC_NO= null ");
                Sql.Append(" FROM TEMP_UPDATE_TASKS T INNER JOIN WBS_DETAILS WD ON T.TASK_ID =WD.TASK_ID ");
                Sql.Append(" WHERE (T.CLIENT_DOC_NO ='' or T.CLIENT_DOC_NO IS NULL)  AND T.LOGIN_ID=N'" + sLogidSql + "'; ");
                Sqllist.Add(Sql.ToString());

                Sql.Clear();
                // This database-side trim runs after the client-side trim, and only for names
                // still over 255 characters.
                Sql.Append(" UPDATE TEMP_UPDATE_TASKS SET TASK_NAME=SUBSTRING(TASK_NAME,0,255) ");
                Sql.Append(" WHERE LEN(TASK_NAME)>255 ");
                Sql.Append(" AND LOGIN_ID=N'" + sLogidSql + "'; ");
                Sqllist.Add(Sql.ToString());

                Sql.Clear();
                Sql.Append(" UPDATE TEMP_UPDATE_TASKS SET TASK_CODE=SUBSTRING(TASK_CODE,0,100) ");
                Sql.Append(" WHERE LEN(TASK_CODE)>100 AND LOGIN_ID=N'" + sLogidSql + "';");
                Sqllist.Add(Sql.ToString());

                Sql.Clear();
                // Remarks are not trimmed on the client. They are only cut here, once staged.
                Sql.Append(" UPDATE TEMP_UPDATE_TASKS SET REMARKS=SUBSTRING(REMARKS,1,2000) ");
                // For example, a 2500-character remark keeps its first 2000 characters.
                Sql.Append(" WHERE LEN(REMARKS)>2000 AND LOGIN_ID=N'" + sLogidSql + "'; ");
                Sqllist.Add(Sql.ToString());

				// This relies on the earlier statement in the same batch that copied
				// SET_BUD_AS_WEIGHTAGE from CONFIG_WBS. The statements run in list order.
				Sqllist.Add(" UPDATE TEMP_UPDATE_TASKS SET CUST_WEIGHTAGE=CONTRIBUTION_TO_PROJECT WHERE [SET_BUD_AS_WEIGHTAGE] =1 ");
                Sql.Clear();
                Sql.Clear();
                // The update is guarded by IF EXISTS, so it runs only when at least one staged
                // genealogy string matches a GENEALOGY row. Tasks whose WBS_DETAILS status is 4
                // never get a document genealogy key.
                Sql.Append(" IF EXISTS (SELECT GENO_KEY FROM GENEALOGY G INNER JOIN TEMP_UPDATE_TASKS TUT ");
                Sql.Append(" ON G.GENEALOGY_STRING =TUT.[Document Genealogy] AND ");
                Sql.Append(" TUT.[Document Genealogy] IS NOT NULL AND TUT.[Document Genealogy] <>''  WHERE TUT.LOGIN_ID =N'" + sLogidSql + "' ) ");
                Sql.Append(" UPDATE TEMP_UPDATE_TASKS SET DOC_GENO_KEY =G.GENO_KEY ");
                Sql.Append(" FROM TEMP_UPDATE_TASKS TUT INNER JOIN GENEALOGY G ON G.GENEALOGY_STRING =TUT.[Document Genealogy] ");
                // Besides the genealogy match, the join with WBS_DETAILS requires the staged
                // TASK_ID to name a stored task.
                Sql.Append(" AND TUT.[Document Genealogy] IS NOT NULL AND TUT.[Document Genealogy] <>'' INNER JOIN WBS_DETAILS WD ON WD.TASK_ID =TUT.TASK_ID WHERE TUT.LOGIN_ID =N'" + sLogidSql + "' AND WD.STATUS <>4 ");
                Sqllist.Add(Sql.ToString());
				
                Sql.Clear();
                // Hybrid maps to the same code as Quantity. The CASE has no ELSE, so any other
                // non-empty text sets PROGRESS_VALUE_TYPE to NULL.
                Sql.Append(" UPDATE TEMP_UPDATE_TASKS SET PROGRESS_VALUE_TYPE = ");
                Sql.Append(" CASE WHEN T.PROGRESS_VALUE_TYPE_STRING = 'Date' THEN 0");
                Sql.Append(" WHEN T.PROGRESS_VALUE_TYPE_STRING = 'Percentage' THEN 1");
                Sql.Append(" WHEN T.PROGRESS_VALUE_TYPE_STRING = 'Quantity' THEN 2");
                Sql.Append(" WHEN T.PROGRESS_VALUE_TYPE_STRING = 'Hybrid' THEN 2");
                Sql.Append(" END");
                Sql.Append(" FROM TEMP_UPDATE_TASKS T");
                Sql.Append(" WHERE ISNULL(T.PROGRESS_VALUE_TYPE_STRING,'') <> '' AND  T.LOGIN_ID=N'" + sLogidSql + "';");
                Sqllist.Add(Sql.ToString());
				
                Sql.Clear();
                // The CASE has no ELSE, so unrecognised text yields NULL. 'Planned and Actual'
                // maps to 0, not 3.
                Sql.Append("  UPDATE TEMP_UPDATE_TASKS SET CONTRIBUTION_TOWARDS = ");
                Sql.Append(" CASE WHEN T.CONTRIBUTION_TOWARDS_STRING = 'Planned' THEN 1 ");
                Sql.Append("  WHEN T.CONTRIBUTION_TOWARDS_STRING = 'Actual' THEN 2 ");
                Sql.Append("  WHEN T.CONTRIBUTION_TOWARDS_STRING = 'Planned and Actual' THEN 0 ");
                Sql.Append(" END ");
                Sql.Append(" FROM TEMP_UPDATE_TASKS T ");
                Sql.Append(" WHERE ISNULL(T.CONTRIBUTION_TOWARDS_STRING,'') <> '' AND  T.LOGIN_ID=N'" + sLogidSql + "';");
                Sqllist.Add(Sql.ToString());
				
                Sql.Clear();
                // Only 'Cumulative' (1) and 'Periodic' (0) are recognised. Other non-empty text
                // becomes NULL.
                Sql.Append("  UPDATE TEMP_UPDATE_TASKS SET BETA_DISTRIBUTION_TYPE = ");
                Sql.Append(" CASE WHEN T.BETA_DISTRIBUTION_TYPE_STRING = 'Cumulative' THEN 1 ");
                Sql.Append("  WHEN T.BETA_DISTRIBUTION_TYPE_STRING = 'Periodic' THEN 0 ");
                Sql.Append(" END ");
                Sql.Append(" FROM TEMP_UPDATE_TASKS T ");
                Sql.Append(" WHERE ISNULL(T.BETA_DISTRIBUTION_TYPE_STRING,'') <> '' AND  T.LOGIN_ID=N'" + sLogidSql + "';");
                Sqllist.Add(Sql.ToString());
				
                Sql.Clear();
                // Only 'Monthly' (1) and 'Weekly' (0) are recognised. Other non-empty text becomes
                // NULL.
                Sql.Append("  UPDATE TEMP_UPDATE_TASKS SET BETA_INTERVAL = ");
                Sql.Append(" CASE WHEN T.BETA_INTERVAL_STRING = 'Monthly' THEN 1 ");
                Sql.Append("  WHEN T.BETA_INTERVAL_STRING = 'Weekly' THEN 0 ");
                Sql.Append(" END ");
                Sql.Append(" FROM TEMP_UPDATE_TASKS T ");
                Sql.Append(" WHERE ISNULL(T.BETA_INTERVAL_STRING,'') <> '' AND  T.LOGIN_ID=N'" + sLogidSql + "';");
                Sqllist.Add(Sql.ToString());

                Sql.Clear();
                Sql.Append("  UPDATE TEMP_UPDATE_TASKS SET UOM = ");
                // The LEFT JOIN keeps rows whose unit text is not in UOM_MSTR. For those rows UOM
                // receives the raw UOM_STRING instead of a code.
                Sql.Append("  ISNULL(UM.UOM_CODE,T.UOM_STRING) FROM TEMP_UPDATE_TASKS T LEFT JOIN UOM_MSTR UM ON UM.UOM = T.UOM_STRING ");
                Sql.Append("  WHERE ISNULL(T.UOM_STRING,'') <> '' AND  T.LOGIN_ID=N'" + sLogidSql + "';");
                Sqllist.Add(Sql.ToString());
				
                // The batch is copied into an array in the order the statements were added. sparam
                // is a same-sized array passed by ref alongside it.
                sInsertQueries = new string[Sqllist.Count];
                Sqllist.CopyTo(sInsertQueries);
                string[] sparam = new string[Sqllist.Count];
                // All statements built above run as one list, in the order they were added.
                // Several depend on earlier ones, for example the priority mapping and the
                // weightage copy.
                iStatus = oTools.ExecuteSQL(oTools.Native, sInsertQueries, ref sparam, ref sErr);

                // Only a positive status leads to the re-read. Otherwise the else branch throws
                // sErr and the catch returns -1, which leaves the staged rows in place until the
                // next call.
                if (iStatus > 0)
                {
                    sGetTaskAvailable = new string[1];

                    sGetTaskAvailable[0] = "*,SELECT *,CASE WHEN  EWI is null THEN '' ELSE EWI END AS EWI_NEW FROM TEMP_UPDATE_TASKS WHERE LOGIN_ID=N'" + sLogidSql + "' order by SLNO ";
                    // The second re-read replaces oDsUpdateData again. It now carries the IDs,
                    // codes and messages the batch wrote.
                    iStatus = oTools.GetData(oTools.Native, sGetTaskAvailable, ref oDsUpdateData, ref sErr);

                    if (oDsUpdateData != null && oDsUpdateData.Tables.Count > 0 && oDsUpdateData.Tables[0].Rows.Count > 0)
                    {
                        // The same swap as after the first re-read, so EWI again holds text
                        // instead of NULL.
                        oDsUpdateData.Tables[0].Columns.Remove("EWI");
                        oDsUpdateData.Tables[0].Columns["EWI_NEW"].ColumnName = "EWI";
                        // The label column is rebuilt from AREA_DESC and AREA_CODE. It shows
                        // "desc(code)" when both are set, only the code when the description is
                        // empty, and stays empty otherwise.
                        if (!oDsUpdateData.Tables[0].Columns.Contains("AREA_DESCRIPTION(AREA_CODE)"))
                        {
                            oDsUpdateData.Tables[0].Columns.Add("AREA_DESCRIPTION(AREA_CODE)");
                            foreach (DataRow dr1 in oDsUpdateData.Tables[0].Rows)
                            {
                                // Both parts must be non-empty for the combined label. A
                                // description without a code gives no label.
                                if (dr1["AREA_DESC"].ToString() != "" && dr1["AREA_CODE"].ToString() != "")
                                {
                                    // For example, AREA_DESC "Pump House" and AREA_CODE "PH1" give
                                    // "Pump House(PH1)", the same shape the sheet uses.
                                    dr1["AREA_DESCRIPTION(AREA_CODE)"] = dr1["AREA_DESC"].ToString() + "(" + dr1["AREA_CODE"].ToString() + ")";
                                }
                                else if (dr1["AREA_CODE"].ToString()!="")
                                    dr1["AREA_DESCRIPTION(AREA_CODE)"] = dr1["AREA_CODE"].ToString();
                            }
                        }

                        oDsUpdateData.AcceptChanges();

                        // The re-read from TEMP_UPDATE_TASKS returns every staging column. Only
                        // the columns the caller sent in survive, plus the derived ID and code
                        // columns listed below that later steps need. Any other column is dropped.
                        for (int i = 0; i < oDsUpdateData.Tables[0].Columns.Count; i++)
                        {
                            // A column the snapshot already had, such as EWI or the area label
                            // when the data carried them, is kept whatever its name.
                            if (oDsCopy.Tables[0].Columns.Contains(oDsUpdateData.Tables[0].Columns[i].ColumnName))
                            {
                                continue;
                            }
                            else
                            {
                                if (oDsUpdateData.Tables[0].Columns[i].ColumnName == "WF_TEAM_ID")
                                    continue;
                                if (oDsUpdateData.Tables[0].Columns[i].ColumnName == "STRUCTURE_ID")
                                    continue;
                                if (oDsUpdateData.Tables[0].Columns[i].ColumnName == "TO_DROP")
                                    continue;
                                if (oDsUpdateData.Tables[0].Columns[i].ColumnName == "SET_BUD_AS_WEIGHTAGE")
                                    continue;

                                if (oDsUpdateData.Tables[0].Columns[i].ColumnName == "AREACODE_ID")
                                    continue;

                                if (oDsUpdateData.Tables[0].Columns[i].ColumnName == "LAST_EDITED_BY")
                                    continue;

                                if (oDsUpdateData.Tables[0].Columns[i].ColumnName == "LAST_EDITED_ON")
                                    continue;
                                if (oDsUpdateData.Tables[0].Columns[i].ColumnName == "DOC_GENO_KEY")
                                    continue;
                                if (oDsUpdateData.Tables[0].Columns[i].ColumnName == "UOM")
                                    continue;
                                if (oDsUpdateData.Tables[0].Columns[i].ColumnName == "CONTRIBUTION_TOWARDS")
                                    continue;
                                if (oDsUpdateData.Tables[0].Columns[i].ColumnName == "PROGRESS_VALUE_TYPE")
                                    continue;
                                if (oDsUpdateData.Tables[0].Columns[i].ColumnName == "ALPHA_VALUE")
                                    continue;
                                if (oDsUpdateData.Tables[0].Columns[i].ColumnName == "BETA_VALUE")
                                    continue;
                                if (oDsUpdateData.Tables[0].Columns[i].ColumnName == "BETA_DISTRIBUTION_TYPE")
                                    continue;
                                if (oDsUpdateData.Tables[0].Columns[i].ColumnName == "BETA_INTERVAL")
                                    continue;

                                // PARENT_ID is kept only when package-based progress is off, the
                                // only case in which parent WBS codes are mapped to it.
                                // Otherwise it is dropped with the other staging-only columns.
                                if (iPackageBasedProgress == 0 && oDsUpdateData.Tables[0].Columns[i].ColumnName == "PARENT_ID")
                                    continue;

                                oDsUpdateData.Tables[0].Columns.Remove(oDsUpdateData.Tables[0].Columns[i].ColumnName);
                                // Removing a column shifts the later columns down by one. Stepping
                                // the index back makes sure the column that moved into this slot
                                // is still examined.
                                i--;
                            }
                        }
                    }

                    // Fresh arrays for the final delete. sInsertQueries now serves as the by-ref
                    // argument of ExecuteSQL.
                    sGetTaskAvailable = new string[1];
                    sInsertQueries = new string[1];
                    // This login's staging rows are removed once the checked rows have been read
                    // back into memory.
                    sGetTaskAvailable[0] = "Delete from TEMP_UPDATE_TASKS where LOGIN_ID=N'" + sLogidSql + "'";
                    // The status of this delete becomes the method's result.
                    iStatus = oTools.ExecuteSQL(oTools.Native, sGetTaskAvailable, ref sInsertQueries, ref sErr);
                    // If the re-read produced no rows, the caller gets the pre-staging snapshot
                    // instead of an empty set.
                    if (!(oDsUpdateData != null && oDsUpdateData.Tables.Count != 0) || oDsUpdateData.Tables[0].Rows.Count == 0)
                        oDsUpdateData = oDsCopy;
                }
                else
                    throw new Exception(sErr);

                // On this path the result is the status of the final staging delete. Other exits
                // give 1 from the TO_DROP shortcut and -1 from the lookups or the catch.
                return iStatus;
            }
            #endregion

            catch (Exception ex)
            {
                // Any failure is reported through sErr with -1 as the result. Logging errors are
                // swallowed, so a logging failure cannot hide the original message.
                sErr = ex.Message;
                try
                {
                    // The log entry gets the full exception text and its message, with an empty
                    // method name.
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "WbsTools", "ImportWizard");
                
                }
                catch 
                {
                }
                // -1 is the failure result on every path through the catch.
                return -1;
            }
            finally
            {
                // These references are cleared after both a normal return and a failure. The ref
                // parameter oDsUpdateData is not touched, so the caller keeps whatever it was last
                // set to.
                Sql = null;
                Sqllist = null;
                sGetTaskAvailable = null;
                sInsertQueries = null;
                dr = null;
                sApprCode = null;
                oDsProjectInfo = null;
            }
        }
        #endregion

        #region ++++++++++++++++++++++ function 10/------>  BulkImportValidations ++++++++++++++++++++++
        /// <summary>
        /// Checks the task rows of an Excel bulk import on the server, as BulkUpdateValidations
        /// does for an update: the rows (WRENCH_EXCEL_TASK, "\W" columns) are staged in
        /// TEMP_IMPORT_TASK under this session's sLogid, where SQL resolves the sheet's texts to
        /// the ids the import needs (task, document and part genealogy, workflow teams, system
        /// code, area, rule set, unit, progress settings, internal status) and appends a text
        /// ending in ';' to IS_ERROR for each one it cannot resolve, and to IS_WARNING for each
        /// client or vendor document number used twice. roDsTasks comes back as the staged rows,
        /// read back under the staging table's column names (no "\W"), in SL_NO order; the
        /// staged rows are then removed. Returns 1, or -1 with rsErr.
        /// </summary>
        /// <param name="roDsTasks">In: a copy of the task sheet. Out: the checked rows.</param>
        /// <param name="rsErr">Error description on failure.</param>
        /// <param name="viOrderId">Project of the WBS, whose systems, areas and rule sets apply.</param>
        /// <param name="viWbsId">WBS imported into, whose tasks' document numbers count as taken.</param>
        /// <returns>1 on success, -1 on failure.</returns>
        public int BulkImportValidations(ref DataSet roDsTasks, ref string rsErr, int viOrderId, int viWbsId)
        {
            // The session's staged rows, as the condition of every statement below. Quotes are
            // doubled once here, as in BulkUpdateValidations.
            string sRowsSql = " LOGIN_ID=N'" + oTools.CompileSQL(sLogid) + "' ";
            // A row counts as a document task when the first non-blank character of
            // IS_DOCUMENTTASK is Y in either case, so " yes" and "Y" qualify while "No" and NULL
            // do not. The condition refers to the alias T, so it works only in statements that
            // alias TEMP_IMPORT_TASK as T.
            string sIsDocumentTaskSql = " UPPER(LEFT(LTRIM(ISNULL(T.IS_DOCUMENTTASK,'')),1))='Y' ";
            // One one-element array is reused for the pre-copy delete, the read-back and the final
            // delete.
            string[] sStagingSql = new string[1];
            // Passed by ref to each ExecuteSQL call.
            string[] sResults = null;
            List<string> oSqlList = new List<string>();
            DataTable oDtTasks;
            try
            {
                // The sheet must be the first table. A set with no table throws here, and the
                // method returns -1.
                oDtTasks = roDsTasks.Tables[0];
                // The ids are what this check works out: those left from an earlier run (the
                // wizard merges them into its rows) are dropped, so that a text edited since is
                // resolved anew or reported.
                foreach (string sIdColumn in new string[] { "GENO_KEY", "DOC_GENO_KEY", "PART_GENO_KEY", "WF_TEAM_ID", "DOC_WF_TEAM_ID", "STRUCTURE_ID", "AREACODE_ID", "RULE_SET_ID", "UOM", "CONTRIBUTION_TOWARDS", "PROGRESS_VALUE_TYPE", "TASK_STATUS_INTERNAL" })
                {
                    // A column is removed only when present, so a sheet without these ids passes
                    // unchanged.
                    if (oDtTasks.Columns.Contains(sIdColumn)) oDtTasks.Columns.Remove(sIdColumn);
                }
                // The sheet's fields go to the staging columns of the same name without the "\W"
                // suffix; ValidateTasks gives the checked ones their suffix back.
                foreach (DataColumn oColumn in oDtTasks.Columns.Cast<DataColumn>().ToList())
                {
                    // The suffix is the two characters backslash and W, so "REMARKS\W" becomes
                    // "REMARKS" by dropping its last two characters.
                    if (oColumn.ColumnName.EndsWith("\\W"))
                        oColumn.ColumnName = oColumn.ColumnName.Substring(0, oColumn.ColumnName.Length - 2);
                }

                // Brings the rows into TEMP_IMPORT_TASK's columns, with LOGIN_ID, LOGIN_NAME,
                // WBS_ID and PROJECT_ID added.
                if (CreateDatasetForBulkImport(ref roDsTasks, ref rsErr, viOrderId, viWbsId) < 1)
                    throw new Exception(rsErr);

                // The session's rows of an earlier run are cleared before the copy.
                sStagingSql[0] = "DELETE FROM TEMP_IMPORT_TASK WHERE" + sRowsSql;
                // BulkCopy must return exactly 1. The extra argument is a fresh one-element array.
                if (oTools.BulkCopy(roDsTasks, sStagingSql, new string[1], "TEMP_IMPORT_TASK", ref rsErr) != 1)
                    throw new Exception(rsErr);

                // Task status: blank is Unscheduled; the text gives the stored two-letter code
                // (GetTaskStatus, frmImportWizard.MasterValidation.cs:180-221); a text naming no status is an error.
                oSqlList.Add(" UPDATE TEMP_IMPORT_TASK SET TASK_STATUS='UNSCHEDULED' WHERE ISNULL(LTRIM(RTRIM(TASK_STATUS)),'')='' AND" + sRowsSql);
                // The CASE has no ELSE, so any text other than the six listed names, for example
                // "Done", leaves TASK_STATUS_INTERNAL NULL. Case and surrounding spaces do not
                // matter.
                oSqlList.Add(" UPDATE TEMP_IMPORT_TASK SET TASK_STATUS_INTERNAL= CASE UPPER(LTRIM(RTRIM(TASK_STATUS))) " +
                             " WHEN 'UNSCHEDULED' THEN 'CR' WHEN 'SCHEDULED' THEN 'AP' WHEN 'WIP' THEN 'WI' WHEN 'WORK IN PROGRESS' THEN 'WI' " +
                             " WHEN 'ISSUED' THEN 'RE' WHEN 'COMPLETED' THEN 'CO' END WHERE" + sRowsSql);
                // Since the blank case was filled in first, this message reaches only unrecognised
                // status texts.
                oSqlList.Add(" UPDATE TEMP_IMPORT_TASK SET IS_ERROR=ISNULL(IS_ERROR,'')+'Task status not specified/invalid;' WHERE TASK_STATUS_INTERNAL IS NULL AND" + sRowsSql);

                // Genealogies: the task's is required; document and part genealogies are checked
                // only when given. Texts are compared trimmed, as the MS Project path does
                // (frmImportWizard.MasterValidation.cs:140-162).
                oSqlList.Add(" UPDATE T SET GENO_KEY=G.GENO_KEY FROM TEMP_IMPORT_TASK T INNER JOIN GENEALOGY G " +
                             " ON LTRIM(RTRIM(G.GENEALOGY_STRING))=LTRIM(RTRIM(T.TASK_GENEALOGY)) AND G.OBJECT=1 AND G.LEVEL_NUMBER>=0 WHERE T." + sRowsSql.Trim());
                // There is no blank exemption here. A row without a task genealogy gets this
                // message too, because the task genealogy is required.
                oSqlList.Add(" UPDATE TEMP_IMPORT_TASK SET IS_ERROR=ISNULL(IS_ERROR,'')+'Invalid Task Genealogy;' WHERE GENO_KEY IS NULL AND" + sRowsSql);
                // Document genealogies are matched among GENEALOGY rows with OBJECT 0.
                oSqlList.Add(" UPDATE T SET DOC_GENO_KEY=G.GENO_KEY FROM TEMP_IMPORT_TASK T INNER JOIN GENEALOGY G " +
                             " ON LTRIM(RTRIM(G.GENEALOGY_STRING))=LTRIM(RTRIM(T.DOCUMENT_GENEALOGY)) AND G.OBJECT=0 AND G.LEVEL_NUMBER>=0 WHERE T." + sRowsSql.Trim());
                // A blank document genealogy is allowed. Only a given text that found no key is
                // reported.
                oSqlList.Add(" UPDATE TEMP_IMPORT_TASK SET IS_ERROR=ISNULL(IS_ERROR,'')+'Invalid Document Genealogy assigned in the task field;' " +
                             " WHERE ISNULL(LTRIM(RTRIM(DOCUMENT_GENEALOGY)),'')<>'' AND DOC_GENO_KEY IS NULL AND" + sRowsSql);
                // Part genealogies use GENEALOGY rows with OBJECT 2 and, like document
                // genealogies, they are optional.
                oSqlList.Add(" UPDATE T SET PART_GENO_KEY=G.GENO_KEY FROM TEMP_IMPORT_TASK T INNER JOIN GENEALOGY G " +
                             " ON LTRIM(RTRIM(G.GENEALOGY_STRING))=LTRIM(RTRIM(T.PART_GENEALOGY)) AND G.OBJECT=2 AND G.LEVEL_NUMBER>=0 WHERE T." + sRowsSql.Trim());
                oSqlList.Add(" UPDATE TEMP_IMPORT_TASK SET IS_ERROR=ISNULL(IS_ERROR,'')+'Invalid Part Genealogy;' " +
                             " WHERE ISNULL(LTRIM(RTRIM(PART_GENEALOGY)),'')<>'' AND PART_GENO_KEY IS NULL AND" + sRowsSql);

                // Workflow teams by name, active ones only. A task that is not a document task
                // may not take a team with a client comment stage (stage type 2 or 3), as in
                // ValidateTaskUsingTaskType (frmImportWizard.MasterClones.cs:459-485); a document team may
                // be any active team.
                oSqlList.Add(" UPDATE T SET WF_TEAM_ID=W.WF_TEAM_ID FROM TEMP_IMPORT_TASK T INNER JOIN WF_TEAM_MST W " +
                             " ON W.WF_TEAM_NAME=LTRIM(RTRIM(T.WF_TEAM_NAME)) AND W.STATUS=1 WHERE T." + sRowsSql.Trim() + " AND (" + sIsDocumentTaskSql +
                             " OR W.WF_TEAM_ID NOT IN (SELECT WF_TEAM_ID FROM WF_TEAM_STAGE_DET WHERE STAGE_TYPE=2 OR STAGE_TYPE=3))");
                // One message covers an unknown or inactive team name as well as a team refused
                // for a non-document task, because both leave WF_TEAM_ID NULL.
                oSqlList.Add(" UPDATE TEMP_IMPORT_TASK SET IS_ERROR=ISNULL(IS_ERROR,'')+'Invalid work flow team name or workflows with Client Comment stage is assigned to non document task;' " +
                             " WHERE ISNULL(LTRIM(RTRIM(WF_TEAM_NAME)),'')<>'' AND WF_TEAM_ID IS NULL AND" + sRowsSql);
                // The document team has no stage-type condition. Only the name and the active
                // status count.
                oSqlList.Add(" UPDATE T SET DOC_WF_TEAM_ID=W.WF_TEAM_ID FROM TEMP_IMPORT_TASK T INNER JOIN WF_TEAM_MST W " +
                             " ON W.WF_TEAM_NAME=LTRIM(RTRIM(T.DOC_WF_TEAM_NAME)) AND W.STATUS=1 WHERE T." + sRowsSql.Trim());
                oSqlList.Add(" UPDATE TEMP_IMPORT_TASK SET IS_ERROR=ISNULL(IS_ERROR,'')+'Invalid Document work flow team name;' " +
                             " WHERE ISNULL(LTRIM(RTRIM(DOC_WF_TEAM_NAME)),'')<>'' AND DOC_WF_TEAM_ID IS NULL AND" + sRowsSql);

                // System code, area code and rule set name are the project's own.
                oSqlList.Add(" UPDATE T SET STRUCTURE_ID=OS.ORD_SYS_ID FROM TEMP_IMPORT_TASK T INNER JOIN ORDER_SYSTEM OS " +
                             " ON OS.SYSTEM_CODE=LTRIM(RTRIM(T.PART_GROUP_CODE)) AND OS.ORDER_ID=" + viOrderId + " WHERE T." + sRowsSql.Trim());
                oSqlList.Add(" UPDATE TEMP_IMPORT_TASK SET IS_ERROR=ISNULL(IS_ERROR,'')+'Invalid System Code;' " +
                             " WHERE ISNULL(LTRIM(RTRIM(PART_GROUP_CODE)),'')<>'' AND STRUCTURE_ID IS NULL AND" + sRowsSql);
                // FillTaskList has already turned an area's "description(code)" into its code.
                oSqlList.Add(" UPDATE T SET AREACODE_ID=OA.ORD_AREA_ID FROM TEMP_IMPORT_TASK T INNER JOIN ORDER_AREA OA " +
                             " ON OA.AREA_CODE=LTRIM(RTRIM(T.AREA_CODE)) AND OA.ORDER_ID=" + viOrderId + " WHERE T." + sRowsSql.Trim());
                oSqlList.Add(" UPDATE TEMP_IMPORT_TASK SET IS_ERROR=ISNULL(IS_ERROR,'')+'Invalid Area Code;' " +
                             " WHERE ISNULL(LTRIM(RTRIM(AREA_CODE)),'')<>'' AND AREACODE_ID IS NULL AND" + sRowsSql);
                // Rule set names must exist for viOrderId and are compared after the sheet's text
                // is trimmed.
                oSqlList.Add(" UPDATE T SET RULE_SET_ID=RS.RULE_SET_ID FROM TEMP_IMPORT_TASK T INNER JOIN ORDER_RULE_SET_MSTR RS " +
                             " ON RS.RULE_SET_NAME=LTRIM(RTRIM(T.RULE_SET_NAME)) AND RS.ORDER_ID=" + viOrderId + " WHERE T." + sRowsSql.Trim());
                oSqlList.Add(" UPDATE TEMP_IMPORT_TASK SET IS_ERROR=ISNULL(IS_ERROR,'')+'Invalid Rule Set name;' " +
                             " WHERE ISNULL(LTRIM(RTRIM(RULE_SET_NAME)),'')<>'' AND RULE_SET_ID IS NULL AND" + sRowsSql);

                // A document task's approval requirement code must be a known one
                // (ValidateApprReqCode, frmImportWizard.MasterClones.cs:384-403).
                oSqlList.Add(" UPDATE T SET IS_ERROR=ISNULL(T.IS_ERROR,'')+'Invalid Approval Requirement Code;' FROM TEMP_IMPORT_TASK T " +
                             " WHERE ISNULL(LTRIM(RTRIM(T.APR_REQ_CODE)),'')<>'' AND" + sIsDocumentTaskSql + "AND T." + sRowsSql.Trim() +
                             " AND LTRIM(RTRIM(T.APR_REQ_CODE)) NOT IN (SELECT APR_REQ_CODE FROM DOC_APR_REQ_CODES_MSTR WHERE APR_REQ_CODE IS NOT NULL)");

                // Unit, progress contribution and progress capture, mapped as the update maps
                // them (BulkUpdateValidations above): an unknown unit keeps its text.
                oSqlList.Add(" UPDATE TEMP_IMPORT_TASK SET UOM=ISNULL(UM.UOM_CODE,T.UOM_STRING) FROM TEMP_IMPORT_TASK T LEFT JOIN UOM_MSTR UM ON UM.UOM=T.UOM_STRING " +
                             " WHERE ISNULL(T.UOM_STRING,'')<>'' AND T." + sRowsSql.Trim());
                // Unrecognised contribution text gives NULL, as the CASE has no ELSE. 'Planned and
                // Actual' maps to 0.
                oSqlList.Add(" UPDATE TEMP_IMPORT_TASK SET CONTRIBUTION_TOWARDS= CASE WHEN T.CONTRIBUTION_TOWARDS_STRING='Planned' THEN 1 " +
                             " WHEN T.CONTRIBUTION_TOWARDS_STRING='Actual' THEN 2 WHEN T.CONTRIBUTION_TOWARDS_STRING='Planned and Actual' THEN 0 END " +
                             " FROM TEMP_IMPORT_TASK T WHERE ISNULL(T.CONTRIBUTION_TOWARDS_STRING,'')<>'' AND T." + sRowsSql.Trim());
                // Date, Percentage and Quantity map to 0, 1 and 2, Hybrid also maps to 2, and any
                // other non-empty text becomes NULL.
                oSqlList.Add(" UPDATE TEMP_IMPORT_TASK SET PROGRESS_VALUE_TYPE= CASE WHEN T.PROGRESS_VALUE_TYPE_STRING='Date' THEN 0 " +
                             " WHEN T.PROGRESS_VALUE_TYPE_STRING='Percentage' THEN 1 WHEN T.PROGRESS_VALUE_TYPE_STRING='Quantity' THEN 2 " +
                             " WHEN T.PROGRESS_VALUE_TYPE_STRING='Hybrid' THEN 2 END " +
                             " FROM TEMP_IMPORT_TASK T WHERE ISNULL(T.PROGRESS_VALUE_TYPE_STRING,'')<>'' AND T." + sRowsSql.Trim());

                // Weightage and contribution ranges of the MS Project path
                // (frmImportWizard.MasterValidation.cs:318-350); a blank weightage counts 1.
                oSqlList.Add(" UPDATE TEMP_IMPORT_TASK SET IS_ERROR=ISNULL(IS_ERROR,'')+'Customer Weightage factor must be between 1 - 99999;' " +
                             " WHERE (CUST_WEIGHTAGE<=0 OR CUST_WEIGHTAGE>99999) AND" + sRowsSql);
                // This default runs after the range check, so a blank weightage is never reported.
                oSqlList.Add(" UPDATE TEMP_IMPORT_TASK SET CUST_WEIGHTAGE=1 WHERE CUST_WEIGHTAGE IS NULL AND" + sRowsSql);
                // Negative values and values above 9999999 are reported. NULL passes, because both
                // comparisons are unknown for it.
                oSqlList.Add(" UPDATE TEMP_IMPORT_TASK SET IS_ERROR=ISNULL(IS_ERROR,'')+'Contribution to Project must be between 0-9999999;' " +
                             " WHERE (CONTRIBUTION_TO_PROJECT<0 OR CONTRIBUTION_TO_PROJECT>9999999) AND" + sRowsSql);

                // A client or vendor document number used by another row of the sheet, or by a
                // task of the WBS, is a warning (the texts of frmExportToWBS.ValidateMapping.cs:1670-1767).
                foreach (string[] sDocNo in new string[][] { new string[] { "CLIENT_DOC_NO", "Client", "with other task in WBS(existing task);" },
                                                             new string[] { "VENDOR_DOC_NO", "Vendor", "with the exisitng task in WBS;" } })
                {
                    // Every row sharing a number gets the warning. For example, two rows with
                    // client document number CD-7 are both warned. Blank numbers are never
                    // compared.
                    oSqlList.Add(" UPDATE TEMP_IMPORT_TASK SET IS_WARNING=ISNULL(IS_WARNING,'')+'" + sDocNo[1] + " Document Number is duplicated within the import values (in excel);' " +
                                 " WHERE ISNULL(" + sDocNo[0] + ",'')<>'' AND" + sRowsSql + "AND " + sDocNo[0] + " IN (SELECT " + sDocNo[0] +
                                 " FROM TEMP_IMPORT_TASK WHERE" + sRowsSql + "GROUP BY " + sDocNo[0] + " HAVING COUNT(*)>1)");
                    // The subquery reads the WBS's own tasks and skips NULL numbers. These checks
                    // write only to IS_WARNING and leave IS_ERROR unchanged.
                    oSqlList.Add(" UPDATE TEMP_IMPORT_TASK SET IS_WARNING=ISNULL(IS_WARNING,'')+'" + sDocNo[1] + " Document Number is duplicated " + sDocNo[2] + "' " +
                                 " WHERE ISNULL(" + sDocNo[0] + ",'')<>'' AND" + sRowsSql + "AND " + sDocNo[0] + " IN (SELECT " + sDocNo[0] +
                                 " FROM WBS_DETAILS WHERE WBS_ID=" + viWbsId + " AND " + sDocNo[0] + " IS NOT NULL)");
                }

                // The statements run in list order as one unit: the error checks rely on the
                // resolutions before them.
                if (oTools.ExecuteSQL(oTools.Native, oSqlList.ToArray(), ref sResults, ref rsErr) != 1)
                    throw new Exception(rsErr);

                // SELECT * returns the staging table's column names, without the "\W" suffix.
                sStagingSql[0] = "*,SELECT * FROM TEMP_IMPORT_TASK WHERE" + sRowsSql + "ORDER BY SL_NO";
                // GetData replaces the caller's DataSet with the checked rows.
                if (oTools.GetData(oTools.Native, sStagingSql, ref roDsTasks, ref rsErr) != 1)
                    throw new Exception(rsErr);

                // The checked rows are in memory now; the session's staged rows are removed.
                sStagingSql[0] = "DELETE FROM TEMP_IMPORT_TASK WHERE" + sRowsSql;
                // A failing delete also makes the method fail, even though the rows have already
                // been read back.
                if (oTools.ExecuteSQL(oTools.Native, sStagingSql, ref sResults, ref rsErr) != 1)
                    throw new Exception(rsErr);

                // 1 is the only success value.
                return 1;
            }
            catch (Exception ex)
            {
                // Any failure, including a failed copy or delete, ends here with rsErr set to the
                // exception's message. When the failure comes after BulkCopy, the staged rows stay
                // until the next call's pre-copy delete.
                rsErr = ex.Message;
                try
                {
                    // The log entry names the method. A failing ErrorLog call is swallowed, so
                    // rsErr keeps the original message.
                    oTools.ErrorLog(ex.ToString(), ex.Message, "BulkImportValidations", "WBSTools", "ImportWizard");
                }
                catch
                {
                }
                // -1 is the only failure value.
                return -1;
            }
            finally
            {
                // The locals are cleared on every exit. roDsTasks keeps whatever was last assigned
                // to it.
                oSqlList = null;
                sStagingSql = null;
                sResults = null;
                oDtTasks = null;
            }
        }
        #endregion
    }
}
