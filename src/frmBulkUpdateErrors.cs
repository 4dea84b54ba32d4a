/*
 * Shows imported task rows in a grid for review and lets the user either close the window or
 * accept the rows. Whoever opens the form must fill the public DataSet before the form loads. On
 * Load, the first table's coded priority and yes/no values are replaced with text, and a numeric
 * serial-number column may be added for sorting. The table's DefaultView is then bound to the grid
 * and internal columns are hidden. Accepting empties the error, warning and drop columns, turns
 * the quantity and factor fields into decimals or empty values, commits everything, sets the
 * public import flag and closes the form. Both buttons and Load send any exception to the Tools
 * error log instead of letting it escape.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using Shared;
using System.Reflection;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;


namespace ImportWizard
{
    public partial class frmBulkUpdateErrors : System.Windows.Forms.Form
    {
        #region "Class Level Variable"
        /// <summary>
        /// Logging target for the catch blocks; only the ref constructor sets it.
        /// </summary>
        private Tools oTools;
        /// <summary>
        /// Only Table 0 is read, and it is changed in place. It must be filled before the form is
        /// shown, because the Load handler reads it once. Both buttons then act on the same object
        /// the caller supplied.
        /// </summary>
        public DataSet oDsDetails = new DataSet();
        private int iOrderId = -2;
        DataSet oDsMasters = null;
        DataTable oDtExportData = null;
        /// <summary>
        /// Set to true in one place only, just before the accept path closes the form. The close
        /// button leaves it false, so after the form closes a caller can tell whether the rows were
        /// accepted.
        /// </summary>
        public bool bImport = false;
        string sErr = string.Empty;
        DataTable oDtTable = new DataTable();
        int iLoadedalreadyOnce = 0;
        #endregion

        #region "Constructor"

        public frmBulkUpdateErrors()
        {
            InitializeComponent();
        }

        //Initalisation of tools
        public frmBulkUpdateErrors(ref Tools roTools)
        {
            InitializeComponent();
            this.oTools = roTools;            
        }

        #endregion

        #region "Events"
                
        /// <summary>
        /// Everything up to the grid setup runs only when Table 0 has at least one row. With no
        /// rows, the grid is never bound and only the CWEIManager setup below runs.
        /// </summary>
        void frmBulkUpdateErrors_Load(object sender, System.EventArgs e)
        {
            try
            {

                if (oDsDetails != null && oDsDetails.Tables.Count > 0 && oDsDetails.Tables[0].Rows.Count > 0)
                {

                    // The decoding works cell by cell, and each column is checked for existence
                    // first, so a sheet without one of these columns is simply skipped for it. A
                    // value that matches none of the codes is kept as it is: a priority of "1"
                    // becomes "MEDIUM", while "5" stays "5".
                    for (int i = 0; i < oDsDetails.Tables[0].Rows.Count; i++)
                    {

                        if (oDsDetails.Tables[0].Columns.Contains("Task Priority"))
                        {
                            if (oDsDetails.Tables[0].Rows[i]["Task Priority"].ToString().Equals("0"))
                                oDsDetails.Tables[0].Rows[i]["Task Priority"] = "LOW";
                            else if (oDsDetails.Tables[0].Rows[i]["Task Priority"].ToString().Equals("1"))
                                oDsDetails.Tables[0].Rows[i]["Task Priority"] = "MEDIUM";
                            else if (oDsDetails.Tables[0].Rows[i]["Task Priority"].ToString().Equals("2"))
                                oDsDetails.Tables[0].Rows[i]["Task Priority"] = "HIGH";

                        }

                        if (oDsDetails.Tables[0].Columns.Contains("Milestone Task"))
                        {
                            if (oDsDetails.Tables[0].Rows[i]["Milestone Task"].ToString().Equals("0"))

                                oDsDetails.Tables[0].Rows[i]["Milestone Task"] = "NO";

                            else if (oDsDetails.Tables[0].Rows[i]["Milestone Task"].ToString().Equals("1"))

                                oDsDetails.Tables[0].Rows[i]["Milestone Task"] = "YES";

                        }

                        if (oDsDetails.Tables[0].Columns.Contains("Customer Schedule"))
                        {
                            if (oDsDetails.Tables[0].Rows[i]["Customer Schedule"].ToString().Equals("0"))

                                oDsDetails.Tables[0].Rows[i]["Customer Schedule"] = "NO";

                            else if (oDsDetails.Tables[0].Rows[i]["Customer Schedule"].ToString().Equals("1"))

                                oDsDetails.Tables[0].Rows[i]["Customer Schedule"] = "YES";
                        }
                    }

                    // Commits the decoded text as the rows' original values, so the decoding
                    // itself does not leave the rows marked as modified.
                    oDsDetails.AcceptChanges();
                    if (oDsDetails.Tables[0].Columns.Contains("Sl No"))
                    {
                        oDsDetails.Tables[0].Columns["Sl No"].ColumnName = "Sl. No";
                    }
                    // PRIMAVERA P6 DESIGN CHANGES 2013-01-27 BEGIN :-
                    if (oDsDetails.Tables[0].Columns.Contains("PGS"))
                    {
                        // The column is removed from the table itself, not just hidden, so it is
                        // gone from the data the caller gets back too.
                        oDsDetails.Tables[0].Columns.Remove("PGS");
                        oDsDetails.AcceptChanges();
                    }
                    // PRIMAVERA P6 DESIGN CHANGES 2013-01-27 END :-

                    if (!oDsDetails.Tables[0].Columns.Contains("SL_NO"))
                    {
                        // The text serial column is renamed SL_NO, and a computed Int32 column
                        // takes over the "Sl No" name. This makes the sort numeric: "10" comes
                        // after "9", not between "1" and "2" as it would as text.
                        if (oDsDetails.Tables[0].Columns.Contains("Sl No"))
                        {
                            oDsDetails.Tables[0].Columns["Sl No"].ColumnName = "SL_NO";
                            DataColumn newcol = new DataColumn();

                            newcol.DataType = System.Type.GetType("System.Int32");

                            newcol.ColumnName = "Sl No";

                            // Being an expression column, its values are recalculated from SL_NO
                            // and cannot be edited directly. A SL_NO value that cannot convert to
                            // Int32 makes the conversion throw, and the Load catch block handles
                            // it.
                            newcol.Expression = "Convert(SL_NO,'System.Int32')";


                            oDsDetails.Tables[0].Columns.Add(newcol);



                            // Ordinal 3 puts the computed serial column fourth among the table's
                            // columns.
                            oDsDetails.Tables[0].Columns["Sl No"].SetOrdinal(3);

                            oDsDetails.Tables[0].DefaultView.Sort = "Sl No";

                        }
                    }
                    // Binding the DefaultView, not the table, is what makes the "Sl No" sort apply
                    // in the grid. The grid's columns come from this binding, so all the hiding
                    // below has to happen after it.
                    grdTasks.DataSource = oDsDetails.Tables[0].DefaultView;

                    // Hide extra columns
                    if (oDsDetails != null && oDsDetails.Tables.Count > 0)
                    {
                        // Each grid column is looked up by its field name only after the table is
                        // confirmed to have that field. The list can therefore cover fields that
                        // some imports do not bring.
                        if (oDsDetails.Tables[0].Columns.Contains("TYPE1"))
                            gvTasks.Columns["TYPE1"].Visible = false;

                        if (oDsDetails.Tables[0].Columns.Contains("TYPE2"))
                            gvTasks.Columns["TYPE2"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("TYPE3"))
                            gvTasks.Columns["TYPE3"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("TYPE4"))
                            gvTasks.Columns["TYPE4"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("TYPE5"))
                            gvTasks.Columns["TYPE5"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("TYPE6"))
                            gvTasks.Columns["TYPE6"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("TYPE7"))
                            gvTasks.Columns["TYPE7"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("TYPE8"))
                            gvTasks.Columns["TYPE8"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("TYPE31"))
                            gvTasks.Columns["TYPE31"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("TYPE61"))
                            gvTasks.Columns["TYPE61"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("INTRSDATE"))
                            gvTasks.Columns["INTRSDATE"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("INTRFDATE"))
                            gvTasks.Columns["INTRFDATE"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("B_DUR"))
                            gvTasks.Columns["B_DUR"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("C_WTFACT"))
                            gvTasks.Columns["C_WTFACT"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("TO_DROP"))
                            gvTasks.Columns["TO_DROP"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("DOC_GENO_KEY"))
                            gvTasks.Columns["DOC_GENO_KEY"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("WF_TEAM_ID"))
                            gvTasks.Columns["WF_TEAM_ID"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("STATUS_UPDATE_METHOD"))
                            gvTasks.Columns["STATUS_UPDATE_METHOD"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("AREACODE_ID"))
                            gvTasks.Columns["AREACODE_ID"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("LOGIN_ID"))
                            gvTasks.Columns["LOGIN_ID"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("IS_ERROR2"))
                            gvTasks.Columns["IS_ERROR2"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("IS_ERROR1"))
                            gvTasks.Columns["IS_ERROR1"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("STRUCTURE_ID"))
                            gvTasks.Columns["STRUCTURE_ID"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("LAST_EDITED_BY"))
                            gvTasks.Columns["LAST_EDITED_BY"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("LAST_EDITED_ON"))
                            gvTasks.Columns["LAST_EDITED_ON"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("SET_BUD_AS_WEIGHTAGE"))
                            gvTasks.Columns["SET_BUD_AS_WEIGHTAGE"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("ORDER_ID"))
                            gvTasks.Columns["ORDER_ID"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("TASK_ID"))
                            gvTasks.Columns["TASK_ID"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("PARENT_ID"))
                            gvTasks.Columns["PARENT_ID"].Visible = false;                        
                        if (oDsDetails.Tables[0].Columns.Contains("SL_NO"))
                        { 
                            if (gvTasks.Columns.Contains(gvTasks.Columns["Sl_No"]))
                                gvTasks.Columns["Sl_No"].Visible = false;
                        }

                        if (oDsDetails.Tables[0].Columns.Contains("IS_ERROR3"))
                            gvTasks.Columns["IS_ERROR3"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("PROJECT_ID"))
                            gvTasks.Columns["PROJECT_ID"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("PRED_TASK_IDS"))
                            gvTasks.Columns["PRED_TASK_IDS"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("PRED_DETAILS"))
                            gvTasks.Columns["PRED_DETAILS"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("Issued_BY"))
                            gvTasks.Columns["Issued_BY"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("Issued_ON"))
                            gvTasks.Columns["Issued_ON"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("APR_REQ_CODE"))
                            gvTasks.Columns["APR_REQ_CODE"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("APR_STAT_CODE"))
                            gvTasks.Columns["APR_STAT_CODE"].Visible = false;


                        if (oDsDetails.Tables[0].Columns.Contains("RECV_BACK_DATE"))
                            gvTasks.Columns["RECV_BACK_DATE"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("CLIENT_REF"))
                            gvTasks.Columns["CLIENT_REF"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("Task Identifier"))
                            gvTasks.Columns["Task Identifier"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("WBS Identifier"))
                            gvTasks.Columns["WBS Identifier"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("Parent Task Identifier"))
                            gvTasks.Columns["Parent Task Identifier"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("UOM"))
                            gvTasks.Columns["UOM"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("CONTRIBUTION_TOWARDS"))
                            gvTasks.Columns["CONTRIBUTION_TOWARDS"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("PROGRESS_VALUE_TYPE"))
                            gvTasks.Columns["PROGRESS_VALUE_TYPE"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("BETA_INTERVAL"))
                            gvTasks.Columns["BETA_INTERVAL"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("BETA_DISTRIBUTION_TYPE"))
                            gvTasks.Columns["BETA_DISTRIBUTION_TYPE"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("TASK_REVNO"))
                            gvTasks.Columns["TASK_REVNO"].Visible = false;
                        
                        // EWI holds the error text. It is shown under the caption "Error" with the
                        // memo popup editor from the designer, which opens on double-click and
                        // takes at most 255 characters.
                        if (oDsDetails.Tables[0].Columns.Contains("EWI"))
                        {
                            gvTasks.Columns["EWI"].ColumnEdit = rpiMemoExEdit;
                            gvTasks.Columns["EWI"].Caption = "Error";
                        }
                        // WARNING gets the same popup editor so that long warning text can be read
                        // in full, but it keeps its own caption.
                        if (oDsDetails.Tables[0].Columns.Contains("WARNING"))
                        {
                            gvTasks.Columns["WARNING"].ColumnEdit = rpiMemoExEdit;
                        }

                        if (oDsDetails.Tables[0].Columns.Contains("AREA_CODE"))
                            gvTasks.Columns["AREA_CODE"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("AREA_DESC"))
                            gvTasks.Columns["AREA_DESC"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("CUST_WTFACT"))
                            gvTasks.Columns["CUST_WTFACT"].Visible = false;
                        if (oDsDetails.Tables[0].Columns.Contains("EARNED_QUANTITY"))
                           gvTasks.Columns["EARNED_QUANTITY"].Visible = false;
                        
                    }
                 
                }

                CWEIManager oCWEIManager = null;

                Object oFormObject;

                string sqlExp = string.Empty;

                // The ref Tools instance is passed on to the manager. Initialise gets this
                // assembly's module name, the form's Name and the form itself as an object. Any
                // result other than CWEI_SUCCESS leaves the form as it is.
                oCWEIManager = new CWEIManager(ref oTools);

                oFormObject = this;

                sqlExp = string.Empty;

                if (!(oCWEIManager.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref oFormObject, ref sqlExp) == (int)CWEIManager.enumCWEI_RETVALUE.CWEI_SUCCESS))
                {
                }
            }
            catch (Exception ex)
            {
                // The inner catch swallows failures of the logging call itself, so no exception
                // ever leaves the Load handler.
                try  { oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Task Linking and Sequencing"); }
                catch  { }
            }
            finally
            {
            }
        }

        /// <summary>
        /// This is the accept path. The error and warning columns are reset, the numeric fields are
        /// normalised, the changes are committed, bImport is set and the form closes. If anything
        /// throws, the error is logged, bImport stays false and the form stays open.
        /// </summary>
        private void tsbImportToWBS_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Pushes the value in any open cell editor into the bound row. Without this, an
                // edit the user is still typing would be left out of the data that is accepted.
                gvTasks.PostEditor();
                oDsDetails.AcceptChanges();

                if (oDsDetails != null && oDsDetails.Tables.Count > 0 && oDsDetails.Tables[0].Rows.Count > 0)
                {
                    // EWI is dropped and added again empty, which clears every row's error text.
                    // It is placed first, with WARNING second, so the caller gets these two
                    // columns at the front whatever their earlier positions were.
                    if (oDsDetails.Tables[0].Columns.Contains("EWI"))
                        oDsDetails.Tables[0].Columns.Remove("EWI");
                    oDsDetails.Tables[0].Columns.Add("EWI", typeof(string));
                    oDsDetails.Tables[0].Columns["EWI"].SetOrdinal(0);

                    if (oDsDetails.Tables[0].Columns.Contains("WARNING"))
                        oDsDetails.Tables[0].Columns.Remove("WARNING");
                    oDsDetails.Tables[0].Columns.Add("WARNING", typeof(string));
                    oDsDetails.Tables[0].Columns["WARNING"].SetOrdinal(1);

                    if (oDsDetails.Tables[0].Columns.Contains("TO_DROP"))
                        oDsDetails.Tables[0].Columns.Remove("TO_DROP");
                    // TO_DROP is recreated as an int column, so every row starts with no value in
                    // it.
                    oDsDetails.Tables[0].Columns.Add("TO_DROP", typeof(int));
                    oDsDetails.AcceptChanges();

                    for (int i = 0; i < oDsDetails.Tables[0].Rows.Count; i++)
                    {
                        if (oDsDetails.Tables[0].Columns.Contains("Budgeted Quantity"))
                        {
                            decimal numOut;
                            // Each of the four fields is parsed with decimal.TryParse under the
                            // current culture. A parsed value is written back as a decimal. A
                            // blank cell, a DBNull (which ToString turns into an empty string) or
                            // text that does not parse, such as "abc", is set to an empty string
                            // instead. For example, "12.50" is stored as 12.50m.
                            if (oDsDetails.Tables[0].Rows[i]["Budgeted Quantity"].ToString().Length > 0 && decimal.TryParse(oDsDetails.Tables[0].Rows[i]["Budgeted Quantity"].ToString(), out numOut))
                            {
                                oDsDetails.Tables[0].Rows[i]["Budgeted Quantity"] = numOut;
                            }
                            else
                            {
                                oDsDetails.Tables[0].Rows[i]["Budgeted Quantity"] = string.Empty;
                            }
                        }
                        if (oDsDetails.Tables[0].Columns.Contains("Weightage"))
                        {
                            decimal numOut;
                            if (oDsDetails.Tables[0].Rows[i]["Weightage"].ToString().Length > 0 && decimal.TryParse(oDsDetails.Tables[0].Rows[i]["Weightage"].ToString(), out numOut))
                            {
                                oDsDetails.Tables[0].Rows[i]["Weightage"] = numOut;
                            }
                            else
                            {
                                oDsDetails.Tables[0].Rows[i]["Weightage"] = string.Empty;
                            }
                        }
                        if (oDsDetails.Tables[0].Columns.Contains("Conversion Factor"))
                        {

                            decimal numOut;
                            if (oDsDetails.Tables[0].Rows[i]["Conversion Factor"].ToString().Length > 0 && decimal.TryParse(oDsDetails.Tables[0].Rows[i]["Conversion Factor"].ToString(), out numOut))
                            {
                                oDsDetails.Tables[0].Rows[i]["Conversion Factor"] = numOut;
                            }
                            else
                            {
                                oDsDetails.Tables[0].Rows[i]["Conversion Factor"] = string.Empty;
                            }
                        }
                        if (oDsDetails.Tables[0].Columns.Contains("As Built Quantity"))
                        {
                            decimal numOut;
                            if (oDsDetails.Tables[0].Rows[i]["As Built Quantity"].ToString().Length > 0 && decimal.TryParse(oDsDetails.Tables[0].Rows[i]["As Built Quantity"].ToString(), out numOut))
                            {
                                oDsDetails.Tables[0].Rows[i]["As Built Quantity"] = numOut;
                            }
                            else
                            {
                                oDsDetails.Tables[0].Rows[i]["As Built Quantity"] = string.Empty;
                            }

                        }
                    }
                }

                // Commits the reset columns and the normalised numbers, so the caller gets rows
                // with no pending changes.
                oDsDetails.AcceptChanges();
                // The flag is set only after all the normalising has finished, so it is true only
                // when the rows are complete.
                bImport = true;


                Close();
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "tsbImportToWBS_Click"); }
                catch  { }
            }
            finally{}
        }


        /// <summary>
        /// Closes without touching bImport, so the flag keeps the value it had, which is false
        /// unless an accept already ran.
        /// </summary>
        private void tsbClose_Click(object sender, System.EventArgs e)
        {
                try
                {
                    Close();
                }
                catch (Exception ex)
                {
                    try { oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "tsbClose_Click"); }
                    catch  { }
                }
                finally
                {
                }
        }

        /// <summary>
        /// Attached to the grid's cell-change event by the designer, but it takes no action. Edits
        /// reach the table only through the data binding.
        /// </summary>
        private void gvTasks_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
        }

            

        #endregion

    }
}
