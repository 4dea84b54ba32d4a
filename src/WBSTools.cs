/*
 * Builds the pieces an Excel bulk import of WBS tasks and documents needs: a catalogue of target
 * fields, a source workbook path, and a cleaned list of sheet columns. LoadWrenchTable fills the
 * catalogue by calling LoadWrenchFields for fixed caption/field pairs and order rule-set columns,
 * then GetCustomProperty for custom characteristics, and returns them as WRENCH_TASK_TABLE and
 * WRENCH_DOC_TABLE keyed on FIELD_NAME. GetFileDetails takes its path either from a stored
 * template fetched by GetTemplate or from a file dialog. InitializeExcelClone turns the header row
 * of a loaded EXCEL_SHEET table into column captions and prepares empty column-mapping tables.
 * Each public method reports failure through a ref error string and a bool or int status instead
 * of throwing, and every server call goes through oTools, which only the ref constructor assigns.
 */
#region NameSpaces

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Data;
using WMsg;

using System.Drawing;
using System.ComponentModel;
#endregion

#region Shared

using Utilities;
using Search;

#endregion
namespace ImportWizard
{
    public partial class WBSTools
    {
        /// <summary>
        /// Shared helper for messages, server queries and file checks; it stays null when the
        /// parameterless constructor is used, and then GetCustomProperty and the rule-set lookup
        /// fail inside their catch blocks.
        /// </summary>
        Shared.Tools oTools;
        public string sLogid;
        Shared.CDateTimeFormatter oFormatter;
        public int iWbsID= -1;
        public Int32 iPackageBasedProgress = 0;
        public Int32 iOrderID = 0;
        public string sCallFrom = string.Empty;
        frmImportWizard ofrmImportWizard = null;
        public bool bGenerateTemplate = true;
        public WBSTools()
        { }
        public WBSTools(ref Shared.Tools roTools)
        {
            // The field holds the caller's reference, so both sides share one tools object; the
            // ref modifier does not make a later reassignment of the caller's variable visible
            // here.
            oTools = roTools;
            ofrmImportWizard = new frmImportWizard(ref oTools);
        }
        /// <summary>
        /// Returns true at once, without touching the set, when oDsExcelClone already has tables,
        /// so an existing catalogue is reused unchanged. Otherwise it builds the catalogue and
        /// replaces oDsExcelClone, or returns false with sErr prefixed by message M_6382.
        /// </summary>
        public bool LoadWrenchTable(ref DataSet oDsExcelClone, int iOrderId, ref string sErr)
        {
            sErr = string.Empty;
            DataRow oRow;
            DataTable dtUpdatedWorkspaceTask, dtUpdatedWorkspaceDoc;
            DataSet oWrenchDs = null;
            // This check sits outside the try, so a reused set skips every server call.
            if (oDsExcelClone!=null && oDsExcelClone.Tables.Count>0)return true;
            try
            {
                //Retrieving Wrench columns
                if (LoadWrenchFields(ref oWrenchDs, iOrderId, ref sErr) != 1 ||
                     oWrenchDs == null || oWrenchDs.Tables.Count <= 0 ||
                    oWrenchDs.Tables[0].Rows.Count <= 0)
                {
                    // Raised when LoadWrenchFields does not return 1 or the task table is empty;
                    // the catch below turns it into a false result.
                    throw new Exception(oTools.GetMessage("Data retrieval failed at server...", 2100020, true));
                }

                //copy from Wrench Fields DS
                dtUpdatedWorkspaceTask = oWrenchDs.Tables[0].Clone();
                // Clone copies only the schema and Merge then copies the rows, so the new tables
                // no longer belong to oWrenchDs. That is what allows them to be added to a fresh
                // DataSet later, since a DataTable can belong to only one DataSet. Tables[1] is
                // always present here because LoadWrenchFields adds exactly two tables.
                dtUpdatedWorkspaceDoc = oWrenchDs.Tables[1].Clone();
                dtUpdatedWorkspaceTask.Merge(oWrenchDs.Tables[0]);
                dtUpdatedWorkspaceDoc.Merge(oWrenchDs.Tables[1]);

                // The variable is cleared so it can be reused as the out-parameter for the custom
                // characteristics.
                oWrenchDs = null;
                // retrieving Custom chars..
                if (GetCustomProperty(ref oWrenchDs, ref sErr) > 0)
                {
                    // Tables[0] of the custom set is read as the task characteristics and
                    // Tables[1] as the document characteristics.
                    for (int iLoop = 0; iLoop < oWrenchDs.Tables[0].Rows.Count; iLoop++)
                    {
                        oRow = dtUpdatedWorkspaceTask.NewRow();

                        oRow["CAPTION"] = oWrenchDs.Tables[0].Rows[iLoop]["CHAR_NAME"];
                        // The key joins the stored column name and the characteristic name with
                        // "#". For example, column ATTR1 with characteristic Colour gives
                        // "ATTR1#Colour", and the suffix step below turns this into
                        // "ATTR1#Colour\C". Several characteristics stored in one column therefore
                        // still get distinct keys.
                        oRow["FIELD_NAME"] = oWrenchDs.Tables[0].Rows[iLoop]["FIELD_NAME"] + "#" + oWrenchDs.Tables[0].Rows[iLoop]["CHAR_NAME"];
                        // Overrides the table's default TYPE "W" so custom rows can be told apart
                        // from fixed ones.
                        oRow["TYPE"] = "C";

                        dtUpdatedWorkspaceTask.Rows.Add(oRow);
                    }
                    for (int iLoop = 0; iLoop < oWrenchDs.Tables[1].Rows.Count; iLoop++)
                    {
                        oRow = dtUpdatedWorkspaceDoc.NewRow();

                        oRow["CAPTION"] = oWrenchDs.Tables[1].Rows[iLoop]["CHAR_NAME"];
                        oRow["FIELD_NAME"] = oWrenchDs.Tables[1].Rows[iLoop]["FIELD_NAME"] + "#" + oWrenchDs.Tables[1].Rows[iLoop]["CHAR_NAME"];
                        oRow["TYPE"] = "C";

                        dtUpdatedWorkspaceDoc.Rows.Add(oRow);
                    }

                }
                // The columns are added after the rows exist, so every existing row starts with
                // DBNull in both.
                dtUpdatedWorkspaceTask.Columns.Add("LINK", Type.GetType("System.Int32"));
                dtUpdatedWorkspaceTask.Columns.Add("SL_NO", Type.GetType("System.Int32"));
                dtUpdatedWorkspaceDoc.Columns.Add("LINK", Type.GetType("System.Int32"));
                dtUpdatedWorkspaceDoc.Columns.Add("SL_NO", Type.GetType("System.Int32"));
                for (int iLoop = 0; iLoop < dtUpdatedWorkspaceTask.Rows.Count; iLoop++)
                {
                    // IndexOf(row) equals iLoop here, so SL_NO is the 1-based position in the
                    // order rows were added: fixed fields first, then rule-set columns, then
                    // custom characteristics. The third row, for example, gets 3.
                    dtUpdatedWorkspaceTask.Rows[iLoop]["SL_NO"] = dtUpdatedWorkspaceTask.Rows[iLoop].Table.Rows.IndexOf(dtUpdatedWorkspaceTask.Rows[iLoop]) + 1;
                    dtUpdatedWorkspaceTask.Rows[iLoop]["LINK"] = DBNull.Value;
                    // Appends a backslash and the trimmed TYPE, so TASK_NAME becomes
                    // "TASK_NAME\W". The suffix keeps a fixed field and a custom entry with the
                    // same text apart. The primary key set below depends on these values being
                    // unique.
                    dtUpdatedWorkspaceTask.Rows[iLoop]["FIELD_NAME"] = dtUpdatedWorkspaceTask.Rows[iLoop]["FIELD_NAME"].ToString().Trim()+"\\"+ dtUpdatedWorkspaceTask.Rows[iLoop]["TYPE"].ToString().Trim();

                }
               
                    for (int iLoop = 0; iLoop < dtUpdatedWorkspaceDoc.Rows.Count; iLoop++)
                    {
                        dtUpdatedWorkspaceDoc.Rows[iLoop]["SL_NO"] = dtUpdatedWorkspaceDoc.Rows[iLoop].Table.Rows.IndexOf(dtUpdatedWorkspaceDoc.Rows[iLoop]) + 1;
                        dtUpdatedWorkspaceDoc.Rows[iLoop]["LINK"] = DBNull.Value;
                        dtUpdatedWorkspaceDoc.Rows[iLoop]["FIELD_NAME"] = dtUpdatedWorkspaceDoc.Rows[iLoop]["FIELD_NAME"].ToString().Trim()+"\\"+ dtUpdatedWorkspaceDoc.Rows[iLoop]["TYPE"].ToString().Trim();
                    }

                dtUpdatedWorkspaceTask.TableName = "WRENCH_TASK_TABLE";
                // Setting the key throws if two rows share a FIELD_NAME. This happens, for
                // example, when two rule-set rows give the same DESCRIPTION with different
                // progress types. The exception reaches the catch and the method returns false.
                dtUpdatedWorkspaceTask.PrimaryKey = (new DataColumn[] { dtUpdatedWorkspaceTask.Columns["FIELD_NAME"] });
                dtUpdatedWorkspaceDoc.TableName = "WRENCH_DOC_TABLE";
                dtUpdatedWorkspaceDoc.PrimaryKey = new DataColumn[] { dtUpdatedWorkspaceDoc.Columns["FIELD_NAME"] };
                // The caller's reference now points to a new set holding both tables.
                // AcceptChanges marks all their rows Unchanged.
                oDsExcelClone = new DataSet();
                oDsExcelClone.Tables.Add(dtUpdatedWorkspaceTask);
                oDsExcelClone.Tables.Add(dtUpdatedWorkspaceDoc);
                oDsExcelClone.AcceptChanges();
                return true;

            }
            catch (Exception ex)
            {
                sErr = WMsg.MsgManager.GetMessage("M_6382") + ex.Message;
                return false;
            }
            finally
            {
                // Only the local references are cleared; the tables stay alive through
                // oDsExcelClone.
                oRow = null;
                dtUpdatedWorkspaceDoc = null;
                dtUpdatedWorkspaceTask = null;
                oWrenchDs = null;

            }
        }
        //function Load Wrench Fields
        private int LoadWrenchFields(ref DataSet roDs, int iOrderId, ref string sErr)
        {
            int iRetVal;
            int iCtr = 1;
            // Each pair is a display caption followed by its target field name. The row order here
            // fixes the SL_NO numbering that LoadWrenchTable assigns later.
            string[,] dtArray = {
                                  
                              {"Sl. No:*","TASK_SL_NO"},
							  {"Task Genealogy:*","TASK_GENEALOGY"},
                               {"Task Name:*","TASK_NAME"},
                               {"Task Code","TASK_CODE"},
                               {"Task Revision Number","TASK_REVNO"},
                               {"Is Latest","IS_LATEST"},
                               {"Task Priority","PRIORITY"},
                               {"Forecasted Start","SCH_START_DATE"},
                               {"Forecasted Finish","SCH_FINISH_DATE"},
							   {"Planned Start","PLAN_START_DATE"},
                               {"Planned Finish","PLAN_FINISH_DATE"},
                               {"Actual Start","ACT_START_DATE"},
                               {"Internal Start","INTR_START_DATE"},
                               {"Internal Finish","INTR_FINISH_DATE"},
                               {"Early Start Date","EARLY_START_DATE"},
                               {"Early Finish Date","EARLY_FINISH_DATE"},
                               {"Early Percentage","EARLY_PERCENT"},
                               {"Late Start Date","LATE_START_DATE"},
                               {"Late Finish Date","LATE_FINISH_DATE"},
                               {"Late Percentage","LATE_PERCENT"},
                               {"Created By","CREATED_BY"},
                               {"Created On","CREATED_ON"},
                               {"Scheduled By","SCHEDULED_BY"},
                               {"Scheduled On","SCHEDULED_ON"},
                               {"Issued By","Issued_BY"},
                               {"Issued On","Issued_ON"},
                               {"Completed By","COMPLETED_BY"},
                               {"Completed On","COMPLETED_ON"},
                               {"Task Status","TASK_STATUS"},
                               {"Percentage Completed","PERCENT_COMPLETED"},
                               {"Customer Weightage Factor","CUST_WEIGHTAGE"},
                               {"Progress Contribution to Project","CONTRIBUTION_TO_PROJECT"},
                               {"Area Code","AREA_CODE"},
                               {"System Code","PART_GROUP_CODE"},
                               {"Part Number","PART_NO"},
                               {"Document Task","IS_DOCUMENTTASK"},
                               {"Document Genealogy","DOCUMENT_GENEALOGY"},
                               {"Document Number","DOC_NO"},
                               {"Sheet Number","SHEET_NO"},
                               {"Client Document Number","CLIENT_DOC_NO"},
                               {"Vendor Document Number","VENDOR_DOC_NO"},
                               {"Origin Type","DOC_ORGIN_NAME"},
                               {"Origin Name","DOC_ORGIN_CODE"},
                               {"Approval Requirement Code","APR_REQ_CODE"},
                               {"Approval Status Code","APR_STAT_CODE"},
                               {"Received Back Date","RECV_BACK_DATE"},
                               {"Client Reference","CLIENT_REF"},
                               {"Workspace User","WORKSPACE_USER"},
                               {"Task Workflow Team","WF_TEAM_NAME"},
                               {"Document workflow Team","DOC_WF_TEAM_NAME"},
                               {"Rule Set Name","RULE_SET_NAME"},
                               {"Milestone Task","IS_MILESTONE"},
                               {"Customer Schedule","IS_CUST_SCH"},
                               {"Task Remarks","REMARKS"},
                               {"Part Genealogy","PART_GENEALOGY"},
                               {"Weightage","WEIGHTAGE"},
                               {"Budgeted Quantity","BUDGETED_QUANTITY"},
                               {"Task UOM","UOM_STRING"},
                               {"Progress Contribution Towards","CONTRIBUTION_TOWARDS_STRING"},
                               {"Conversion Factor","CONVERSION_FACTOR"},
                               {"As Built Quantity","AS_BUILT_QUANTITY"},
                               {"Progress Captured As","PROGRESS_VALUE_TYPE_STRING"},
                               {"Alpha","ALPHA_VALUE"},
                               {"Beta","BETA_VALUE"},
                               {"Interval","BETA_INTERVAL"},
                               {"Distribution Type","BETA_DISTRIBUTION_TYPE"},
                               {"Parent WBS Level Code","PARENT_WBS_CODE"},
                               {"WBS Level Code","WBS_CODE"},
                               {"Is WBS Level","IS_SUMMARY"},
                               {"Forecasted Quantity","FORECAST_QUANTITY"},
                               {"Forecasted Duration","FORECAST_DURATION"},
                               {"Forecasted Cost","FORECAST_COST"},
                               {"Actual Quantity","ACTUAL_QUANTITY"},
                               {"Actual Cost","ACTUAL_COST"},
                               {"Budgeted Duration","BUDGETED_DURATION"},
                               {"Edit Schedule Dates","PLANNING_MODE"},
                               {"Edit Actual Dates","EDIT_ACTUAL"}
                           };

            // Document-side pairs, loaded into table 1 in this order.
            string[,] dtDocArray = {
                                        {"Document Genealogy:*","DOCUMENT_GENEALOGY"},
                                        {"Document Number:*","DOCUMENT_NO"},
                                        {"Document Description","DOC_DESC"},
                                        {"Document Revision Number:*","P_DOC_REV_NO"},
                                        {"Client Document Number","CLIENT_DOC_NO"},
                                        {"Vendor Document Number","VENDOR_DOC_NO"},
                                        {"Sheet Number","DOC_SHEET_NO"},
                                        {"Sheet Size","DOC_SHEET_SIZE_DESC"},
                                        {"Number of sheets","NO_OF_SHEETS"},
                                        {"File Path:*","DOC_FILE_PATH"},
                                        {"Specter File Path","SPEC_FILE_PATH"},
                                        {"Link Type","LINK_TYPE"}
                                    };
            // One-element array because GetData takes a list of queries and only one query is run
            // here.
            string[] sQueryArray = new string[1];
            DataRow oRow;
            DataRow oRowW = null;
            DataRow[] oRowsArray = null;
            DataTable dt;
            DataSet oOriginDs = null;
            sErr = string.Empty;
            try
            {
                // Creatiing Dataset with 2 tables(Tasks and Doc Tables
                //Table 1 columns Caption, Field_name and type
                roDs = new DataSet();
                // The loop runs exactly twice, with iCtr 1 then 2. Each pass adds a new table,
                // which fixes index 0 as tasks and index 1 as documents.
                do
                {
                    dt = roDs.Tables.Add();
                    dt.Columns.AddRange(new DataColumn[] { new DataColumn("CAPTION", typeof(System.String)), new DataColumn("FIELD_NAME", typeof(System.String)), new DataColumn("TYPE", typeof(System.String)) });
                    // Every row added without an explicit TYPE, including the rule-set rows added
                    // below, gets "W".
                    dt.Columns["TYPE"].DefaultValue = "W";
                    switch (iCtr)/*based on the tables task or docs*/
                    {
                        case 1:
                            // Length of a two-dimensional array counts every element, so Length /
                            // 2 is the number of pairs. The 12 document pairs, for example, give
                            // Length 24 and 12 iterations.
                            for (int iLoop = 0; iLoop < (dtArray.Length / 2); iLoop++)
                            {
                                oRow = dt.NewRow();
                                oRow["CAPTION"] = dtArray[iLoop, 0];
                                oRow["FIELD_NAME"] = dtArray[iLoop, 1];
                                dt.Rows.Add(oRow);
                            }
                            break;
                        case 2:
                            for (int iLoop = 0; iLoop < (dtDocArray.Length / 2); iLoop++)
                            {
                                oRow = dt.NewRow();
                                oRow["CAPTION"] = dtDocArray[iLoop, 0];
                                oRow["FIELD_NAME"] = dtDocArray[iLoop, 1];
                                dt.Rows.Add(oRow);
                            }
                            break;
                    }
                } while (++iCtr <= 2);
                roDs.AcceptChanges();

                // When IntegratePart is 0 the PART_NO field is taken out of the task catalogue.
                // Any error in this step is swallowed.
                if (oTools != null && oTools.IntegratePart == 0)
                {
                    //remove part no
                    try
                    {
                        if (roDs != null && roDs.Tables.Count > 0)
                        {
                            // Only the first matching row is removed; the fixed array contains
                            // PART_NO once.
                            oRowsArray = roDs.Tables[0].Select("FIELD_NAME='PART_NO'");
                            if (oRowsArray != null && oRowsArray.Length > 0)
                            {
                                roDs.Tables[0].Rows.Remove(oRowsArray[0]);
                                roDs.AcceptChanges();
                            }
                        }
                    }
                    catch
                    {
                        //ignore.
                    }
                }

                try
                {
                    // Rule-set columns are added only for a positive order id. A failure anywhere
                    // in this block is swallowed, leaving the fixed fields in place and the method
                    // still returning 1.
                    if (iOrderId > 0)
                    {
                        int iProgValuetype = 0;
                        // The order id is an int, so it is concatenated into the query as digits.
                        // The query yields one DESCRIPTION (rule set name, a dash, rule
                        // description) per distinct pair with its PROGRESS_VALUE_TYPE.
                        sQueryArray[0] = "*,SELECT DISTINCT   RS.RULE_SET_NAME+'-'+ OWF.RULE_DESCRIPTION DESCRIPTION,RS.PROGRESS_VALUE_TYPE   FROM ORDER_RULE OWF  INNER JOIN ORDER_RULE_SET_MSTR RS   ON RS.RULE_SET_ID = OWF.RULE_SET_ID  where RS.ORDER_ID =" + iOrderId;

                        // Reads through oTools.ApplicationName, whereas GetCustomProperty reads
                        // through oTools.Native.
                        iRetVal = oTools.GetData(oTools.ApplicationName, sQueryArray, ref oOriginDs, ref sErr);
                        if (iRetVal == 1)
                        {
                            if (oOriginDs.Tables[0].Rows.Count > 0)
                            {
                                // Each rule-set description D always yields five task rows:
                                // D(Planned), D(Forecasted), D(Late), D(Early) and D(Schedule
                                // Code). Only the last uses an underscore in FIELD_NAME
                                // (D(Schedule_Code)) while its caption keeps the space.
                                for (int i = 0; i < oOriginDs.Tables[0].Rows.Count; i++)
                                {
                                    oRowW = oOriginDs.Tables[0].Rows[i];
                                    oRow = roDs.Tables[0].NewRow();
                                    oRow["CAPTION"] = oRowW["DESCRIPTION"].ToString() + "(Planned)";
                                    oRow["FIELD_NAME"] = oRowW["DESCRIPTION"].ToString() + "(Planned)";
                                    roDs.Tables[0].Rows.Add(oRow);
                                    oRow = roDs.Tables[0].NewRow();
                                    oRow["CAPTION"] = oRowW["DESCRIPTION"].ToString() + "(Forecasted)";
                                    oRow["FIELD_NAME"] = oRowW["DESCRIPTION"].ToString() + "(Forecasted)";
                                    roDs.Tables[0].Rows.Add(oRow);
                                    oRow = roDs.Tables[0].NewRow();
                                    oRow["CAPTION"] = oRowW["DESCRIPTION"].ToString() + "(Late)";
                                    oRow["FIELD_NAME"] = oRowW["DESCRIPTION"].ToString() + "(Late)";
                                    roDs.Tables[0].Rows.Add(oRow);
                                    oRow = roDs.Tables[0].NewRow();
                                    oRow["CAPTION"] = oRowW["DESCRIPTION"].ToString() + "(Early)";
                                    oRow["FIELD_NAME"] = oRowW["DESCRIPTION"].ToString() + "(Early)";
                                    roDs.Tables[0].Rows.Add(oRow);
                                    oRow = roDs.Tables[0].NewRow();
                                    oRow["CAPTION"] = oRowW["DESCRIPTION"].ToString() + "(Schedule Code)";
                                    oRow["FIELD_NAME"] = oRowW["DESCRIPTION"].ToString() + "(Schedule_Code)";
                                    roDs.Tables[0].Rows.Add(oRow);

                                    // The extra rows depend on the progress value type. Type 0
                                    // adds Percentage, type 1 adds Weightage, type 2 adds
                                    // Estimated Quantity and New Quantity, and type 3 adds
                                    // Percentage and New Quantity. A non-numeric value or any
                                    // other number adds nothing. For example, a description
                                    // "RS1-Civil" with type 2 yields seven rows in all.
                                    if (int.TryParse(oRowW["PROGRESS_VALUE_TYPE"].ToString(), out iProgValuetype))
                                    {
                                        if (iProgValuetype == 0)
                                        {
                                            #region Weightage is Percentage
                                            oRow = roDs.Tables[0].NewRow();
                                            oRow["CAPTION"] = oRowW["DESCRIPTION"].ToString() + "(Percentage)";
                                            oRow["FIELD_NAME"] = oRowW["DESCRIPTION"].ToString() + "(Percentage)";
                                            roDs.Tables[0].Rows.Add(oRow);
                                            #endregion
                                        }

                                        if (iProgValuetype == 1)
                                        {
                                            #region code for Weightage
                                            oRow = roDs.Tables[0].NewRow();
                                            oRow["CAPTION"] = oRowW["DESCRIPTION"].ToString() + "(Weightage)";
                                            oRow["FIELD_NAME"] = oRowW["DESCRIPTION"].ToString() + "(Weightage)";
                                            roDs.Tables[0].Rows.Add(oRow);
                                            #endregion
                                        }
                                        //For Estimated Quantity
                                        if (iProgValuetype == 2)
                                        {
                                            #region code for Estimated Quantity
                                            oRow = roDs.Tables[0].NewRow();
                                            oRow["CAPTION"] = oRowW["DESCRIPTION"].ToString() + "(Estimated Quantity)";
                                            // As with Schedule Code, the caption keeps the space
                                            // while FIELD_NAME uses an underscore.
                                            oRow["FIELD_NAME"] = oRowW["DESCRIPTION"].ToString() + "(Estimated_Quantity)";
                                            roDs.Tables[0].Rows.Add(oRow);
                                            oRow = roDs.Tables[0].NewRow();
                                            oRow["CAPTION"] = oRowW["DESCRIPTION"].ToString() + "(New Quantity)";
                                            oRow["FIELD_NAME"] = oRowW["DESCRIPTION"].ToString() + "(New_Quantity)";
                                            roDs.Tables[0].Rows.Add(oRow);
                                            #endregion
                                        }
                                        if (iProgValuetype == 3)
                                        {
                                            #region code for Percentage and New Quantity
                                            oRow = roDs.Tables[0].NewRow();
                                            oRow["CAPTION"] = oRowW["DESCRIPTION"].ToString() + "(Percentage)";
                                            oRow["FIELD_NAME"] = oRowW["DESCRIPTION"].ToString() + "(Percentage)";
                                            roDs.Tables[0].Rows.Add(oRow);
                                            oRow = roDs.Tables[0].NewRow();
                                            oRow["CAPTION"] = oRowW["DESCRIPTION"].ToString() + "(New Quantity)";
                                            oRow["FIELD_NAME"] = oRowW["DESCRIPTION"].ToString() + "(New_Quantity)";
                                            roDs.Tables[0].Rows.Add(oRow);
                                            #endregion
                                        }
                                    }
                                }
                                // Committed only when at least one rule-set row was read.
                                roDs.AcceptChanges();
                            }
                        }
                    }
                }
                catch
                {
                    //ignore
                }
                return 1;
            }
            catch (Exception e)
            {
                // Only failures while building the base tables reach here; roDs may then hold a
                // partly filled set.
                sErr = e.Message;
                return -1;
            }
            finally
            {
                dtArray = null;
                dtDocArray = null;
                dt = null;
                oRow = null;
                oRowW = null;
                oRowsArray = null;
                oOriginDs = null;
            }
        }

        /// <summary>
        /// Runs two queries in a single GetData call against oTools.Native, each returning distinct
        /// characteristics sorted by CHAR_NAME. The first selects OBJ_TYPE 1 and the second
        /// OBJ_TYPE 0, and LoadWrenchTable reads them as task and document lists. Returns 1 on
        /// success, or -1 with rsErr prefixed by message M_5866.
        /// </summary>
        private int GetCustomProperty(ref DataSet oDsCustomChar, ref string rsErr)
        {
            int iRetVal = -1;
            string sQuery = string.Empty;
            string[] dtArray = new string[2];
            try
            {
                oDsCustomChar = new DataSet();
                // The object-type link is a LEFT JOIN here, so a task characteristic without a
                // matching link still appears, with a null FIELD_NAME.
                dtArray[0] = "*,SELECT DISTINCT CHAR_NAME ,CM.CHAR_ID,COT.FIELD_NAME,CM.TABLE_ID " +
                            " FROM CUSTOM_OBJ_TYPE_CLASS_LINK CL" +
                            " LEFT JOIN CUSTOM_CLASS_CHAR_MSTR CLC  ON CL.CLASS_ID=CLC.CLASS_ID" +
                            " LEFT JOIN CUSTOM_CHAR_MSTR CM ON CLC.CHAR_ID=CM.CHAR_ID" +
                            " LEFT JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = CL.FIELD_OBJECT_TYPE" +
                            " WHERE CL.OBJ_TYPE=1 AND CM.FIELD_NAME IS NOT NULL ORDER BY CHAR_NAME";

                // This query uses an INNER JOIN on the object-type link, so document
                // characteristics without a matching link are dropped.
                dtArray[1] = "*,SELECT DISTINCT CHAR_NAME ,CM.CHAR_ID,COT.FIELD_NAME,CM.TABLE_ID " +
                            " FROM CUSTOM_OBJ_TYPE_CLASS_LINK CL" +
                            " LEFT JOIN CUSTOM_CLASS_CHAR_MSTR CLC  ON CL.CLASS_ID=CLC.CLASS_ID" +
                            " LEFT JOIN CUSTOM_CHAR_MSTR CM ON CLC.CHAR_ID=CM.CHAR_ID" +
                            " INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = CL.FIELD_OBJECT_TYPE" +
                            " WHERE CL.OBJ_TYPE=0 AND CM.FIELD_NAME IS NOT NULL ORDER BY  CHAR_NAME";

                iRetVal = oTools.GetData(oTools.Native, dtArray, ref oDsCustomChar, ref rsErr);
                // Turning a non-1 result into an exception routes it through the catch, which adds
                // the M_5866 prefix to GetData's message.
                if (iRetVal != 1)
                    throw new Exception(rsErr);
                return 1;
            }
            catch (Exception exp)
            {
                rsErr = WMsg.MsgManager.GetMessage("M_5866") + exp.Message;
                return -1;
            }
        }
        //Function to Get the File Name
        public int GetFileDetails(ref string sFieName, int iIsTemplate, ref string sErr)
        {
            //Declaration Section
            string strFileToBeOpened = string.Empty;
            OpenFileDialog dlgOpen = null;
            try
            {

                //If Import using Generated Template then, get the file name.
                if (iIsTemplate == 1)
                {
                    strFileToBeOpened = GetTemplate(ref sErr);
                    // This fails only when the path is empty and sErr is set. A template id that
                    // does not parse leaves sErr empty, so that case falls through and returns 0
                    // instead of -1.
                    if (strFileToBeOpened.Trim().Equals(string.Empty) && sErr != string.Empty)
                        return - 1;
                }// if import using existing Excel....
                else if (iIsTemplate == 0)
                {
                    dlgOpen = new OpenFileDialog();
                    // The .xlsx entry comes first, so it is the dialog's initial filter.
                    dlgOpen.Filter = "Excel files (*.xlsx)|*.xlsx|Excel files (*.xls)|*.xls";
                    if (dlgOpen.ShowDialog() != DialogResult.Cancel)
                    {
                        oTools.Msg("Loading Data...");
                        // The message and wait cursor are set before the write check and are not
                        // reset in this method.
                        Cursor.Current = Cursors.WaitCursor;
                        if (!dlgOpen.FileName.Trim().Equals(string.Empty))
                        {
                            // Stops when CanWrite reports the file cannot be written. The catch
                            // then replaces whatever CanWrite put in sErr with this exception's
                            // text.
                            if (!oTools.CanWrite(dlgOpen.FileName.Trim(), ref  sErr))
                                throw new Exception("Bulk Import operation aborted!\nThe selected file is opened outside wrench or READ-ONLY. Close the file and try again.");
                        }
                        // A cancelled dialog leaves the path empty, which leads to the 0 result
                        // below.
                        strFileToBeOpened = dlgOpen.FileName;
                    }

                }
                if (strFileToBeOpened == string.Empty)
                    return 0;
                sFieName = strFileToBeOpened;
                return 1;
            }
            catch (Exception Excep)
            {
                sErr = Excep.Message;
                return -1;
            }
            finally
            {
                // The dialog is disposed on every path, including the error path.
                if (dlgOpen != null)
                    dlgOpen.Dispose();
                dlgOpen = null;
            }
        }

        /// <summary>
        /// Downloads the first row of the non-mapped template list into the temp folder and returns
        /// its local path. It returns an empty string when the lookup or the id parse fails.
        /// An exception, such as from an empty result set or a failed copy, also yields an empty
        /// string, with its message in sErr.
        /// </summary>
        private string GetTemplate(ref string sErr)
        {
            bool bRes;
            int iRetVal = -1;
            int iFileid = -1;
            sErr = string.Empty;
            string strExcelPath = string.Empty;
            string sFileName;
            DataSet oFileDs = null;
            try
            {
                Utilities.DocumentTools oDocTools;
                CommomSearch oCommomSearchs = new CommomSearch(ref oTools);
                iRetVal = oCommomSearchs.Get_NonMappedTemplates(ref oFileDs, ref sErr);
                if (iRetVal == -1)
                    return string.Empty;
                // Only the first returned template row is used.
                bRes = int.TryParse(oFileDs.Tables[0].Rows[0]["FILE_ID"].ToString(), out  iFileid);
                if (!bRes)
                    return string.Empty;
                sFileName = oFileDs.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString().Trim();
                // The file keeps its stored original name inside the user's temp folder.
                strExcelPath = System.IO.Path.GetTempPath() + "\\" + sFileName;
                oDocTools = new Utilities.DocumentTools(ref oTools);
                // strExcelPath is passed by ref, and its value after the call is what this method
                // returns.
                iRetVal = oDocTools.Copy_File(iFileid, ref strExcelPath, ref sErr);
                if (iRetVal == -1)
                {
                    // Copy_File's own error text in sErr is replaced by message M_5539.
                    sErr = WMsg.MsgManager.GetMessage("M_5539");
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                return string.Empty;
            }

            return strExcelPath;

        }


        /// <summary>
        /// Expects oDsExcelClone to hold an EXCEL_SHEET table whose first row contains header text.
        /// Header cells become column captions, blank-header columns and the four error/warning
        /// columns are removed, and the remaining captions are returned in sExcelColums. It then
        /// makes sure EXCEL_TASK_COLUMNS and EXCEL_DOC_COLUMNS exist and are empty. The header row
        /// itself stays in the sheet as a data row.
        /// </summary>
        public bool InitializeExcelClone(ref DataSet oDsExcelClone, ref string[] sExcelColums, ref string sErr)
        {
            int iCount;
            DataTable oDtExcelTaskColumns, oDtExcelDocColumns;
            DataColumn oColumns;
            try
            {
                iCount = 0;
                // Removing a column shifts the later ones left, so iCount-- makes the loop check
                // the same index again. With headers "A", "" and "B", index 1 is removed, iCount
                // returns to 1, and "B" then gets its caption at index 1.
                for (; iCount < oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Count; iCount++)
                {
                    // A sheet with no rows throws here, which ends in a false result with the
                    // M_5847 prefix.
                    if (oDsExcelClone.Tables["EXCEL_SHEET"].Rows[0][iCount].ToString().Trim() != "")
                    {
                        oDsExcelClone.Tables["EXCEL_SHEET"].Columns[iCount].Caption = oDsExcelClone.Tables["EXCEL_SHEET"].Rows[0][iCount].ToString().Trim();
                    }
                    else
                    {
                        oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Remove(oDsExcelClone.Tables["EXCEL_SHEET"].Columns[iCount]);
                        iCount--;
                    }
                }
                oDsExcelClone.Tables["EXCEL_SHEET"].AcceptChanges();

                // A sheet whose header cells are all blank loses every column and is rejected.
                if (oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Count == 0)
                {
                    throw new Exception("Please select a valid excel to import.");
                }
                try
                {
                    // Only positions 0 to 3 are checked, each against one fixed caption, and a
                    // match is renamed so the removals below can find it by ColumnName. A matching
                    // caption at any other position is not renamed.
                    if (oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Count > 0 && oDsExcelClone.Tables["EXCEL_SHEET"].Columns[0].Caption.ToUpper() == "TASK ERRORS")
                        oDsExcelClone.Tables["EXCEL_SHEET"].Columns[0].ColumnName = "TASK ERRORS";
                    if (oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Count > 1 && oDsExcelClone.Tables["EXCEL_SHEET"].Columns[1].Caption.ToUpper() == "TASK WARNINGS")
                        oDsExcelClone.Tables["EXCEL_SHEET"].Columns[1].ColumnName = "TASK WARNINGS";
                    if (oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Count > 2 && oDsExcelClone.Tables["EXCEL_SHEET"].Columns[2].Caption.ToUpper() == "DOCUMENT ERRORS")
                        oDsExcelClone.Tables["EXCEL_SHEET"].Columns[2].ColumnName = "DOCUMENT ERRORS";
                    if (oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Count > 3 && oDsExcelClone.Tables["EXCEL_SHEET"].Columns[3].Caption.ToUpper() == "DOCUMENT WARNINGS") oDsExcelClone.Tables["EXCEL_SHEET"].Columns[3].ColumnName = "DOCUMENT WARNINGS";

                    // The removals match ColumnName, not caption, so they only catch columns
                    // renamed above or already named this way.
                    if (oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Contains("TASK ERRORS")) oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Remove("TASK ERRORS");
                    if (oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Contains("TASK WARNINGS")) oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Remove("TASK WARNINGS");
                    if (oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Contains("DOCUMENT ERRORS")) oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Remove("DOCUMENT ERRORS");
                    if (oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Contains("DOCUMENT WARNINGS")) oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Remove("DOCUMENT WARNINGS");
                    oDsExcelClone.AcceptChanges();
                }
                catch (Exception)
                {
                    // Any failure in the rename step, such as a DuplicateNameException when
                    // another column already carries the same ColumnName, is reported as an
                    // invalid workbook.
                    throw new Exception("Please select a valid excel to import.");
                }
                iCount = 0;
                // The array is sized to the columns left after cleanup, so its order matches the
                // sheet's column order.
                sExcelColums = new string[oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Count];
                for (int iLoop = 0; iLoop < oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Count; iLoop++)
                {
                    oColumns = oDsExcelClone.Tables["EXCEL_SHEET"].Columns[iLoop];
                    sExcelColums[iCount++] = oColumns.Caption.ToString().Trim();
                }
                // Tables[name] returns null when the table is absent. In that case the table is
                // created with an SL_NO primary key; otherwise its rows are cleared and its schema
                // kept.
                oDtExcelTaskColumns = oDsExcelClone.Tables["EXCEL_TASK_COLUMNS"];
                if (oDtExcelTaskColumns == null)
                {
                    oDtExcelTaskColumns = oDsExcelClone.Tables.Add();
                    oDtExcelTaskColumns.TableName = "EXCEL_TASK_COLUMNS";
                    oDtExcelTaskColumns.Columns.Add(new DataColumn("SL_NO", typeof(System.Int32)));
                    oDtExcelTaskColumns.Columns.Add(new DataColumn("EXCEL_COLUMN_NAME", typeof(System.String)));
                    oDtExcelTaskColumns.Columns.Add(new DataColumn("EXCEL_COLUMN_CAPTION", typeof(System.String)));
                    oDtExcelTaskColumns.PrimaryKey = new DataColumn[] { oDtExcelTaskColumns.Columns["SL_NO"] };
                }
                else
                {
                    oDtExcelTaskColumns.Rows.Clear();
                }

                // Same create-or-clear handling as the task table, for the document column
                // mapping.
                oDtExcelDocColumns = oDsExcelClone.Tables["EXCEL_DOC_COLUMNS"];
                if (oDtExcelDocColumns == null)
                {
                    oDtExcelDocColumns = oDsExcelClone.Tables.Add();
                    oDtExcelDocColumns.TableName = "EXCEL_DOC_COLUMNS";
                    oDtExcelDocColumns.Columns.Add(new DataColumn("SL_NO", typeof(System.Int32)));
                    oDtExcelDocColumns.Columns.Add(new DataColumn("EXCEL_COLUMN_NAME", typeof(System.String)));
                    oDtExcelDocColumns.Columns.Add(new DataColumn("EXCEL_COLUMN_CAPTION", typeof(System.String)));
                    oDtExcelDocColumns.PrimaryKey = new DataColumn[] { oDtExcelDocColumns.Columns["SL_NO"] };
                }
                else
                {
                    oDtExcelDocColumns.Rows.Clear();
                }
            }
            catch (Exception ex)
            {
                // The exception text is prefixed by message M_5847; tables already changed above
                // stay changed.
                sErr = WMsg.MsgManager.GetMessage("M_5847") + ex.Message;
                return false;
            }
            finally
            {
                oDtExcelTaskColumns = null;
                oDtExcelDocColumns = null;
                oColumns = null;
            }
            // Reached only when no exception occurred; the finally block runs first and clears
            // only local references.
            return true;
        }
    }
}
