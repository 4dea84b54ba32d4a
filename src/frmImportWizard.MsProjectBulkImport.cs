/*
 * Builds the task grid for a bulk import of a project schedule, and reads a schedule file for the
 * wizard's next page. FillTaskListMsProjecttBulkImportFromMSProject first resolves the default
 * task genealogy through GetGenealogy, which also sets iTaskGeneology. It then reads the document
 * genealogy settings through Get_docGenealogy_String and Get_Genealogy_String, and maps every row
 * of the PROJECT_FILE table in oDsExcel into a WRENCH_EXCEL_TASK row. The result is cached in
 * oDsWrenchVsExcel until a failure clears it. FetchWBSFromMSProject checks the chosen file against
 * its stored link, resolves the genealogy, and fills dsMSP and dsIMPORT through
 * oMsProject_Interface, setting AllowNext on the current wizard page as it goes.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using AppLink;
using Shared;
using WSecurity;
using System.Data;
using DevExpress.XtraEditors;
using System.IO;
using System.Text.RegularExpressions;
using WMsg;
using LevelManager;

namespace ImportWizard
{
    public partial class frmImportWizard : Form
    {
        /// <summary>
        /// Method to show wrench task/doc due to the columns in the template
        /// </summary>
        /// <returns>bool</returns>
        private bool FillTaskListMsProjecttBulkImportFromMSProject()
        {
            // The method's result is simply whether oDsWrenchVsExcel is non-null at the end. It
            // becomes false only when an exception reaches the outer catch. Errors while filling a
            // single cell are swallowed inside the column loop and never change the result.
            int iReturn = 0;
            // iSLNo is bumped each time an SL_NO cell is written, once per source row. The first
            // row gets 1, the second 2, and so on, so SL_NO is unique and can serve as the primary
            // key set at the end.
            int iSLNo = 0;
            // sST receives the default task genealogy string from GetGenealogy. It is written
            // unchanged into TASK_GENEALOGY\W of every row, summary rows included.
            string sST = "";
            // sDocST receives the date from oTools.GetDate. It is used for CREATED_ON\W only when
            // PROJECT_FILE has no CREATED_ON column of its own.
            string sDocST = "";
            // Holds the text of the current row's ACT_START_DATE. A DataRow cell holding DBNull
            // turns into an empty string through ToString, so an empty value here stands for a
            // missing date.
            string activitystartdate = string.Empty;
            DataRow oDataRow;
            DataTable oTaskTable, oDocTable, oProjectTable;
            System.Data.DataSet odataset = new DataSet();
            string sDateNow = string.Empty;
            string sError = string.Empty;
            // Stays -1 when the document genealogy query gives no row. int.TryParse sets it to 0
            // when the cell text does not parse; for example, a DBNull cell gives "" and so 0.
            int docgenokey = -1;
            // Same rule as docgenokey: -1 with no row, 0 on unparsable text. Only the value 1
            // turns into "Y" for IS_DOCUMENTTASK\W.
            int istaskdoc = -1;
            string docgenostring = string.Empty;

            try
            {
                // An already built dataset is reused as is. Because the outer catch resets
                // oDsWrenchVsExcel to null, a failed build is attempted again on the next call.
                if (oDsWrenchVsExcel != null) return true;
                oTools.Msg("Loading Data...");
                Cursor.Current = Cursors.WaitCursor;
                

               // Must run before Get_docGenealogy_String, because GetGenealogy stores the default
               // id in iTaskGeneology and that id is passed on the next call. Any return other
               // than 1 is turned into an exception carrying sError.
               iReturn = this.GetGenealogy(ref sST, ref sError);
                if (iReturn != 1) throw new Exception(sError);
                #region MyRegion

                // When this query yields no row, the block below is skipped. docgenokey and
                // istaskdoc then keep -1 and docgenostring stays empty for every row.
                iReturn = this.Get_docGenealogy_String(ref odataset, iTaskGeneology, ref  sError);
                

                // Only the first row of the first table is read. Its DEF_DOC_GENO_KEY selects
                // which document genealogy string is looked up.
                if (odataset != null && odataset.Tables.Count > 0 && odataset.Tables[0].Rows.Count > 0)
                {
                        int.TryParse(odataset.Tables[0].Rows[0]["DEF_DOC_GENO_KEY"].ToString(), out docgenokey);
                        int.TryParse(odataset.Tables[0].Rows[0]["IS_DOCUMENT_TASK"].ToString(), out istaskdoc);
                        // Looks up the genealogy string for docgenokey as a Doc object. The string
                        // lands in DOCUMENT_GENEALOGY\W of non-summary rows. If no GENEALOGY row
                        // matches, docgenostring stays empty, because Get_Genealogy_String leaves
                        // its ref argument untouched in that case.
                        iReturn = Get_Genealogy_String(Enumerators.Objects.Doc, docgenokey, ref docgenostring, ref sError);
                }

#endregion

                sDateNow = oWBSTools.GetDate();
                // The dataset is created before the columns are added; an exception after this
                // point clears it again in the catch below, so a later call rebuilds it.
                oDsWrenchVsExcel = new System.Data.DataSet();
                // Both tables are added without names and are named only after filling. Code that
                // looks them up by name therefore works only after a successful build.
                oTaskTable = oDsWrenchVsExcel.Tables.Add();
                oDocTable = oDsWrenchVsExcel.Tables.Add();

                // The order in which columns are added is the order the row loop below visits
                // them. Columns without a case in the switch, such as the id columns and IS_ERROR
                // and IS_WARNING, are left empty in every row.
                oTaskTable.Columns.Add("SL_NO", typeof(int)).Caption = "Sl.No";
                oTaskTable.Columns.Add("IS_ERROR", typeof(string)).Caption = "Error";
                oTaskTable.Columns.Add("IS_WARNING", typeof(string)).Caption = "Warning";
                oTaskTable.Columns.Add("PARENT_TASK_SLNO", typeof(int)).Caption = "Parent Task";
                oTaskTable.Columns.Add("TASK_CHAR_GROUP_ID", typeof(int)).Caption = "Task Characteristics Group Id";
                oTaskTable.Columns.Add("GENO_KEY", typeof(int)).Caption = "Task Genealogy Id";
                oTaskTable.Columns.Add("WF_TEAM_ID", typeof(int)).Caption = "Work Flow Team Id";
                oTaskTable.Columns.Add("STRUCTURE_ID", typeof(int)).Caption = "Structure Id";
                oTaskTable.Columns.Add("TASK_STATUS_INTERNAL", typeof(string)).Caption = "Task Status Internal";
                oTaskTable.Columns.Add("AREACODE_ID", typeof(int)).Caption = "AreaCode_Id";
                // Holds the source row's own SL_NO as text. It is separate from the generated
                // integer SL_NO, which is the key of this table.
                oTaskTable.Columns.Add("TASK_SL_NO\\W", typeof(string)).Caption = "Task Sl No:*";
                // DOC_GENO_KEY is an id column without the "\W" suffix, like GENO_KEY.
                oTaskTable.Columns.Add("DOC_GENO_KEY", typeof(string)).Caption = "Document Genealogy Id:*";
                oTaskTable.Columns.Add("TASK_GENEALOGY\\W", typeof(string)).Caption = "Task Genealogy:*";
                oTaskTable.Columns.Add("TASK_NAME\\W", typeof(string)).Caption = "Task Name:*";
                oTaskTable.Columns.Add("TASK_CODE\\W", typeof(string)).Caption = "Task Code";
                oTaskTable.Columns.Add("TASK_REVNO\\W", typeof(int)).Caption = "Task Revision No";
                oTaskTable.Columns.Add("IS_LATEST\\W", typeof(string)).Caption = "Is Latest";
                oTaskTable.Columns.Add("PRIORITY\\W", typeof(string)).Caption = "Task Priority";
                oTaskTable.Columns.Add("FORECAST_START_DATE\\W", typeof(string)).Caption = "Forecasted Start";
                oTaskTable.Columns.Add("FORECAST_FINISH_DATE\\W", typeof(string)).Caption = "Forecasted Finish";
                oTaskTable.Columns.Add("SCH_START_DATE\\W", typeof(string)).Caption = "Scheduled Start";
                oTaskTable.Columns.Add("SCH_FINISH_DATE\\W", typeof(string)).Caption = "Scheduled Finish";
                oTaskTable.Columns.Add("PLAN_START_DATE\\W", typeof(string)).Caption = "Planned Start";
                oTaskTable.Columns.Add("PLAN_FINISH_DATE\\W", typeof(string)).Caption = "Planned Finish";
                oTaskTable.Columns.Add("EARLY_START_DATE\\W", typeof(string)).Caption = "Early Start Date";
                oTaskTable.Columns.Add("EARLY_FINISH_DATE\\W", typeof(string)).Caption = "Early Finish Date";
                oTaskTable.Columns.Add("LATE_START_DATE\\W", typeof(string)).Caption = "Late Start Date";
                oTaskTable.Columns.Add("LATE_FINISH_DATE\\W", typeof(string)).Caption = "Late Finish Date";
                oTaskTable.Columns.Add("ACT_START_DATE\\W", typeof(string)).Caption = "Actual Start";
                oTaskTable.Columns.Add("INTR_START_DATE\\W", typeof(string)).Caption = "Internal Start";
                oTaskTable.Columns.Add("INTR_FINISH_DATE\\W", typeof(string)).Caption = "Internal Finish";
                oTaskTable.Columns.Add("CREATED_BY\\W", typeof(string)).Caption = "Created By";
                oTaskTable.Columns.Add("CREATED_ON\\W", typeof(string)).Caption = "Created On";
                oTaskTable.Columns.Add("SCHEDULED_BY\\W", typeof(string)).Caption = "Scheduled By";
                // SCHEDULED_ON\W has no case of its own. It is filled only from the COMPLETED_ON\W
                // case, which is visited later in column order, so nothing overwrites that value
                // afterwards.
                oTaskTable.Columns.Add("SCHEDULED_ON\\W", typeof(string)).Caption = "Scheduled On";
                oTaskTable.Columns.Add("Issued_BY\\W", typeof(string)).Caption = "Issued By";
                oTaskTable.Columns.Add("Issued_ON\\W", typeof(string)).Caption = "Issued On";
                oTaskTable.Columns.Add("COMPLETED_BY\\W", typeof(string)).Caption = "Completed By";
                oTaskTable.Columns.Add("COMPLETED_ON\\W", typeof(string)).Caption = "Completed On";
                oTaskTable.Columns.Add("TASK_STATUS\\W", typeof(string)).Caption = "Task Status";
                oTaskTable.Columns.Add("PERCENT_COMPLETED\\W", typeof(string)).Caption = "Percentage Completed";
                // The column is typed int, while the loop stores the string "1". The DataTable
                // converts "1" to the integer 1 on assignment.
                oTaskTable.Columns.Add("CUST_WEIGHTAGE\\W", typeof(int)).Caption = "Customer Weightage Factor";
                oTaskTable.Columns.Add("CONTRIBUTION_TO_PROJECT\\W", typeof(string)).Caption = "Contribution to Project";
                oTaskTable.Columns.Add("AREA_CODE\\W", typeof(string)).Caption = "Area Code";
                oTaskTable.Columns.Add("WBS_CODE\\W", typeof(string)).Caption = "WBS Level Code";
                oTaskTable.Columns.Add("PART_GROUP_CODE\\W", typeof(string)).Caption = "System";
                oTaskTable.Columns.Add("PART_NO\\W", typeof(string)).Caption = "Part No";
                oTaskTable.Columns.Add("IS_DOCUMENTTASK\\W", typeof(string)).Caption = "Document Task";
                oTaskTable.Columns.Add("DOCUMENT_GENEALOGY\\W", typeof(string)).Caption = "Document Genealogy";
                oTaskTable.Columns.Add("DOC_NO\\W", typeof(string)).Caption = "Document Number";
                oTaskTable.Columns.Add("SHEET_NO\\W", typeof(string)).Caption = "Sheet Number";
                oTaskTable.Columns.Add("CLIENT_DOC_NO\\W", typeof(string)).Caption = "Client Document Number";
                oTaskTable.Columns.Add("VENDOR_DOC_NO\\W", typeof(string)).Caption = "Vendor Document Number";
                oTaskTable.Columns.Add("DOC_ORGIN_NAME\\W", typeof(string)).Caption = "Document Origin Code";
                oTaskTable.Columns.Add("DOC_ORGIN_CODE\\W", typeof(string)).Caption = "Document Origin Name";
                oTaskTable.Columns.Add("APR_REQ_CODE\\W", typeof(string)).Caption = "Approval Requirement Code";
                oTaskTable.Columns.Add("APR_STAT_CODE\\W", typeof(string)).Caption = "Approval Status Code";
                oTaskTable.Columns.Add("RECV_BACK_DATE\\W", typeof(string)).Caption = "Received Back Date";
                oTaskTable.Columns.Add("CLIENT_REF\\W", typeof(string)).Caption = "Client Reference";
                oTaskTable.Columns.Add("WORKSPACE_USER\\W", typeof(string)).Caption = "Workspace User";
                oTaskTable.Columns.Add("WF_TEAM_NAME\\W", typeof(string)).Caption = "Workflow Team Name";
                oTaskTable.Columns.Add("IS_MILESTONE\\W", typeof(string)).Caption = "Milestone Task";
                oTaskTable.Columns.Add("IS_CUST_SCH\\W", typeof(string)).Caption = "Customer Schedule";
                oTaskTable.Columns.Add("REMARKS\\W", typeof(string)).Caption = "Task Remarks";
                oTaskTable.Columns.Add("PREDECESSORS\\W", typeof(string)).Caption = "Predecessors";
                oTaskTable.Columns.Add("ACT_FINISH_DATE\\W", typeof(string)).Caption = "Actual Finish";
                oTaskTable.Columns.Add("PART_GENEALOGY\\W", typeof(string)).Caption = "Part Genealogy";
                oTaskTable.Columns.Add("BUDGETED_DURATION\\W", typeof(string)).Caption = "Budgeted Duration";
                
                // The document table only receives its schema here. No rows are added to it, so it
                // leaves this method empty.
                oDocTable.Columns.Add("SL_NO", typeof(int)).Caption = "Sl.No";
                oDocTable.Columns.Add("IS_ERROR", typeof(string)).Caption = "Error";
                oDocTable.Columns.Add("IS_WARNING", typeof(string)).Caption = "Warning";
                oDocTable.Columns.Add("PARENT_TASK_SLNO", typeof(int)).Caption = "Parent Task";
                oDocTable.Columns.Add("SHT_SIZE", typeof(int)).Caption = "Sheet Size";
                oDocTable.Columns.Add("DOC_GENEALOGY\\W", typeof(string)).Caption = "Document Genealogy:*";
                oDocTable.Columns.Add("DOCUMENT_NO\\W", typeof(string)).Caption = "Document Number:*";
                oDocTable.Columns.Add("DOC_DESC\\W", typeof(string)).Caption = "Document Description";
                oDocTable.Columns.Add("P_DOC_REV_NO\\W", typeof(int)).Caption = "Document Revision Number:*";
                oDocTable.Columns.Add("DOC_REV_NO\\W", typeof(int));
                oDocTable.Columns.Add("FILE_COMPOSITION", typeof(int));
                oDocTable.Columns.Add("CLIENT_DOC_NO\\W", typeof(string)).Caption = "Client Document Number";
                oDocTable.Columns.Add("VENDOR_DOC_NO\\W", typeof(string)).Caption = "Vendor Document Number";
                oDocTable.Columns.Add("DOC_SHEET_NO\\W", typeof(string)).Caption = "Sheet Number";
                oDocTable.Columns.Add("DOC_SHEET_SIZE_DESC\\W", typeof(string)).Caption = "Sheet Size";
                oDocTable.Columns.Add("DOC_FILE_PATH\\W", typeof(string)).Caption = "File Path:*";
                oDocTable.Columns.Add("SPEC_FILE_PATH\\W", typeof(string)).Caption = "Specter File Path";

                // oProjectTable and the table iterated below are the same PROJECT_FILE table in
                // oDsExcel. AcceptChanges marks its existing rows as Unchanged.
                oProjectTable = oDsExcel.Tables["PROJECT_FILE"];
                // AcceptChanges is called first so no row of PROJECT_FILE is reported as a
                // pending change.
                oProjectTable.AcceptChanges();
                // The status in iReturn is not checked. If the call leaves sDocST empty, rows
                // without a source CREATED_ON get an empty CREATED_ON\W.
                iReturn = oTools.GetDate(ref sDocST, ref sError);
                // Produces exactly one task row per PROJECT_FILE row, in the same order. Summary
                // rows are kept too; they differ only in which columns get filled.
                foreach (System.Data.DataRow odrProj in oDsExcel.Tables["PROJECT_FILE"].Rows)
                {
                    // NewRow returns a detached row whose cells start as DBNull. Any column whose
                    // case does not apply, or whose condition fails, keeps DBNull.
                    oDataRow = oTaskTable.NewRow();




                    foreach (System.Data.DataColumn Col in oTaskTable.Columns)
                    {

                        // Each cell is filled in its own try, so one bad value does not stop the
                        // row. For example, a DBNull IS_SUMMARY makes Convert.ToInt32 throw
                        // InvalidCastException, and a source column missing from PROJECT_FILE
                        // throws ArgumentException. In both cases only that cell stays empty and
                        // the loop continues.
                        try
                        {
                            switch (Col.ColumnName)
                            {
                        
                                case "TASK_NAME\\W":
                                    oDataRow[Col.ColumnName] = odrProj["TASK_NAME"];
                                    break;
                                // The date columns are copied only for rows with IS_SUMMARY equal
                                // to 0. A summary row, where a bool true converts to 1, keeps all
                                // these dates empty.
                                case "SCH_START_DATE\\W":
                                    if (Convert.ToInt32(odrProj["IS_SUMMARY"]) == 0)
                                        oDataRow[Col.ColumnName] = odrProj["SCH_START_DATE"];
                                    break;
                                case "SCH_FINISH_DATE\\W":
                                    if (Convert.ToInt32(odrProj["IS_SUMMARY"]) == 0)
                                        oDataRow[Col.ColumnName] = odrProj["SCH_FINISH_DATE"];
                                    break;
                                case "FORECAST_START_DATE\\W":
                                    if (Convert.ToInt32(odrProj["IS_SUMMARY"]) == 0)
                                        oDataRow[Col.ColumnName] = odrProj["FORECAST_START_DATE"];
                                    break;
                                case "FORECAST_FINISH_DATE\\W":
                                    if (Convert.ToInt32(odrProj["IS_SUMMARY"]) == 0)
                                        oDataRow[Col.ColumnName] = odrProj["FORECAST_FINISH_DATE"];
                                    break;
                                case "PLAN_START_DATE\\W":
                                    if (Convert.ToInt32(odrProj["IS_SUMMARY"]) == 0)
                                        oDataRow[Col.ColumnName] = odrProj["PLAN_START_DATE"];
                                    break;
                                case "PLAN_FINISH_DATE\\W":
                                    if (Convert.ToInt32(odrProj["IS_SUMMARY"]) == 0)
                                        oDataRow[Col.ColumnName] = odrProj["PLAN_FINISH_DATE"];
                                    break;
                                case "EARLY_START_DATE\\W":
                                    if (Convert.ToInt32(odrProj["IS_SUMMARY"]) == 0)
                                        oDataRow[Col.ColumnName] = odrProj["EARLY_START_DATE"];
                                    break;
                                case "EARLY_FINISH_DATE\\W":
                                    if (Convert.ToInt32(odrProj["IS_SUMMARY"]) == 0)
                                        oDataRow[Col.ColumnName] = odrProj["EARLY_FINISH_DATE"];
                                    break;
                                case "LATE_START_DATE\\W":
                                    if (Convert.ToInt32(odrProj["IS_SUMMARY"]) == 0)
                                        oDataRow[Col.ColumnName] = odrProj["LATE_START_DATE"];
                                    break;
                                case "LATE_FINISH_DATE\\W":
                                    if (Convert.ToInt32(odrProj["IS_SUMMARY"]) == 0)
                                        oDataRow[Col.ColumnName] = odrProj["LATE_FINISH_DATE"];
                                    break;


                                case "TASK_GENEALOGY\\W":
                                    oDataRow[Col.ColumnName] = sST;
                                    break;
                                // The assignment both increments iSLNo and stores the new value.
                                // The third source row therefore gets SL_NO 3.
                                case "SL_NO":
                                    oDataRow[Col.ColumnName] = iSLNo = iSLNo + 1;
                                    break;
                                case "TASK_SL_NO\\W":
                                    oDataRow[Col.ColumnName] = odrProj["SL_NO"];
                                    break;
                                case "TASK_CODE\\W":
                                    oDataRow[Col.ColumnName] = odrProj["ID"];
                                    break;
                                // The condition here is the reverse of the date columns: WBS_CODE
                                // is copied only for summary rows. Non-summary rows leave it
                                // empty.
                                case "WBS_CODE\\W":
                                    if (Convert.ToInt32(odrProj["IS_SUMMARY"]) != 0)
                                        oDataRow[Col.ColumnName] = odrProj["WBS_CODE"];
                                    break;
                                // Every imported task starts at revision 0 and is marked as the
                                // latest revision with "Y".
                                case "TASK_REVNO\\W":
                                    oDataRow[Col.ColumnName] = 0;
                                    break;
                                case "IS_LATEST\\W":
                                    oDataRow[Col.ColumnName] = "Y";
                                    break;
                                case "DOCUMENT_GENEALOGY\\W":
                                    if (Convert.ToInt32(odrProj["IS_SUMMARY"]) == 0)
                                        oDataRow[Col.ColumnName] = docgenostring;
                                    break;
                                // Maps the level's IS_DOCUMENT_TASK flag to "Y" only when it
                                // parsed as 1. The -1 given when no row was found and the 0 given
                                // on unparsable text both give "N".
                                case "IS_DOCUMENTTASK\\W":
                                    if (Convert.ToInt32(odrProj["IS_SUMMARY"]) == 0)
                                        oDataRow[Col.ColumnName] = istaskdoc==1?"Y":"N";
                                    break;
                                // Written for every row, summary rows included. The column is a
                                // string, so a missing document genealogy shows up as "-1".
                                case "DOC_GENO_KEY":
                                    oDataRow[Col.ColumnName] = docgenokey;
                                    break;

                                // The status comes from the percentage once "%" is stripped,
                                // together with the actual start text. For example, "45%" gives
                                // Scheduled and "100%" gives Completed. "0%" gives Unscheduled
                                // when the start is empty, "NA" or contains "1899", and Scheduled
                                // for any other start text. Values that ConvertToInt maps below 0
                                // or above 100 match no branch and leave the status empty.
                                case "TASK_STATUS\\W":
                                    if (Convert.ToInt32(odrProj["IS_SUMMARY"]) == 0)
                                    {
                                        if ((odrProj["PERCENT_COMPLETED"]) != null)
                                        {
                                            string per = odrProj["PERCENT_COMPLETED"].ToString();
                                            if (odrProj["ACT_START_DATE"] != null)
                                                activitystartdate = odrProj["ACT_START_DATE"].ToString();
                                            // The percentage text is reduced to digits before
                                            // conversion, for example "75%" becomes "75". The same
                                            // stripping is repeated in the SCHEDULED_BY,
                                            // COMPLETED_BY and COMPLETED_ON cases.
                                            per = per.Replace("%", "").ToString();

                                            if (oTools.ConvertToInt(per) == 0 && ((activitystartdate == string.Empty || activitystartdate == "NA") || activitystartdate.Contains("1899")))
                                                oDataRow[Col.ColumnName] = "Unscheduled";
                                            else if (oTools.ConvertToInt(per) == 0 && activitystartdate != string.Empty)
                                                oDataRow[Col.ColumnName] = "Scheduled";
                                            else if (oTools.ConvertToInt(per) > 0 && oTools.ConvertToInt(per) < 100)
                                                oDataRow[Col.ColumnName] = "Scheduled";
                                            else if (oTools.ConvertToInt(per) == 100)
                                                oDataRow[Col.ColumnName] = "Completed";
                                        }
                                    }
                                    break;
                                case "CREATED_BY\\W":
                                    oDataRow[Col.ColumnName] = oTools.LoginName;
                                    break;
                                // A CREATED_ON column in the source takes precedence over the load
                                // date held in sDocST.
                                case "CREATED_ON\\W":
                                    if (!oDsExcel.Tables["PROJECT_FILE"].Columns.Contains("CREATED_ON"))
                                    {
                                        oDataRow[Col.ColumnName] = sDocST;
                                    }
                                    else
                                        oDataRow[Col.ColumnName] = odrProj["CREATED_ON"];
                                    break;
                                case "CUST_WEIGHTAGE\\W":
                                    oDataRow[Col.ColumnName] = "1";
                                    break;
                                // Lag wording is shortened only when the text contains "day".
                                // "days" is tested first, so it becomes "d" and not "ds". In that
                                // branch every "+" is also removed. For example, "3FS+2 days"
                                // becomes "3FS+2 d" and then "3FS2 d". Text without "day" is
                                // copied as it stands.
                                case "PREDECESSORS\\W":

                                    object uid = new object();
                                    uid = odrProj["PREDECESSORS"];

                                    string pre = uid.ToString();

                                    if (pre.Contains("day"))
                                    {
                                        if (pre.Contains("days"))
                                        {
                                            pre = pre.ToString().Replace("days", "d");
                                        }
                                        else
                                        {
                                            pre = pre.ToString().Replace("day", "d");
                                        }

                                        if (pre.Contains("+"))
                                        {
                                            pre = pre.Replace("+", "");
                                        }

                                        uid = pre;

                                        oDataRow[Col.ColumnName] = uid;
                                    }
                                    else
                                    {
                                        uid = pre;
                                        oDataRow[Col.ColumnName] = uid;
                                    }
                                    break;
                                // Summary rows end with no percentage. Whether the null assignment
                                // is accepted or throws into the cell's catch, the cell stays
                                // empty.
                                case "PERCENT_COMPLETED\\W":
                                    if (Convert.ToInt32(odrProj["IS_SUMMARY"]) == 0)
                                    {
                                        oDataRow[Col.ColumnName] = odrProj["PERCENT_COMPLETED"];
                                    }
                                    else
                                    {
                                        oDataRow[Col.ColumnName] = null;
                                    }
                                    break;
                                // The current login is recorded as scheduler when the percentage
                                // is above 0 or the row has a real actual start. A real start
                                // means not empty, not "NA" and not containing "1899". Both tests
                                // only ever set the same value, so meeting either one is enough.
                                case "SCHEDULED_BY\\W":
                                    if (Convert.ToInt32(odrProj["IS_SUMMARY"]) == 0)
                                    {
                                        if ((odrProj["PERCENT_COMPLETED"]) != null)
                                        {
                                            string percent = odrProj["PERCENT_COMPLETED"].ToString();

                                            if (odrProj["ACT_START_DATE"] != null)
                                                activitystartdate = odrProj["ACT_START_DATE"].ToString();
                                            percent = percent.Replace("%", "").ToString();
                                            if (oTools.ConvertToInt(percent) > 0)
                                                oDataRow[Col.ColumnName] = oTools.LoginName;
                                            if (activitystartdate != string.Empty && activitystartdate != "NA" && !activitystartdate.Contains("1899"))
                                                oDataRow[Col.ColumnName] = oTools.LoginName;
                                        }
                                    }
                                    break;
                                // Only a row at exactly 100 percent gets the current login as
                                // completer.
                                case "COMPLETED_BY\\W":
                                    if (Convert.ToInt32(odrProj["IS_SUMMARY"]) == 0)
                                    {
                                        if ((odrProj["PERCENT_COMPLETED"]) != null)
                                        {
                                            string percent = odrProj["PERCENT_COMPLETED"].ToString();
                                            percent = percent.Replace("%", "").ToString();
                                            if (oTools.ConvertToInt(percent) == 100)
                                                oDataRow[Col.ColumnName] = oTools.LoginName;
                                        }
                                    }
                                    break;


                                // The actual start is copied only when it is a real date by the
                                // same test used for the status: not empty, not "NA" and not
                                // containing "1899".
                                case "ACT_START_DATE\\W":
                                    if (Convert.ToInt32(odrProj["IS_SUMMARY"]) == 0)
                                    {
                                        if (odrProj["ACT_START_DATE"] != null)
                                            activitystartdate = odrProj["ACT_START_DATE"].ToString();
                                        if (activitystartdate != string.Empty && activitystartdate != "NA" && !activitystartdate.Contains("1899"))
                                            oDataRow[Col.ColumnName] = odrProj["ACT_START_DATE"];
                                    }
                                    break;


                                // At exactly 100 percent, the source ACT_FINISH_DATE fills both
                                // COMPLETED_ON\W and SCHEDULED_ON\W. Rows below 100 leave both
                                // columns empty.
                                case "COMPLETED_ON\\W":
                                    if (Convert.ToInt32(odrProj["IS_SUMMARY"]) == 0)
                                    {
                                        if ((odrProj["PERCENT_COMPLETED"]) != null)
                                        {
                                            string percent = odrProj["PERCENT_COMPLETED"].ToString();
                                            percent = percent.Replace("%", "").ToString();
                                            if (oTools.ConvertToInt(percent) == 100)
                                                if (percent != string.Empty)
                                                {
                                                    if (oTools.ConvertToInt(percent) == 100)
                                                    {
                                                        oDataRow[Col.ColumnName] = odrProj["ACT_FINISH_DATE"];
                                                        oDataRow["SCHEDULED_ON\\W"] = odrProj["ACT_FINISH_DATE"];
                                                    }
                                                }
                                        }
                                    }
                                    break;
                                // The milestone flag is set only when the text is exactly "True".
                                // The comparison is case-sensitive, and a bool true gives "True"
                                // through ToString. Any other value leaves the cell empty rather
                                // than "N".
                                case "IS_MILESTONE\\W":
                                    if (odrProj["IS_MILESTONE"] != null && ((odrProj["IS_MILESTONE"].ToString().Length) > 0) && ((odrProj["IS_MILESTONE"].ToString().Equals("True"))))
                                    {
                                        oDataRow[Col.ColumnName] = "Y";
                                    }
                                    break;
                                case "BUDGETED_DURATION\\W":
                                    oDataRow[Col.ColumnName] = odrProj["BUDGETED_DURATION"];
                                    break;
                                
                            }
                        }
                        catch
                        {
                            /*ignore if any error */
                        }
                    }
                    // The row is added only after every column has been visited. A cell that
                    // failed is simply left empty rather than dropping the row.
                    oTaskTable.Rows.Add(oDataRow);
                }
                // From here on, other code can reach the tables through these names.
                oTaskTable.TableName = "WRENCH_EXCEL_TASK";
                oDocTable.TableName = "WRENCH_EXCEL_DOCS";

                // SL_NO is unique because iSLNo grows by one per row, so setting the key cannot
                // fail on duplicates.
                oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].PrimaryKey = new DataColumn[] {

                     oDsWrenchVsExcel.Tables["WRENCH_EXCEL_TASK"].Columns["SL_NO"]
                };

                // Marks every built row as Unchanged, so later edits in the grid are tracked
                // against this baseline.
                oDsWrenchVsExcel.AcceptChanges();

            }
            catch (System.Exception ex)
            {
                // The error is shown and the partly built DataSet is discarded, so the method
                // returns false and the caller stops.
                oDsWrenchVsExcel = null;
                // The message combines the catalogue text with the exception text. Errors from
                // GetGenealogy surface here as well, after that method may already have shown its
                // own message box.
                System.Windows.Forms.MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_1381"), 2100038, true) + "\n\n" + ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                // A failure while writing the error log is ignored, so logging cannot change the
                // method's result.
                try { oTools.ErrorLog(ex.ToString(), ex.Message, " ", this.Name, " WorkBreakdown"); }
                catch { }
            }
            // The status text and cursor are reset on both the success and the failure path.
            oTools.Msg();
            Cursor.Current = Cursors.Default;

            return oDsWrenchVsExcel != null;
        }
        /// <summary>
        /// Returns 1 when the default task genealogy and its string were found; returns -1 with
        /// M_6726 in sErr when no default is set. When an exception is caught, -1 is returned after
        /// the message is shown.
        /// </summary>
        private int GetGenealogy(ref string sTaskGenealogy, ref string sErr)
        {
            // Apart from the summary's return values, this method also sets iTaskGeneology to the
            // default id before the id is validated further. The field is therefore already set
            // even when a later step fails.
            int default_genealogyid = 0;
            int iReturn = 0;
            string[] sSql = new string[1];
            try
            {
                // Each failed step throws, so all failures end in the catch below. There the
                // message is shown, logged, and -1 is returned while sErr still holds the
                // lower-level text.
                LevelManager.LevelTools oLevelTools = new LevelManager.LevelTools(ref oTools);
                iReturn = oLevelTools.GetDefaultTaskGenealogy(ref default_genealogyid, ref  sErr);
                if (iReturn != 1) throw new Exception(sErr);
                if (default_genealogyid > 0)
                {
                    this.iTaskGeneology = default_genealogyid;
                    DataTable oDataTable = new DataTable();
                    // The table filled here is not read afterwards. Only the returned status is
                    // used, to check that the default id resolves for a Task object.
                    if (oLevelTools.GetSelectedGenealogy(Enumerators.Objects.Task, default_genealogyid, ref oDataTable, ref sErr) == 1)
                    {
                        iReturn = Get_Genealogy_String(Enumerators.Objects.Task, default_genealogyid, ref sTaskGenealogy, ref sErr);
                        if (iReturn != 1) throw new Exception(sErr);
                        return 1;
                    }
                    else
                        throw new Exception(sErr);

                }
                else
                {
                    // This path returns without showing anything. The caller turns sErr into an
                    // exception, which its own catch then displays.
                    sErr = MsgManager.GetMessage("M_6726") ;
                    return -1;
                }
                
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                try { oTools.ErrorLog(ex.ToString(), ex.Message, " ", this.Name, " WorkBreakdown"); }
                catch { }
                iReturn = -1;
            }
            return iReturn;
        }


        /// <summary>
        /// Returns 1 whenever the query succeeds, even when no GENEALOGY row matches. In that case
        /// GenalogyString keeps whatever value the caller passed in. Errors are returned as -1 with
        /// the message in ErrorOnFailure, and nothing is shown to the user.
        /// </summary>
        private int  Get_Genealogy_String(Shared.Enumerators.Objects eObject, int GenealogyID, ref string GenalogyString, ref string ErrorOnFailure)
        {
            try
            {
                string[] sSql = new string[1];
                System.Data.DataSet oGenealogyDataSet = new DataSet();
                // The id and the integer value of the enum are concatenated straight into the
                // query text. GetData results below 1 are treated as failure.
                sSql[0] = "*,SELECT GENEALOGY_STRING FROM GENEALOGY WHERE GENO_KEY=" + GenealogyID + " AND OBJECT=" + (int)eObject;
                if (oTools.GetData(oTools.Native, sSql, ref oGenealogyDataSet, ref ErrorOnFailure) < 1) throw new Exception(ErrorOnFailure);
                if (oGenealogyDataSet != null && oGenealogyDataSet.Tables.Count > 0 && oGenealogyDataSet.Tables[0].Rows.Count>0) {

                    GenalogyString =  oGenealogyDataSet.Tables[0].Rows[0]["GENEALOGY_STRING"].ToString();
                }
                return 1;
            }
            catch (System.Exception ex)
            {
                ErrorOnFailure = ex.Message;


                try { oTools.ErrorLog(ex.ToString(), ex.Message, " ", this.Name, " WorkBreakdown"); }
                catch { }
            }
            return -1;
        }
        /// <summary>
        /// Returns 1 on any successful query, whether or not a row came back, and -1 with the
        /// message in sErrorOnFailure otherwise. The left joins keep the GENEALOGY row even without
        /// a DP_LEVEL_TASK match. DEF_DOC_GENO_KEY and IS_DOCUMENT_TASK are then DBNull, and the
        /// caller's TryParse turns them into 0.
        /// </summary>
        private int Get_docGenealogy_String(ref DataSet oDsGenealogy,int iGenealogyID,ref string sErrorOnFailure)
        {
            try
            {
                /*Task Genealogy*/
                string[] sSql = new string[1];
                // The query reads only genealogy rows with OBJECT = 1 and LEVEL_NUMBER of 0 or
                // more, matching the given GENO_KEY. The workflow team name is joined in through
                // DP_LEVEL_TASK.
                sSql[0] = "*,SELECT GL.GENO_KEY,GL.GENEALOGY_STRING AS TASK_GENEALOGY,DLT.WORK_FLOW_TEAM_ID,WTM.WF_TEAM_NAME,DLT.DEF_DOC_GENO_KEY,DLT.DOC_NO_REQ_SCHE,DLT.IS_DOCUMENT_TASK FROM GENEALOGY GL LEFT OUTER JOIN DP_LEVEL_TASK DLT ON DLT.GENO_KEY=GL.GENO_KEY "
                                + " LEFT OUTER JOIN WF_TEAM_MST WTM ON DLT.WORK_FLOW_TEAM_ID = WTM.WF_TEAM_ID "
                                + " WHERE GL.OBJECT=1 AND GL.LEVEL_NUMBER >= 0 AND GL.GENO_KEY=" + iGenealogyID ?? "";

                if (oTools.GetData(oTools.Native, sSql, ref oDsGenealogy, ref sErrorOnFailure) < 1) throw new Exception(sErrorOnFailure);
                
                return 1;
            }
            catch (System.Exception ex)
            {
                sErrorOnFailure = ex.Message;
                try { oTools.ErrorLog(ex.ToString(), ex.Message, " Get_docGenealogy_String", this.Name, " ImportWizard"); }
                catch { }
            }
            return -1;
        }

        #region TIP NS5

        /// <summary>
        /// Reads a schedule file into dsMSP and prepares dsIMPORT for the wizard. Each failure
        /// branch shows a message and sets AllowNext to false on the current page before returning.
        /// Exceptions go to the catch, which leaves AllowNext at whatever value it last had.
        /// </summary>
        private void FetchWBSFromMSProject()
        {

            DataSet ds = new DataSet();
            string errorMsg = string.Empty;
            string sFileName = string.Empty;
            string origfile = string.Empty;
            int iReturn = -1;

            string[] sSql = new string[1];

            try
            {

                // A new interface object is created on each call, built from the current miWbsID,
                // miTaskID and mdsWBS.
                oMsProject_Interface = new AppLink.MsProject_Interface(ref oTools, miWbsID, miTaskID, mdsWBS);



                // When CallForUpdate is 1, the chosen file's name without its directory must match
                // MPP_FILE_NAME stored for iExtAppLinkID. The comparison is exact and
                // case-sensitive. If the lookup returns -1 or no row, the check is skipped and the
                // import continues.
                if (CallForUpdate == 1)
                {

                    FileInfo convert1 = new FileInfo(txtFilePath2.Text);


                    sFileName = convert1.Name;

                    sSql[0] = string.Format("*,select MPP_FILE_NAME from WXX_MSP_PROJECT_LINKS where EXTERNAL_APPLINK_ID = {0} ", iExtAppLinkID);

                    if (oTools.GetData(oTools.Native, sSql, ref ds, ref errorMsg) != -1)
                    {
                        if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            origfile = ds.Tables[0].Rows[0]["MPP_FILE_NAME"].ToString();

                            if (!origfile.Equals(sFileName))
                            {
                                System.Windows.Forms.MessageBox.Show(WMsg.MsgManager.GetMessage("M_3923"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                wizardControl.SelectedPage.AllowNext = false;
                                return;
                            }
                            else
                                wizardControl.SelectedPage.AllowNext = true;
                        }
                    }
                }

                // Fills the sGenealogy and iDefGenealogy fields. Any result other than 1 shows
                // errorMsg, which may follow a message box already shown inside the method.
                iReturn = GetGenealogyForMSProjectImport(ref sGenealogy, ref iDefGenealogy, ref errorMsg);

                if (iReturn != 1)
                {
                    System.Windows.Forms.MessageBox.Show(errorMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    wizardControl.SelectedPage.AllowNext = false;
                    return;
                }
                else
                    wizardControl.SelectedPage.AllowNext = true;

                // A return other than 1 goes to the M_1484 branch below, which includes errorMsg
                // in its message.
                if (oMsProject_Interface.ReadMSPTasks(txtFilePath2.Text, ref dsMSP, ref errorMsg) == 1)
                {
                    if (dsMSP != null && dsMSP.Tables.Count > 0 && dsMSP.Tables[0].Rows.Count > 0)
                    {

                        // The ERROR, WARNING and EXTERNAL_APLNIK_ID columns are added only when
                        // missing. Adding a column whose name already exists would throw
                        // DuplicateNameException, for example when the page is run twice on the
                        // same dsMSP.
                        if (!dsMSP.Tables[0].Columns.Contains("ERROR"))
                        {
                            dsMSP.Tables[0].Columns.Add("ERROR", typeof(string));
                        }
                        if (!dsMSP.Tables[0].Columns.Contains("WARNING"))
                        {
                            dsMSP.Tables[0].Columns.Add("WARNING", typeof(string));
                        }

                        if (!dsMSP.Tables[0].Columns.Contains("EXTERNAL_APLNIK_ID"))
                        {
                            dsMSP.Tables[0].Columns.Add("EXTERNAL_APLNIK_ID", typeof(string));
                        }
                        // The template is loaded into dsIMPORT, and PrepareImportData then fills
                        // it from dsMSP and mdsWBS. Whether import rows exist is judged afterwards
                        // from dsIMPORT itself, not from these return codes.
                        if (oMsProject_Interface.GetWrenchTaskTemplate(ref dsIMPORT) == 1)
                        {
                            if (oMsProject_Interface.PrepareImportData(miWbsID, iMPPID, ref mdsWBS, ref dsMSP, ref dsIMPORT) == 1)
                            {
                            }
                        }
                    }


                    // The progress bar is set up, and SaveAndQuit is called, only when dsIMPORT
                    // has rows. Its maximum is the row count plus 200; for example, 50 rows give
                    // 250.
                    if (dsIMPORT != null && dsIMPORT.Tables.Count >0 && dsIMPORT.Tables[0].Rows.Count > 0)
                    {
                        pgrsBar1.Visible = true;
                        pgrsBar1.Minimum = 0;
                        pgrsBar1.Value = 0;
                        pgrsBar1.Maximum = dsIMPORT.Tables[0].Rows.Count + 200;

                        if (oMsProject_Interface != null)
                        {
                            oMsProject_Interface.SaveAndQuit();
                        }

                    }
                    // Next is allowed whenever the file was read successfully, even when dsIMPORT
                    // ended up empty.
                    wizardControl.SelectedPage.AllowNext = true;
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(string.Format(WMsg.MsgManager.GetMessage("M_1484"), errorMsg), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    wizardControl.SelectedPage.AllowNext = false;
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "ImportWizard");
                }
                catch { }
            }
        }
        /// <summary>
        /// Method to Get Task Genealogy for the MSProject Import
        /// </summary>
        /// <param name="sTaskGenealogy"></param>
        /// <param name="iDefaultTaskGenealogy"></param>
        /// <param name="sErr"></param>
        /// <returns></returns>
        private int GetGenealogyForMSProjectImport(ref string sTaskGenealogy, ref int iDefaultTaskGenealogy, ref string sErr)
        {
            // Works like GetGenealogy, with three differences: it hands the default id back
            // through iDefaultTaskGenealogy instead of setting iTaskGeneology, it uses message
            // M_6549 when no default exists, and it disposes the lookup table.
            int iReturn = 0;
            DataTable oDataTable = null;
            string[] sSql = new string[1];
            try
            {
                LevelManager.LevelTools oLevelTools = new LevelManager.LevelTools(ref oTools);
                iReturn = oLevelTools.GetDefaultTaskGenealogy(ref iDefaultTaskGenealogy, ref  sErr);
                if (iReturn != 1) throw new Exception(sErr);
                if (iDefaultTaskGenealogy > 0)
                {
                    oDataTable = new DataTable();
                    if (oLevelTools.GetSelectedGenealogy(Enumerators.Objects.Task, iDefaultTaskGenealogy, ref oDataTable, ref sErr) == 1)
                    {
                        iReturn = Get_Genealogy_String(Enumerators.Objects.Task, iDefaultTaskGenealogy, ref sTaskGenealogy, ref sErr);
                        if (iReturn != 1) throw new Exception(sErr);
                        // Returning from inside the try still runs the finally, so the table is
                        // disposed on every path.
                        return iReturn;
                    }
                    else
                        throw new Exception(sErr);
                }
                else
                {
                    // Like the M_6726 path in GetGenealogy, nothing is shown here. The caller
                    // displays sErr.
                    sErr = MsgManager.GetMessage("M_6549") ;
                    return -1;
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                try { oTools.ErrorLog(ex.ToString(), ex.Message, " ", this.Name, " WorkBreakdown"); }
                catch { }
                iReturn = -1;
            }
            finally
            {
                if (oDataTable != null)
                {
                    oDataTable.Dispose();
                }
            }
            return iReturn;
        }
        /// <summary>
        /// Method to get project Start Date and Project End Date
        /// </summary>
        /// <param name="sStartDate"></param>
        /// <param name="sEndDate"></param>
        /// <param name="sErr"></param>
        /// <returns></returns>
        private int GetProjectStartDate(ref string sStartDate, ref string sEndDate, ref string sErr)
        {
            // Reads START_DATE and END_DATE of the order that owns the WBS miWbsID. Returns 1 even
            // when no row matches, leaving both strings unchanged. Returns -1 when GetData reports
            // -1 or any exception occurs, with no message or log.
            DataSet Dataset;
            string strsql = string.Empty;
            int iReturn = -1;
            try
            {

                string[] sSql = new string[] { string.Format("*,select START_DATE,END_DATE from ORDER_MASTER inner join WBS_HEADER on ORDER_MASTER.order_id = WBS_HEADER.order_id and order_master.ORDER_ID =(select order_id from WBS_HEADER where wbs_id = {0})", miWbsID) };


                Dataset = new DataSet();
                iReturn = oTools.GetData(oTools.Native, sSql, ref Dataset, ref sErr);
                if (iReturn != -1)
                {
                    if (Dataset != null && Dataset.Tables.Count > 0 && Dataset.Tables[0].Rows.Count > 0)
                    {
                        // Convert.ToString turns a DBNull date into an empty string, so a missing
                        // date comes back as "".
                        sStartDate = Convert.ToString(Dataset.Tables[0].Rows[0]["START_DATE"]);
                        sEndDate = Convert.ToString(Dataset.Tables[0].Rows[0]["END_DATE"]);
                    }
                }
                else
                {
                    return -1;
                }

                return 1;
            }
            catch (Exception)
            {
                return -1;
            }
            finally
            {
                // Only the local reference is cleared; the dataset is not disposed here.
                Dataset = null;
            }
        }
        #endregion
    }
}
