/*
 * Turns imported task rows into new rows of the TASKS table, mapping spreadsheet text onto stored
 * codes, flags, dates and numbers. Before the loop it reads the order's start date with one query
 * through oTools.GetData, and uses it to adjust start dates that fall at midnight on that day. The
 * loop then fills every TASKS column of each new row, reading the source row, the document table
 * for HAS_DOCUMENT, and form fields such as WbsId, oImportFileType and the parent-task level. Some
 * cases read columns already written to the new row, so the order of the TASKS columns matters.
 * The serial counter is passed by reference, so numbering carries over between calls, and each
 * added row is accepted at once.
 */
#region NameSpaces

using System;
using System.Data;
using System.Windows.Forms;

using SpreadsheetGear;
using SpreadsheetGear.Data;

using WMsg;
using WSecurity;
using Search;
using Workflow;
using LevelManager;


using DevExpress.XtraGrid.Columns;
using DevExpress.XtraWizard;
#endregion

namespace ImportWizard
{
    #region Class

    public partial class frmImportWizard : Form
    {
        #region Methods

        #region Private

        /// <summary>
        /// To add a new row to the task dataset.
        /// </summary>
        /// <param name="oDsSource">dataset.</param>
        /// <param name="oDtNewTasks">datatable of source.</param>
        /// <param name="oDtNewDocs">datatable of document.</param>
        /// <param name="iSerialNo">Serial no of the task.</param>
        private void AddNewTaskRow(ref DataSet oDsSource, DataTable oDtNewTasks, DataTable oDtNewDocs, ref Int32 iSerialNo)
        {
            // Builds one TASKS row for each row of oDtNewTasks. Target columns are walked in TASKS
            // column order, and each column name picks how its value is filled. Source columns
            // whose names end in "\W" hold the mapped values from the import sheet. Plain-named
            // source columns hold values the wizard has already worked out, such as TASK_ID,
            // GENO_KEY and HAS_ATTACHMENTS. Any exception stops the loop and is passed on to the
            // caller, which stops the import.
            Int32 iLevel = 0, iLengthIsLevel = 0;
            // Scratch text shared by the STATUS, PRIORITY, STATUS_UPDATE_METHOD, DOC_ORGIN_CODE,
            // BETA_* and TASK_LEVEL cases; each case overwrites it before reading it, so no value
            // carries from one column to the next.
            string sStatus = "";
            DataRow oDrNewRow;
            // Receives the document rows that match the current task in the HAS_DOCUMENT case;
            // only their count is kept.
            DataRow[] dr = null;
            string sValue;
            string[] NameCode;
            // Only the out target of decimal.TryParse, used to check that text is numeric; the
            // numeric cases store the original source cell, never this parsed value.
            decimal num = 0;
            // Holds the source column name that the BETA_INTERVAL and BETA_DISTRIBUTION_TYPE cases
            // read from, chosen freshly for each of those columns.
            string columnname = string.Empty;
            try
            {
                #region Get Milestone Start Date
                // GetData returns 1 on success, as the check below expects; any other result
                // leaves the order start date at its default.
                Int32 iResult = -1;
                string[] sRetValues = new string[1];
                string sStatusMsg = string.Empty;
                DataSet oDsMileStone = new DataSet();
                DateTime dtMilestoneStartDate = new DateTime();
                // One request string for GetData, built by appending the current iOrderId to the
                // query text.
                sRetValues[0] = "*,SELECT START_DATE FROM ORDER_MASTER WHERE ORDER_ID=" + iOrderId;
                // The status message is filled by GetData but not read afterwards, so a failed
                // lookup is silent and only changes how start dates are adjusted.
                iResult = oTools.GetData(oTools.Native, sRetValues, ref oDsMileStone, ref sStatusMsg);
                // If the query fails or returns no row, dtMilestoneStartDate stays at
                // DateTime.MinValue, and the midnight comparison in the start-date cases then
                // matches only a source date on that same day.
                if (iResult == 1 && oDsMileStone != null && oDsMileStone.Tables.Count > 0 && oDsMileStone.Tables[0].Rows.Count > 0)
                {
                    // TryParse is used so that an unreadable START_DATE also leaves
                    // DateTime.MinValue rather than throwing.
                    DateTime.TryParse(oDsMileStone.Tables[0].Rows[0]["START_DATE"].ToString(), out dtMilestoneStartDate);
                }
                #endregion



                // Commits any pending changes in every table of oDsSource before new rows are
                // added, so the dataset starts the loop with no rows marked as changed.
                oDsSource.AcceptChanges();
                // One target row per source row; with no source rows the method only runs the
                // start-date query and the AcceptChanges call above.
                for (int iCtrl = 0; iCtrl < oDtNewTasks.Rows.Count; iCtrl++)
                {
                    #region Adding a new Task Row

                    // NewRow creates a detached row carrying the table's column defaults; any
                    // column a case below leaves untouched keeps that default when the row is
                    // added.
                    oDrNewRow = oDsSource.Tables["TASKS"].NewRow();
                    // Columns are filled in TASKS order. WF_TEAM_NAME, DOC_WF_TEAM_NAME and
                    // DOC_GENEALOGY read values already written to oDrNewRow, so their source
                    // columns must come earlier in this order to be seen as filled.
                    for (int iFld = 0; iFld < oDsSource.Tables["TASKS"].Columns.Count; iFld++)
                    {
                        string sKey = string.Empty;
                        sKey = oDsSource.Tables["TASKS"].Columns[iFld].ColumnName;

                        // When the source has no RULE_SET_ID column, the target column is skipped
                        // and keeps its NewRow default.
                        if (sKey == "RULE_SET_ID" && !oDtNewTasks.Columns.Contains(sKey))
                        { continue; }

                        switch (sKey)
                        {
                            // These ids are copied unchanged from plain source columns when
                            // present; a missing source column leaves the target at its default.
                            case "TASK_ID":
                            case "PARENT_ID":
                            case "TASK_CAT_ID":
                            case "WF_TEAM_ID":
                            case "DOC_WF_TEAM_ID":
                            case "AREACODE_ID":
                            case "RULE_SET_ID":
                                if (oDtNewTasks.Columns.Contains(sKey))
                                {
                                    oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl][sKey];
                                }
                                break;

                            case "SYSTEM_ID":
                                // The STRUCTURE_ID source column must exist. SYSTEM_ID is set only
                                // when that value is non-empty and oTools.ConvertToInt gives a
                                // non-zero number, so "0" or an empty cell leaves SYSTEM_ID at its
                                // default.
                                if (oDtNewTasks.Rows[iCtrl]["STRUCTURE_ID"].ToString() != "")
                                    if (oTools.ConvertToInt(oDtNewTasks.Rows[iCtrl]["STRUCTURE_ID"].ToString()) != 0)
                                        oDrNewRow["SYSTEM_ID"] = oDtNewTasks.Rows[iCtrl]["STRUCTURE_ID"];
                                break;

                            case "WBS_ID":
                                // Every task from this call gets the same form-level WbsId.
                                oDrNewRow[sKey] = WbsId;
                                break;

                            case "SLNO":
                                // Post-increment: the row takes the current counter and the
                                // caller's counter moves on. For example, with iSerialNo at 5 and
                                // three tasks, the rows get 5, 6 and 7, and the caller sees 8
                                // afterwards.
                                oDrNewRow[sKey] = iSerialNo++;
                                break;

                            case "STATUS":
                                // Status text is upper-cased and trimmed before matching, so " wi
                                // " is read as "WI".
                                sStatus = oDtNewTasks.Rows[iCtrl]["TASK_STATUS_INTERNAL"].ToString().ToUpper().Trim();
                                // CR→0, AP→1, WI→2, RE→3, CO→4; any other text, empty included,
                                // falls to 0 like CR.
                                if (sStatus == "CR")
                                {
                                    oDrNewRow["STATUS"] = 0;
                                }
                                else if (sStatus == "AP")
                                {
                                    oDrNewRow["STATUS"] = 1;
                                }
                                else if (sStatus == "WI")
                                {
                                    oDrNewRow["STATUS"] = 2;
                                }
                                else if (sStatus == "RE")
                                {
                                    oDrNewRow["STATUS"] = 3;
                                }
                                else if (sStatus == "CO")
                                {
                                    oDrNewRow["STATUS"] = 4;
                                }
                                else
                                {
                                    oDrNewRow["STATUS"] = 0;
                                }
                                break;

                            case "IS_SUMMARY":

                                // Only the first character counts: "Yes" or "y" gives 1, "No"
                                // gives 0, and an empty cell gives 0. A leading space makes the
                                // first character blank after Trim, so " Y" also gives 0.
                                if (oDtNewTasks.Columns.Contains("IS_SUMMARY\\W"))
                                {
                                    oDrNewRow["IS_SUMMARY"] = oDtNewTasks.Rows[iCtrl]["IS_SUMMARY\\W"].ToString() != "" ? (oDtNewTasks.Rows[iCtrl]["IS_SUMMARY\\W"].ToString().Substring(0, 1).ToUpper().Trim() == "Y" ? 1 : 0) : 0;
                                }
                                else
                                {
                                    // A sheet without an IS_SUMMARY mapping marks every task as
                                    // not a summary.
                                    oDrNewRow["IS_SUMMARY"] = 0;
                                }
                                break;

                            case "TASK_REVNO":
                            case "TASK_NAME":
                            case "TASK_CODE":
                            case "REMARKS":
                            case "APR_REQ_CODE":
                            case "CLIENT_REF":
                            case "WORKSPACE_USER":
                                // Copied unchanged from the mapped "\W" columns; each of these
                                // source columns must exist, or the row indexer throws and the
                                // import stops.
                                oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl][sKey + @"\W"];
                                break;

                            case "PERCENT_COMPLETED":
                                // DBNull.ToString() returns "", so the first test already covers
                                // both the empty and the null cell; either way the target gets
                                // DBNull rather than an empty string.
                                if (oDtNewTasks.Rows[iCtrl]["PERCENT_COMPLETED\\W"].ToString().Equals("") || oDtNewTasks.Rows[iCtrl]["PERCENT_COMPLETED\\W"] == DBNull.Value)
                                    oDrNewRow[sKey] = DBNull.Value; //If Source value is null, it should be updated as null in destination
                                else
                                    oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl][sKey + @"\W"];
                                break;

                            // Forecast start comes from the scheduled-start column. A value at
                            // exactly hh:mm 00:00 whose text matches the order start day is
                            // replaced by the full order start timestamp, time of day included;
                            // any other value is stored as parsed.
                            case "FORECAST_START_DATE":
                                if (oDtNewTasks.Rows[iCtrl]["SCH_START_DATE\\W"] != DBNull.Value && oDtNewTasks.Rows[iCtrl]["SCH_START_DATE\\W"].ToString().Trim() != "")
                                {
                                    try
                                    {
                                        if (Convert.ToDateTime(oDtNewTasks.Rows[iCtrl]["SCH_START_DATE\\W"].ToString()).Hour == 0 && Convert.ToDateTime(oDtNewTasks.Rows[iCtrl]["SCH_START_DATE\\W"].ToString()).Minute == 0)
                                        {
                                            // Both sides are formatted with the current culture,
                                            // so the match depends on the two values producing the
                                            // same text; seconds are not checked above, so a value
                                            // such as 00:00:30 is compared here and does not
                                            // match.
                                            if (dtMilestoneStartDate.Date.ToString() == Convert.ToDateTime(oDtNewTasks.Rows[iCtrl]["SCH_START_DATE\\W"].ToString()).ToString())
                                            {
                                                oDrNewRow["FORECAST_START_DATE"] = dtMilestoneStartDate;
                                            }
                                            else
                                            {
                                                oDrNewRow["FORECAST_START_DATE"] = Convert.ToDateTime(oDtNewTasks.Rows[iCtrl]["SCH_START_DATE\\W"].ToString());
                                            }
                                        }
                                        else
                                        {
                                            oDrNewRow["FORECAST_START_DATE"] = Convert.ToDateTime(oDtNewTasks.Rows[iCtrl]["SCH_START_DATE\\W"].ToString());
                                        }
                                    }
                                    catch
                                    {
                                        // Text that Convert.ToDateTime cannot read becomes DBNull
                                        // instead of stopping the import.
                                        oDrNewRow["FORECAST_START_DATE"] = DBNull.Value;
                                    }
                                }
                                else
                                {
                                    oDrNewRow["FORECAST_START_DATE"] = DBNull.Value;
                                }
                                break;

                            case "FORECAST_FINISH_DATE":
                                if (oDtNewTasks.Rows[iCtrl]["SCH_FINISH_DATE\\W"] != DBNull.Value && oDtNewTasks.Rows[iCtrl]["SCH_FINISH_DATE\\W"].ToString().Trim() != "")
                                {
                                    try
                                    {
                                        DateTime _forecastFinshDate = new DateTime();
                                        // A failed TryParse leaves DateTime.MinValue, which the
                                        // next test turns into DBNull.
                                        DateTime.TryParse(oDtNewTasks.Rows[iCtrl]["SCH_FINISH_DATE\\W"].ToString(), out _forecastFinshDate);
                                        if (!_forecastFinshDate.Equals(DateTime.MinValue))
                                        {
                                            // Only an exact midnight, seconds and fractions
                                            // included, is pushed to 23:59:59 the same day, so a
                                            // date-only cell is read as the end of that day. A
                                            // value with any time of day is kept as given.
                                            if (_forecastFinshDate.TimeOfDay.Equals(TimeSpan.Zero))
                                            {
                                                _forecastFinshDate = _forecastFinshDate.AddHours(23).AddMinutes(59).AddSeconds(59);
                                            }
                                            oDrNewRow[sKey] = _forecastFinshDate;
                                        }
                                        else
                                        {
                                            oDrNewRow[sKey] = DBNull.Value;
                                        }
                                    }
                                    catch
                                    {
                                        oDrNewRow["FORECAST_FINISH_DATE"] = DBNull.Value;
                                    }
                                }
                                else
                                {
                                    oDrNewRow["FORECAST_FINISH_DATE"] = DBNull.Value;
                                }
                                break;

                            // Same midnight rule as FORECAST_START_DATE, but each column reads its
                            // own "\W" source column, for example PLAN_START_DATE from
                            // PLAN_START_DATE\W.
                            case "ACT_START_DATE":
                            case "INTR_START_DATE":
                            case "PLAN_START_DATE":
                                if (oDtNewTasks.Rows[iCtrl][sKey + @"\W"] != DBNull.Value && oDtNewTasks.Rows[iCtrl][sKey + @"\W"].ToString().Trim() != "")
                                {
                                    try
                                    {
                                        if (Convert.ToDateTime(oDtNewTasks.Rows[iCtrl][sKey + @"\W"].ToString()).Hour == 0 && Convert.ToDateTime(oDtNewTasks.Rows[iCtrl][sKey + @"\W"].ToString()).Minute == 0)
                                        {
                                            if (dtMilestoneStartDate.Date.ToString() == Convert.ToDateTime(oDtNewTasks.Rows[iCtrl][sKey + @"\W"].ToString()).ToString())
                                            {
                                                oDrNewRow[sKey] = dtMilestoneStartDate;
                                            }
                                            else
                                            {
                                                oDrNewRow[sKey] = Convert.ToDateTime(oDtNewTasks.Rows[iCtrl][sKey + @"\W"].ToString());
                                            }
                                        }
                                        else
                                        {
                                            oDrNewRow[sKey] = Convert.ToDateTime(oDtNewTasks.Rows[iCtrl][sKey + @"\W"].ToString());
                                        }
                                    }
                                    catch
                                    {
                                        oDrNewRow[sKey] = DBNull.Value;
                                    }
                                }
                                else
                                {
                                    oDrNewRow[sKey] = DBNull.Value;
                                }
                                break;

                            // Same end-of-day rule as FORECAST_FINISH_DATE, reading the column's
                            // own "\W" source.
                            case "INTR_FINISH_DATE":
                            case "PLAN_FINISH_DATE":
                                if (oDtNewTasks.Rows[iCtrl][sKey + @"\W"] != DBNull.Value && oDtNewTasks.Rows[iCtrl][sKey + @"\W"].ToString().Trim() != "")
                                {
                                    try
                                    {
                                        DateTime _forecastFinshDate = new DateTime();
                                        DateTime.TryParse(oDtNewTasks.Rows[iCtrl][sKey + @"\W"].ToString(), out _forecastFinshDate);
                                        if (!_forecastFinshDate.Equals(DateTime.MinValue))
                                        {
                                            if (_forecastFinshDate.TimeOfDay.Equals(TimeSpan.Zero))
                                            {
                                                _forecastFinshDate = _forecastFinshDate.AddHours(23).AddMinutes(59).AddSeconds(59);
                                            }
                                            oDrNewRow[sKey] = _forecastFinshDate;
                                        }
                                        else
                                        {
                                            oDrNewRow[sKey] = DBNull.Value;
                                        }
                                    }
                                    catch
                                    {
                                        oDrNewRow[sKey] = DBNull.Value;
                                    }
                                }
                                else
                                {
                                    oDrNewRow[sKey] = DBNull.Value;
                                }
                                break;

                            case "EARLY_START_DATE":
                                // Unlike the start and finish dates above, EARLY_START_DATE is
                                // skipped entirely when the sheet has no mapping for it, and a
                                // parsed value gets no midnight or end-of-day adjustment.
                                if (oDtNewTasks.Columns.Contains(sKey + @"\W"))
                                {
                                    if (oDtNewTasks.Rows[iCtrl][sKey + @"\W"] != DBNull.Value && oDtNewTasks.Rows[iCtrl][sKey + @"\W"].ToString().Trim() != "")
                                    {
                                        try
                                        {
                                            DateTime date = new DateTime();
                                            // If TryParse fails, DBNull is stored instead of
                                            // DateTime.MinValue.
                                            oDrNewRow[sKey] = DateTime.TryParse(oDtNewTasks.Rows[iCtrl][sKey + @"\W"].ToString(), out date) ? (object)date : DBNull.Value;
                                        }
                                        catch
                                        {
                                            oDrNewRow[sKey] = DBNull.Value;
                                        }
                                    }
                                    else
                                    {
                                        oDrNewRow[sKey] = DBNull.Value;
                                    }
                                }
                                break;

                            case "LATE_FINISH_DATE":
                                // Same handling as EARLY_START_DATE: optional source column, plain
                                // TryParse, DBNull for empty or unreadable text.
                                if (oDtNewTasks.Columns.Contains(sKey + @"\W"))
                                {
                                    if (oDtNewTasks.Rows[iCtrl][sKey + @"\W"] != DBNull.Value && oDtNewTasks.Rows[iCtrl][sKey + @"\W"].ToString().Trim() != "")
                                    {
                                        try
                                        {
                                            DateTime date = new DateTime();
                                            oDrNewRow[sKey] = DateTime.TryParse(oDtNewTasks.Rows[iCtrl][sKey + @"\W"].ToString(), out date) ? (object)date : DBNull.Value;
                                        }
                                        catch
                                        {
                                            oDrNewRow[sKey] = DBNull.Value;
                                        }
                                    }
                                    else
                                    {
                                        oDrNewRow[sKey] = DBNull.Value;
                                    }
                                }
                                break;

                            case "LATE_START_DATE":
                                // Same handling as EARLY_START_DATE; without a LATE_START_DATE\W
                                // source column the target keeps its NewRow default.
                                if (oDtNewTasks.Columns.Contains(sKey + @"\W"))
                                {
                                    if (oDtNewTasks.Rows[iCtrl][sKey + @"\W"] != DBNull.Value && oDtNewTasks.Rows[iCtrl][sKey + @"\W"].ToString().Trim() != "")
                                    {
                                        try
                                        {
                                            DateTime date = new DateTime();
                                            oDrNewRow[sKey] = DateTime.TryParse(oDtNewTasks.Rows[iCtrl][sKey + @"\W"].ToString(), out date) ? (object)date : DBNull.Value;
                                        }
                                        catch
                                        {
                                            oDrNewRow[sKey] = DBNull.Value;
                                        }
                                    }
                                    else
                                    {
                                        oDrNewRow[sKey] = DBNull.Value;
                                    }
                                }
                                break;

                            case "EARLY_FINISH_DATE":
                                // Same handling as EARLY_START_DATE, with no end-of-day adjustment
                                // unlike the other finish dates.
                                if (oDtNewTasks.Columns.Contains(sKey + @"\W"))
                                {
                                    if (oDtNewTasks.Rows[iCtrl][sKey + @"\W"] != DBNull.Value && oDtNewTasks.Rows[iCtrl][sKey + @"\W"].ToString().Trim() != "")
                                    {
                                        try
                                        {
                                            DateTime date = new DateTime();
                                            oDrNewRow[sKey] = DateTime.TryParse(oDtNewTasks.Rows[iCtrl][sKey + @"\W"].ToString(), out date) ? (object)date : DBNull.Value;
                                        }
                                        catch
                                        {
                                            oDrNewRow[sKey] = DBNull.Value;
                                        }
                                    }
                                    else
                                    {
                                        oDrNewRow[sKey] = DBNull.Value;
                                    }
                                }
                                break;

                            case "EARLY_PERCENT":
                                // Optional mapping: with no EARLY_PERCENT\W column the target
                                // keeps its default; an empty cell becomes DBNull; anything else
                                // is copied without a numeric check.
                                if (oDtNewTasks.Columns.Contains("EARLY_PERCENT\\W"))
                                {
                                    if (oDtNewTasks.Rows[iCtrl]["EARLY_PERCENT\\W"].ToString().Equals("") || oDtNewTasks.Rows[iCtrl]["EARLY_PERCENT\\W"] == DBNull.Value)
                                        oDrNewRow[sKey] = DBNull.Value; //If Source value is null, it should be updated as null in destination
                                    else
                                        oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl][sKey + @"\W"];
                                }
                                break;
                            case "LATE_PERCENT":
                                // Same rule as EARLY_PERCENT.
                                if (oDtNewTasks.Columns.Contains("LATE_PERCENT\\W"))
                                {
                                    if (oDtNewTasks.Rows[iCtrl]["LATE_PERCENT\\W"].ToString().Equals("") || oDtNewTasks.Rows[iCtrl]["LATE_PERCENT\\W"] == DBNull.Value)
                                        oDrNewRow[sKey] = DBNull.Value; //If Source value is null, it should be updated as null in destination
                                    else
                                        oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl][sKey + @"\W"];
                                }
                                break;

                            case "CATE_CODE":
                                // The document category code is taken from the DOC_CAT\W column,
                                // not from a column of the target's own name.
                                oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl]["DOC_CAT\\W"];
                                break;

                            case "DOC_TYPE_CODE":
                                // Taken from DOC_TYPE\W, which must exist in the source.
                                oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl]["DOC_TYPE\\W"];
                                break;

                            case "CUST_WEIGHTAGE":
                                // An empty weight defaults to 1, not 0 or null, so an unweighted
                                // task still counts once.
                                oDrNewRow[sKey] = (oDtNewTasks.Rows[iCtrl][sKey + @"\W"].ToString() != "") ? oDtNewTasks.Rows[iCtrl][sKey + @"\W"] : 1;
                                break;

                            case "PRIORITY":
                                // An empty priority becomes 0, the same code as Low.
                                if (oDtNewTasks.Rows[iCtrl]["PRIORITY\\W"].ToString() != "")
                                {
                                    // First character only, upper-cased: "L…" or "0" give 0 and
                                    // "H…" or "2" give 2. Anything else non-empty, such as
                                    // "Medium", "Normal" or "1", gives 1; for example "high" gives
                                    // 2.
                                    sStatus = oDtNewTasks.Rows[iCtrl]["PRIORITY\\W"].ToString().Substring(0, 1).ToUpper().Trim();
                                    if (sStatus == "L" || sStatus == "0")
                                    {
                                        oDrNewRow["PRIORITY"] = 0;
                                    }
                                    else if (sStatus == "H" || sStatus == "2")
                                    {
                                        oDrNewRow["PRIORITY"] = 2;
                                    }
                                    else
                                    {
                                        oDrNewRow["PRIORITY"] = 1;
                                    }
                                }
                                else
                                {
                                    oDrNewRow["PRIORITY"] = 0;
                                }

                                break;

                            case "STATUS_UPDATE_METHOD":
                                //For Task Having updater, status update method should be Manual, For Document Task the value should be 'All Activities'
                                //Tasks Having document =1;
                                sStatus = oDtNewTasks.Rows[iCtrl]["WF_TEAM_ID"].ToString().ToUpper().Trim();
                                if (sStatus == "" || sStatus == "1")
                                    oDrNewRow["STATUS_UPDATE_METHOD"] = 0;
                                else
                                    oDrNewRow["STATUS_UPDATE_METHOD"] = 1;
                                break;

                            case "IS_MILESTONE":
                                // First character "Y" gives 1; any other non-empty text gives 0
                                // and an empty cell gives 0.
                                if (oDtNewTasks.Rows[iCtrl]["IS_MILESTONE\\W"].ToString() != "")
                                {
                                    oDrNewRow["IS_MILESTONE"] = oDtNewTasks.Rows[iCtrl]["IS_MILESTONE\\W"].ToString() != "" ? (oDtNewTasks.Rows[iCtrl]["IS_MILESTONE\\W"].ToString().Substring(0, 1).ToUpper().Trim() == "Y" ? 1 : 0) : 0;
                                }
                                else
                                {
                                    oDrNewRow["IS_MILESTONE"] = 0;
                                }
                                break;

                            case "IS_CUST_SCH":
                                // Same yes/no rule as IS_MILESTONE, reading IS_CUST_SCH\W, which
                                // must exist in the source.
                                if (oDtNewTasks.Rows[iCtrl]["IS_CUST_SCH\\W"].ToString() != "")
                                {
                                    oDrNewRow["IS_CUST_SCH"] = oDtNewTasks.Rows[iCtrl]["IS_CUST_SCH\\W"].ToString() != "" ? (oDtNewTasks.Rows[iCtrl]["IS_CUST_SCH\\W"].ToString().Substring(0, 1).ToUpper().Trim() == "Y" ? 1 : 0) : 0;
                                }
                                else
                                {
                                    oDrNewRow["IS_CUST_SCH"] = 0;
                                }
                                break;

                            case "IS_DOCUMENTTASK":
                                // Same yes/no rule, reading IS_DOCUMENTTASK\W.
                                if (oDtNewTasks.Rows[iCtrl]["IS_DOCUMENTTASK\\W"].ToString() != "")
                                {
                                    oDrNewRow["IS_DOCUMENTTASK"] = oDtNewTasks.Rows[iCtrl]["IS_DOCUMENTTASK\\W"].ToString() != "" ? (oDtNewTasks.Rows[iCtrl]["IS_DOCUMENTTASK\\W"].ToString().Substring(0, 1).ToUpper().Trim() == "Y" ? 1 : 0) : 0;
                                }
                                else
                                {
                                    oDrNewRow["IS_DOCUMENTTASK"] = 0;
                                }
                                break;

                            case "IS_EXPORTABLE":
                                // Always 0 for imported tasks, whatever the sheet holds.
                                oDrNewRow["IS_EXPORTABLE"] = 0;
                                break;

                            case "APP_STATUS_CODE":
                                // The approval status code comes from the APR_STAT_CODE\W column.
                                oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl]["APR_STAT_CODE\\W"];
                                break;

                            case "RECIVE_BACK_ON":
                                // The received-back value is copied as raw cell content without
                                // date parsing; only null or blank text is turned into DBNull.
                                if (oDtNewTasks.Rows[iCtrl]["RECV_BACK_DATE\\W"] != DBNull.Value && oDtNewTasks.Rows[iCtrl]["RECV_BACK_DATE\\W"].ToString().Trim() != "")
                                {
                                    oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl]["RECV_BACK_DATE\\W"];
                                }
                                else
                                {
                                    oDrNewRow[sKey] = DBNull.Value;
                                }
                                break;
                            case "DOC_ORGIN_CODE":
                                // An empty origin gives DBNull; otherwise the first character
                                // decides the code.
                                if (oDtNewTasks.Rows[iCtrl]["DOC_ORGIN_NAME\\W"].ToString() != "")
                                {
                                    // Upper-cased but not trimmed: C→0, V→1, O→2, I→3, and any
                                    // other first character, a leading space included, gives -1.
                                    sStatus = oDtNewTasks.Rows[iCtrl]["DOC_ORGIN_NAME\\W"].ToString().Substring(0, 1).ToUpper();
                                    switch (sStatus)
                                    {
                                        case "C":
                                            oDrNewRow["DOC_ORGIN_CODE"] = 0;
                                            break;
                                        case "I":
                                            oDrNewRow["DOC_ORGIN_CODE"] = 3;
                                            break;
                                        case "O":
                                            oDrNewRow["DOC_ORGIN_CODE"] = 2;
                                            break;
                                        case "V":
                                            oDrNewRow["DOC_ORGIN_CODE"] = 1;
                                            break;
                                        default:
                                            oDrNewRow["DOC_ORGIN_CODE"] = -1;
                                            break;
                                    }
                                }
                                else
                                {
                                    oDrNewRow["DOC_ORGIN_CODE"] = DBNull.Value;
                                }
                                break;

                            case "ORGIN_NAME_CODE":
                                // With an empty source cell this case writes nothing, so
                                // ORGIN_NAME_CODE keeps its NewRow default.
                                if (oDtNewTasks.Rows[iCtrl]["DOC_ORGIN_CODE\\W"].ToString() != string.Empty)
                                {
                                    sValue = oDtNewTasks.Rows[iCtrl]["DOC_ORGIN_CODE\\W"].ToString();
                                    // Keeps the text before the first "(": "Client (C1)" gives
                                    // "Client " with its trailing space kept. Text starting with
                                    // "(" gives an empty first part, stored as DBNull; text with
                                    // no "(" is kept whole.
                                    NameCode = oDtNewTasks.Rows[iCtrl]["DOC_ORGIN_CODE\\W"].ToString().Split('(');
                                    oDrNewRow["ORGIN_NAME_CODE"] = NameCode[0] != "" ? (object)NameCode[0] : DBNull.Value;
                                }
                                break;

                            case "CLOSED_ON":
                            case "ACT_FINISH_DATE":
                                // Both CLOSED_ON and ACT_FINISH_DATE take the same COMPLETED_ON\W
                                // value, copied raw without date parsing.
                                if (oDtNewTasks.Rows[iCtrl]["COMPLETED_ON\\W"] != DBNull.Value && oDtNewTasks.Rows[iCtrl]["COMPLETED_ON\\W"].ToString().Trim() != "")
                                {
                                    oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl]["COMPLETED_ON\\W"];
                                }
                                else
                                {
                                    oDrNewRow[sKey] = DBNull.Value;
                                }
                                break;
                            case "CLOSED_BY":
                                // The closing user comes from COMPLETED_BY\W, copied without a
                                // check for empty text.
                                oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl]["COMPLETED_BY\\W"];
                                break;

                            case "CONTRIBUTION_TO_PROJECT":
                                // Empty or null source gives DBNull; the early break skips the
                                // copy below.
                                if (oDtNewTasks.Rows[iCtrl]["CONTRIBUTION_TO_PROJECT\\W"].ToString().Equals("") || oDtNewTasks.Rows[iCtrl]["CONTRIBUTION_TO_PROJECT\\W"] == DBNull.Value)
                                {
                                    oDrNewRow[sKey] = DBNull.Value;
                                    break;
                                }
                                oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl]["CONTRIBUTION_TO_PROJECT\\W"];
                                break;

                            // Key fields which expect not to be mappedREV_REQ, KEY_TASK_ID, DOC_REV, 
                            case "BUDGETED_COST":
                            case "KEY_TASK_ID":
                            case "BASELINE_START_DATE":
                            case "BASELINE_FINISH_DATE":
                            case "BASELINE_DURATION":
                            case "CHECKLIST_ID":
                            case "REV_REQ":
                            case "IS_DELAYED":
                                // Every label in this group clears its column, whatever the sheet
                                // or the table default holds.
                                oDrNewRow[sKey] = DBNull.Value;
                                break;

                            case "DOC_NO":
                                // Copied unchanged; DOC_NO\W must exist in the source.
                                oDrNewRow["DOC_NO"] = oDtNewTasks.Rows[iCtrl]["DOC_NO\\W"];
                                break;

                            case "HAS_DOCUMENT":
                                // The filter text is "TASK_ID=" followed by the task id, so
                                // oDtNewDocs needs a TASK_ID column and the id must form a valid
                                // filter value; an empty id makes Select throw.
                                dr = oDtNewDocs.Select("TASK_ID=" + oDtNewTasks.Rows[iCtrl]["TASK_ID"].ToString());
                                // Stores the number of matching document rows, not a 0/1 flag: a
                                // task with three documents gets 3, and one with none gets 0.
                                oDrNewRow["HAS_DOCUMENT"] = dr.Length;
                                break;

                            case "TASK_LEVEL":
                                // Only MS Project imports set a level; for other file types
                                // TASK_LEVEL keeps its NewRow default.
                                if (oImportFileType == ImportFileTypes.MsProject)
                                {
                                    sStatus = oDtNewTasks.Rows[iCtrl]["TASK_SL_NO\\W"].ToString();
                                    // The level is the number of dots in the outline number:
                                    // "1.2.3" has length 5, is 3 long without dots, and so gives
                                    // level 2.
                                    iLevel = sStatus.Length;
                                    sStatus = sStatus.Replace(".", "");
                                    iLengthIsLevel = sStatus.Length;
                                    // When tasks are imported under an existing parent, the
                                    // parent's level plus 1 is added: with parent level 1, "1.2.3"
                                    // becomes 2 + 1 + 1 = 4.
                                    if (iParentTaskIdForSubTasks > 0 && iParentTaskLevel >= 0)
                                        oDrNewRow["TASK_LEVEL"] = iLevel - iLengthIsLevel + iParentTaskLevel + 1;
                                    else
                                        oDrNewRow["TASK_LEVEL"] = iLevel - iLengthIsLevel;
                                }
                                break;

                            case "LAST_EDITED_BY":
                                // The creator from the sheet is used when mapped and non-empty;
                                // otherwise the logged-in user is recorded.
                                if (oDtNewTasks.Columns.Contains("CREATED_BY\\W") && oDtNewTasks.Rows[iCtrl]["CREATED_BY\\W"].ToString().Length > 0)
                                {
                                    oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl]["CREATED_BY\\W"];
                                }
                                else
                                {
                                    oDrNewRow[sKey] = oTools.LoginName;
                                }
                                break;

                            case "LAST_EDITED_ON":
                                // The timestamp is fetched once for each row, so rows of one
                                // import can carry slightly different edit times.
                                oDrNewRow[sKey] = oWBSTools.GetDate();
                                break;

                            case "ROW_STATUS":
                                // Every imported row is stored with row status "A".
                                oDrNewRow[sKey] = "A";
                                break;

                            case "WF_TEAM_NAME":
                                // Reads WF_TEAM_ID from the new row, so that column must already
                                // be filled. The name is copied only for ids above 1, and a
                                // non-numeric id makes Convert.ToInt32 throw.
                                if (oDrNewRow["WF_TEAM_ID"].ToString() != string.Empty && Convert.ToInt32(oDrNewRow["WF_TEAM_ID"].ToString()) > 1)
                                    oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl]["WF_TEAM_NAME\\W"];
                                break;

                            case "DOC_WF_TEAM_NAME":
                                // Same rule as WF_TEAM_NAME, using DOC_WF_TEAM_ID from the new
                                // row.
                                if (oDrNewRow["DOC_WF_TEAM_ID"].ToString() != string.Empty && Convert.ToInt32(oDrNewRow["DOC_WF_TEAM_ID"].ToString()) > 1)
                                    oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl]["DOC_WF_TEAM_NAME\\W"];
                                break;
                            case "APR_REQ_DESC":
                                // The description takes the same source as APR_REQ_CODE, so both
                                // columns hold the mapped text.
                                oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl]["APR_REQ_CODE\\W"];
                                break;
                            case "DOC_ORG_DESC":
                                // Keeps the full origin text, while ORGIN_NAME_CODE keeps only the
                                // part before "(".
                                oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl]["DOC_ORGIN_CODE\\W"];
                                break;

                            //So new fields added in import
                            case "GENO_KEY":
                                // GENO_KEY comes from a plain source column filled before this
                                // method, not from the sheet mapping.
                                oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl]["GENO_KEY"];
                                break;
                            case "GENEALOGY_STRING":
                                // The genealogy string is taken from TASK_GENEALOGY\W.
                                oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl]["TASK_GENEALOGY\\W"];
                                break;
                            case "DOC_GENEALOGY"://Numeric
                                // The first test reads the source DOC_GENO_KEY, but the numeric
                                // test reads the new row's DOC_GENO_KEY, which is filled only if
                                // that column comes earlier in TASKS. Keys of 1 or less clear both
                                // DOC_GENEALOGY and DOC_GENO_KEY.
                                if (oDtNewTasks.Rows[iCtrl]["DOC_GENO_KEY"].ToString().Length > 0 && Convert.ToInt32(oDrNewRow["DOC_GENO_KEY"].ToString()) > 1)
                                    oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl]["DOC_GENO_KEY"];
                                else
                                {
                                    oDrNewRow[sKey] = DBNull.Value;
                                    oDrNewRow["DOC_GENO_KEY"] = DBNull.Value;
                                }
                                break;
                            case "DOC_GENEALOGY_STRING":
                                // The document genealogy string is taken from
                                // DOCUMENT_GENEALOGY\W.
                                oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl]["DOCUMENT_GENEALOGY\\W"];
                                break;
                            case "APPROVED_BY":
                                // The approval user is taken from SCHEDULED_BY\W.
                                oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl]["SCHEDULED_BY\\W"];
                                break;
                            case "APPROVED_ON":
                                // Copied raw from SCHEDULED_ON\W, with null or blank text turned
                                // into DBNull.
                                if (oDtNewTasks.Rows[iCtrl]["SCHEDULED_ON\\W"] != DBNull.Value && oDtNewTasks.Rows[iCtrl]["SCHEDULED_ON\\W"].ToString().Trim() != "")
                                {
                                    oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl]["SCHEDULED_ON\\W"];
                                }
                                else
                                {
                                    oDrNewRow[sKey] = DBNull.Value;
                                }
                                break;     // Null If No Data
                            case "RELEASED_BY":
                                // The release user comes from the Issued_BY\W column.
                                oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl]["Issued_BY\\W"];
                                break;
                            case "RELEASED_ON":
                                // Same raw copy as APPROVED_ON, from Issued_ON\W.
                                if (oDtNewTasks.Rows[iCtrl]["Issued_ON\\W"] != DBNull.Value && oDtNewTasks.Rows[iCtrl]["Issued_ON\\W"].ToString().Trim() != "")
                                {
                                    oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl]["Issued_ON\\W"];
                                }
                                else
                                {
                                    oDrNewRow[sKey] = DBNull.Value;
                                }
                                break;     // Null If No Data
                            case "HAS_ATTACHMENTS":
                                // HAS_ATTACHMENTS comes from a plain source column filled before
                                // this method.
                                oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl]["HAS_ATTACHMENTS"];
                                break;
                            case "PART_GENO_KEY"://Numeric
                                // Clears PART_GENO_KEY only when HAS_ATTACHMENTS is a number of 0
                                // or less; otherwise the column keeps its NewRow default, and a
                                // non-numeric value makes Convert.ToInt32 throw.
                                if (oDtNewTasks.Rows[iCtrl]["HAS_ATTACHMENTS"].ToString().Length > 0 && Convert.ToInt32(oDtNewTasks.Rows[iCtrl]["HAS_ATTACHMENTS"].ToString()) <= 0)
                                    oDrNewRow[sKey] = DBNull.Value;
                                break;
                            case "PROGRESS_VALUE_TYPE":
                                // Reads a plain source column: an empty value gives 0, and a
                                // missing column leaves the NewRow default.
                                if (oDtNewTasks.Columns.Contains("PROGRESS_VALUE_TYPE") && oDtNewTasks.Columns.Contains("PROGRESS_VALUE_TYPE"))
                                {
                                    if (oDtNewTasks.Rows[iCtrl]["PROGRESS_VALUE_TYPE"].ToString().Length > 0)
                                        oDrNewRow["PROGRESS_VALUE_TYPE"] = oDtNewTasks.Rows[iCtrl]["PROGRESS_VALUE_TYPE"];//Numeric
                                    else
                                        oDrNewRow["PROGRESS_VALUE_TYPE"] = 0; // Generalised Approach For Getting Values from the excel column and post where data dosen't exist
                                }
                                break;
                            case "BETA_INTERVAL":
                                columnname = "BETA_INTERVAL";
                                // A "\W" mapping takes precedence over a plain column of the same
                                // name; the default column name is kept only when neither exists.
                                if (oDtNewTasks.Columns.Contains(sKey + @"\W")) columnname = sKey + @"\W"; else if (oDtNewTasks.Columns.Contains(sKey)) columnname = sKey;
                                if (oDtNewTasks.Rows[iCtrl][columnname].ToString() != "")
                                {
                                    // First character, upper-cased: "W…" gives 0, "M…" gives 1,
                                    // and anything else gives -1; an empty cell gives DBNull.
                                    sStatus = oDtNewTasks.Rows[iCtrl][columnname].ToString().Substring(0, 1).ToUpper();
                                    switch (sStatus)
                                    {
                                        case "W":
                                            oDrNewRow["BETA_INTERVAL"] = 0;
                                            break;
                                        case "M":
                                            oDrNewRow["BETA_INTERVAL"] = 1;
                                            break;
                                        default:
                                            oDrNewRow["BETA_INTERVAL"] = -1;
                                            break;
                                    }
                                }
                                else
                                {
                                    oDrNewRow["BETA_INTERVAL"] = DBNull.Value;
                                }
                                break;
                            case "BETA_DISTRIBUTION_TYPE":
                                columnname = "BETA_DISTRIBUTION_TYPE";
                                // Same column choice as BETA_INTERVAL.
                                if (oDtNewTasks.Columns.Contains(sKey + @"\W")) columnname = sKey + @"\W"; else if (oDtNewTasks.Columns.Contains(sKey)) columnname = sKey;
                                if (oDtNewTasks.Rows[iCtrl][columnname].ToString() != "")
                                {
                                    // First character, upper-cased: "C…" gives 1, "P…" gives 0,
                                    // and anything else gives -1; an empty cell gives DBNull.
                                    sStatus = oDtNewTasks.Rows[iCtrl][columnname].ToString().Substring(0, 1).ToUpper();
                                    switch (sStatus)
                                    {
                                        case "C":
                                            oDrNewRow["BETA_DISTRIBUTION_TYPE"] = 1;
                                            break;
                                        case "P":
                                            oDrNewRow["BETA_DISTRIBUTION_TYPE"] = 0;
                                            break;
                                        default:
                                            oDrNewRow["BETA_DISTRIBUTION_TYPE"] = -1;
                                            break;
                                    }
                                }
                                else
                                {
                                    oDrNewRow["BETA_DISTRIBUTION_TYPE"] = DBNull.Value;
                                }
                                break;
                            case "ALPHA_VALUE":
                                // The "\W" mapping is read first, then a plain column; empty text
                                // gives DBNull, and when neither column exists the target keeps
                                // its default.
                                if (oDtNewTasks.Columns.Contains(sKey + @"\W")) oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl][sKey + @"\W"].ToString() != "" ? oDtNewTasks.Rows[iCtrl][sKey + @"\W"] : DBNull.Value;//Numeric
                                else if (oDtNewTasks.Columns.Contains(sKey)) oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl][sKey].ToString() != "" ? oDtNewTasks.Rows[iCtrl][sKey] : DBNull.Value;//Numeric
                                break;
                            case "BETA_VALUE":
                                // Same column order and empty rule as ALPHA_VALUE.
                                if (oDtNewTasks.Columns.Contains(sKey + @"\W")) oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl][sKey + @"\W"].ToString() != "" ? oDtNewTasks.Rows[iCtrl][sKey + @"\W"] : DBNull.Value;//Numeric
                                else if (oDtNewTasks.Columns.Contains(sKey)) oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl][sKey].ToString() != "" ? oDtNewTasks.Rows[iCtrl][sKey] : DBNull.Value;//Numeric
                                break;

                            case "BUDGETED_QUANTITY":
                                if (oDtNewTasks.Columns.Contains("BUDGETED_QUANTITY\\W") && oDtNewTasks.Columns.Contains("BUDGETED_QUANTITY\\W"))
                                {
                                    // The original cell is stored only when its text parses as a
                                    // decimal, for example "12.5". Empty or non-numeric text such
                                    // as "abc" leaves the NewRow default, not DBNull.
                                    if (oDtNewTasks.Rows[iCtrl]["BUDGETED_QUANTITY\\W"].ToString().Length > 0 && decimal.TryParse(oDtNewTasks.Rows[iCtrl]["BUDGETED_QUANTITY\\W"].ToString(), out num))
                                        oDrNewRow["BUDGETED_QUANTITY"] = oDtNewTasks.Rows[iCtrl]["BUDGETED_QUANTITY\\W"];//Numeric
                                }
                                break;
                            case "WEIGHTAGE":
                                if (oDtNewTasks.Columns.Contains("WEIGHTAGE\\W") && oDtNewTasks.Columns.Contains("WEIGHTAGE\\W"))
                                {
                                    // Same numeric check as BUDGETED_QUANTITY; text that does not
                                    // parse leaves WEIGHTAGE at its default.
                                    if (oDtNewTasks.Rows[iCtrl]["WEIGHTAGE\\W"].ToString().Length > 0 && decimal.TryParse(oDtNewTasks.Rows[iCtrl]["WEIGHTAGE\\W"].ToString(), out num))
                                        oDrNewRow["WEIGHTAGE"] = oDtNewTasks.Rows[iCtrl]["WEIGHTAGE\\W"];//Numeric
                                }
                                break;
                            case "CONVERSION_FACTOR":
                                if (oDtNewTasks.Columns.Contains("CONVERSION_FACTOR\\W") && oDtNewTasks.Columns.Contains("CONVERSION_FACTOR\\W"))
                                {
                                    // Same numeric check; text that does not parse leaves the
                                    // default.
                                    if (oDtNewTasks.Rows[iCtrl]["CONVERSION_FACTOR\\W"].ToString().Length > 0 && decimal.TryParse(oDtNewTasks.Rows[iCtrl]["CONVERSION_FACTOR\\W"].ToString(), out num))
                                        oDrNewRow["CONVERSION_FACTOR"] = oDtNewTasks.Rows[iCtrl]["CONVERSION_FACTOR\\W"];//Numeric
                                }
                                break;
                            case "AS_BUILT_QUANTITY":
                                if (oDtNewTasks.Columns.Contains("AS_BUILT_QUANTITY\\W") && oDtNewTasks.Columns.Contains("AS_BUILT_QUANTITY\\W"))
                                {
                                    // Same numeric check; text that does not parse leaves the
                                    // default.
                                    if (oDtNewTasks.Rows[iCtrl]["AS_BUILT_QUANTITY\\W"].ToString().Length > 0 && decimal.TryParse(oDtNewTasks.Rows[iCtrl]["AS_BUILT_QUANTITY\\W"].ToString(), out num))
                                        oDrNewRow["AS_BUILT_QUANTITY"] = oDtNewTasks.Rows[iCtrl]["AS_BUILT_QUANTITY\\W"];//Numeric
                                }
                                break;
                            case "UOM":
                                // Copied from a plain source column when present, without any
                                // check for empty text.
                                if (oDtNewTasks.Columns.Contains("UOM") && oDtNewTasks.Columns.Contains("UOM"))
                                {
                                    oDrNewRow["UOM"] = oDtNewTasks.Rows[iCtrl]["UOM"];
                                }
                                break;
                            case "CONTRIBUTION_TOWARDS":
                                // Same plain-column copy as UOM.
                                if (oDtNewTasks.Columns.Contains("CONTRIBUTION_TOWARDS") && oDtNewTasks.Columns.Contains("CONTRIBUTION_TOWARDS"))
                                {
                                    oDrNewRow["CONTRIBUTION_TOWARDS"] = oDtNewTasks.Rows[iCtrl]["CONTRIBUTION_TOWARDS"];
                                }
                                break;

                            case "FORECAST_QUANTITY":
                            case "ACTUAL_QUANTITY":
                            case "FORECAST_DURATION":
                            case "FORECAST_COST":
                            case "ACTUAL_COST":
                            case "BUDGETED_DURATION":
                                // Unlike the quantity cases above, text that does not parse here
                                // becomes DBNull. Only a missing "\W" column leaves the NewRow
                                // default.
                                if (oDtNewTasks.Columns.Contains(sKey + @"\W"))
                                {
                                    if (oDtNewTasks.Rows[iCtrl][sKey + @"\W"].ToString().Length > 0 && decimal.TryParse(oDtNewTasks.Rows[iCtrl][sKey + @"\W"].ToString(), out num))
                                        oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl][sKey + @"\W"];//Numeric
                                    else
                                        oDrNewRow[sKey] = DBNull.Value;//Text
                                }
                                break;

                            case "PLANNING_MODE":
                                // Optional mapping: first character "Y" gives 1, anything else
                                // gives 0, and a missing column leaves the default.
                                if (oDtNewTasks.Columns.Contains("PLANNING_MODE\\W"))
                                {
                                    if (oDtNewTasks.Rows[iCtrl]["PLANNING_MODE\\W"].ToString() != "")
                                    {
                                        oDrNewRow["PLANNING_MODE"] = oDtNewTasks.Rows[iCtrl]["PLANNING_MODE\\W"].ToString() != "" ? (oDtNewTasks.Rows[iCtrl]["PLANNING_MODE\\W"].ToString().Substring(0, 1).ToUpper().Trim() == "Y" ? 1 : 0) : 0;
                                    }
                                    else
                                    {
                                        oDrNewRow["PLANNING_MODE"] = 0;
                                    }
                                }
                                break;

                            case "EDIT_ACTUAL":
                                // Same yes/no rule as PLANNING_MODE.
                                if (oDtNewTasks.Columns.Contains("EDIT_ACTUAL\\W"))
                                {
                                    if (oDtNewTasks.Rows[iCtrl]["EDIT_ACTUAL\\W"].ToString() != "")
                                    {
                                        oDrNewRow["EDIT_ACTUAL"] = oDtNewTasks.Rows[iCtrl]["EDIT_ACTUAL\\W"].ToString() != "" ? (oDtNewTasks.Rows[iCtrl]["EDIT_ACTUAL\\W"].ToString().Substring(0, 1).ToUpper().Trim() == "Y" ? 1 : 0) : 0;
                                    }
                                    else
                                    {
                                        oDrNewRow["EDIT_ACTUAL"] = 0;
                                    }
                                }
                                break;
                            default:
                                // A plain source column wins over a "\W" one; if both "X" and
                                // "X\W" exist, the plain value is used.
                                if (oDtNewTasks.Columns.Contains(sKey))
                                {
                                    oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl][sKey];
                                }
                                else if (oDtNewTasks.Columns.Contains(sKey + @"\W"))
                                {
                                    oDrNewRow[sKey] = oDtNewTasks.Rows[iCtrl][sKey + @"\W"];
                                }
                                else
                                {
                                    // With no source at all, int and decimal columns get 0 and
                                    // string and DateTime columns get DBNull. Columns of any other
                                    // type keep their NewRow default.
                                    if (oDsSource.Tables["TASKS"].Columns[iFld].DataType == typeof(int) || oDsSource.Tables["TASKS"].Columns[iFld].DataType == typeof(decimal))
                                    {
                                        oDrNewRow[sKey] = 0;
                                    }
                                    else if (oDsSource.Tables["TASKS"].Columns[iFld].DataType == typeof(string) || oDsSource.Tables["TASKS"].Columns[iFld].DataType == typeof(DateTime))
                                    {
                                        oDrNewRow[sKey] = DBNull.Value;
                                    }
                                }
                                break;
                        }
                    }

                    // Document Genealogy if found blank replace null
                    if (oDsSource.Tables["TASKS"].Columns.Contains("DOC_GENO_KEY") && (oDrNewRow["DOC_GENO_KEY"].ToString().Length == 0 || oDrNewRow["DOC_GENO_KEY"].ToString().Equals("0")))
                        oDrNewRow["DOC_GENO_KEY"] = DBNull.Value; //null if no data
                    // Attaching the row applies the table's constraints, so a duplicate key or a
                    // null in a non-null column throws here and stops the loop. Rows added in
                    // earlier iterations stay in the table.
                    oDsSource.Tables["TASKS"].Rows.Add(oDrNewRow);
                    // Accepting after each add marks the new row as Unchanged at once, so the
                    // dataset does not show the imported rows as added.
                    oDsSource.AcceptChanges();
                    #endregion
                }
            }
            catch (Exception)
            {
                // The failure is passed on to the caller, which shows it and stops the import.
                throw;
            }
            finally
            {
                #region finalizing
                // Clears only local references; the rows already added to oDsSource are not
                // affected.
                oDrNewRow = null;
                dr = null;
                sValue = null;
                NameCode = null;
                #endregion
            }
        }

        #endregion


        #endregion
    }

    #endregion
}
