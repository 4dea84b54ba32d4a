/*
 * Converts rows from an imported spreadsheet into TASK_CUSTOM_PROPERTY rows inside a
 * caller-supplied dataset, and adds two small helpers used by the wizard. Both property builders
 * follow the same path. They fetch list-value definitions and characteristic definitions for
 * object type 1 through oTools.GetData. They decide which spreadsheet columns name custom fields,
 * find the characteristic rows that apply to each spreadsheet row's key, and add one output row
 * per field, or one per comma-separated piece for list fields. Results go into oDsNucleusSchema,
 * which must already hold a TASK_CUSTOM_PROPERTY table; the form field iOrderId narrows list
 * lookups when positive. CreateHelpDataSet prepares the oDtHelps table, and ReplaceValues copies
 * new object ids into matching rows of another table.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraEditors;
using WSecurity;
using WMsg;
using System.IO;
using System.Data.SqlClient;
using System.Linq;

namespace ImportWizard
{
    public partial class frmImportWizard : Form
    {
        /// <summary>
        /// Reads the first table of oDsExcelCustom. Only columns whose names end in a backslash
        /// followed by C are treated as custom fields, and the field name is the text before the
        /// first '#'. Each row's GENO_KEY selects the characteristic definitions that apply to it.
        /// For every defined, non-obsolete field that has a non-empty cell, rows are appended to
        /// TASK_CUSTOM_PROPERTY. Returns 1 on success. On any exception it returns -1 and sets
        /// rsErr.
        /// </summary>
        int MakeSqlForCustomProperty(ref DataSet oDsExcelCustom, ref DataSet oDsNucleusSchema, ref string rsErr)
        {
            int iReturn = -1;
            int iLoc;
            string sColumnName = string.Empty, sCharField = string.Empty, sCustomCharValue = string.Empty;
            string sExcelValue = string.Empty;
            string sExcelColNames = "CUSTOM_OBJECT_CHAR_DETAILS";
            string sExcelStatus, sExcelRemarks;
            string sExcelFieldValue = string.Empty, sExcelDateValue = string.Empty;
            string sExcelObjectID = string.Empty, sExcelCustomValue = string.Empty;
            string sExcelGenoKey = string.Empty, sExcelGenIndex = string.Empty;
            string sExcelObjectType = string.Empty;
            string[] sSQLGetExcelCustomValue = null;
            // Each row of this array holds a pair. Slot 0 is the bare field name, compared with
            // FIELD_NAME. Slot 1 is the full column name, used to read the cell.
            string[,] sCharIDFieldNameList = null;
            string[] sGetNucleusCustomCharSelectedValue = null;
            ArrayList arrExportCustomCharField = new ArrayList(0);
            ArrayList arrExportCustomLOV = new ArrayList(0);
            ArrayList alNewAddedColumns = new ArrayList(0);
            DataTable oDTExcelCustom = null;
            DataRow[] dtCharValueRows = null;
            DataRow dtExcelCustomRow = null;
            DataSet oDsCustom = null, oDsCustomLOV = null;
            string sCustomClassID = string.Empty;
            int iRowIndex, j;
            int iIsObsolete = 0;

            bool bNewDateFound = true;
            DataRow dtSave = null;
            string sSelectedField = string.Empty;
            string sAlteredCharField = string.Empty;
            DataRow dtCustomRow = null;
            string sCustomValue = string.Empty;
            bool bGlobalList = false;
            DataRow[] dtCustomRowLOVDispFilter = null;
            try
            {
                // First lookup: list values joined to their characteristic, the object-type-1
                // field link, project list links and orders. A value with no project link comes
                // back with a null ORDER_ID. A value linked to several projects appears once per
                // link.
                sSQLGetExcelCustomValue = new string[1];
                DataSet dsSetCustomProjLov = new DataSet();
                sSQLGetExcelCustomValue[0] = "*," +
                                             @"SELECT CLM.LOV_VALUE,CLM.LOV_ID,CLM.LOV_DISPLAY,CCM.CHAR_ID,CLM.CLASS_ID,COT.FIELD_NAME,CPL.ORDER_ID,OM.ORDER_NO 
                             FROM CUSTOM_LOV_MSTR CLM  INNER JOIN CUSTOM_CHAR_MSTR CCM ON CLM.CHAR_ID=CCM.CHAR_ID
                            LEFT JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CCM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 1
                             left join CUSTOM_PROJECT_LOV CPL on CPL.LOV_ID=CLM.LOV_ID
                            LEFT JOIN ORDER_MASTER OM ON OM.ORDER_ID=CPL.ORDER_ID";
                // This result is only used as an in-memory filter source through its first table,
                // both when deciding on order-specific lists and when resolving display text to
                // LOV_ID.
                iReturn = oTools.GetData(oTools.Native, sSQLGetExcelCustomValue, ref dsSetCustomProjLov, ref rsErr);
                sSQLGetExcelCustomValue = new string[1];
                // Second lookup: the distinct characteristics attached to classes of object type 1
                // whose field name is not null. Later steps read these columns by name:
                // OBJ_TYPE_ID, FIELD_NAME, CLASS_ID, LOV_TYPE, DATA_TYPE and IS_OBSOLETE.
                sSQLGetExcelCustomValue[0] = "*," +
                                             "SELECT DISTINCT " +
                                             "CL.CLASS_ID, CM.CHAR_ID," +
                                             "CM.CHAR_NAME," +
                                             "COT.FIELD_NAME," +
                                             "CM.TABLE_ID ," +
                                             "CL.OBJ_TYPE, " +
                                             "CL.OBJ_TYPE_ID,  " +
                                             "CM.DATA_TYPE," +
                                             "CM.LOV_TYPE," +
                                             "CLC.IS_OBSOLETE " +
                                             "FROM CUSTOM_OBJ_TYPE_CLASS_LINK CL " +
                                             "LEFT OUTER JOIN  CUSTOM_CLASS_CHAR_MSTR CLC ON CL.CLASS_ID = CLC.CLASS_ID " +
                                             "LEFT OUTER JOIN  CUSTOM_CHAR_MSTR CM ON CLC.CHAR_ID = CM.CHAR_ID " +
                                             "LEFT JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 1 " +
                                             " WHERE " +
                                             "  CL.OBJ_TYPE =1 " +
                                             "  AND (CM.FIELD_NAME IS NOT NULL)";
                iReturn = oTools.GetData(oTools.Native, sSQLGetExcelCustomValue, ref oDsCustom, ref rsErr);
                // Any result other than 1 is turned into an exception carrying rsErr. The outer
                // catch then builds the final error text from it and returns -1.
                if (iReturn != 1)
                    throw new Exception(rsErr);

                oDTExcelCustom = oDsExcelCustom.Tables[0];
                arrExportCustomCharField = new ArrayList(0);
                foreach (DataColumn dtExcelCol in oDTExcelCustom.Columns)
                {
                    // Keeps only columns ending in the two characters backslash and C. A column
                    // name shorter than two characters makes Substring throw, which ends the whole
                    // call with -1.
                    if (dtExcelCol.ColumnName.Substring((dtExcelCol.ColumnName.Length - 2), 2) != "\\C")
                        continue;
                    else
                    {
                        // Exceptions from adding a column name are swallowed, so such a column is
                        // just left out of the field list.
                        try
                        {
                            arrExportCustomCharField.Capacity = arrExportCustomCharField.Capacity;
                            arrExportCustomCharField.Add(dtExcelCol.ColumnName.ToString());
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                // With no field columns the row loop never runs, and the method returns 1 with
                // nothing added.
                if (arrExportCustomCharField.Count > 0)
                {
                    sCharIDFieldNameList = new string[arrExportCustomCharField.Count, 2];
                    for (int i = 0; i < arrExportCustomCharField.Count; i++)
                    {
                        sSelectedField = arrExportCustomCharField[i].ToString();
                        // The field name is everything before the first '#'. For example, a column
                        // "COLOR#Colour\C" gives "COLOR". A matching column without '#' gives -1
                        // here, and Substring then throws, failing the whole call.
                        iLoc = sSelectedField.IndexOf("#");
                        sAlteredCharField = sSelectedField.Substring(0, iLoc);
                        sCharIDFieldNameList[i, 0] = sAlteredCharField;
                        sCharIDFieldNameList[i, 1] = arrExportCustomCharField[i].ToString();
                    }
                    for (int i = 0; i < oDTExcelCustom.Rows.Count; i++)
                    {
                        dtExcelCustomRow = oDTExcelCustom.Rows[i];
                        if (dtExcelCustomRow != null)
                        {
                            // DBNull turns into an empty string, so the trimmed-empty test catches
                            // it before Convert.ToInt32 runs. Text that is not a number, such as
                            // "A12", throws and aborts every remaining row. "12" passes because 12
                            // > 0.
                            if (dtExcelCustomRow["GENO_KEY"].ToString().Trim() != string.Empty && dtExcelCustomRow["GENO_KEY"] != DBNull.Value && Convert.ToInt32(dtExcelCustomRow["GENO_KEY"].ToString()) > 0)
                            {
                                // Collects every characteristic row, across all classes, whose
                                // OBJ_TYPE_ID equals this row's key. These rows drive the field
                                // matching below.
                                dtCharValueRows = oDsCustom.Tables[0].Select("OBJ_TYPE_ID=" + dtExcelCustomRow["GENO_KEY"] + " AND OBJ_TYPE = 1  ");
                                if (dtCharValueRows == null || dtCharValueRows.Length == 0)
                                {
                                    // No characteristics are configured for this key, so the
                                    // row is skipped.
                                    continue;
                                }
                            }
                            // A blank or non-positive GENO_KEY skips the row.
                            else
                                continue;
                            // Per-row state is cleared so values from the previous spreadsheet row
                            // cannot leak into this one.
                            sCustomCharValue = string.Empty; sExcelValue = string.Empty;
                            sExcelFieldValue = string.Empty;
                            iIsObsolete = 0;
                            for (int k = 0; k < sCharIDFieldNameList.GetLength(0); k++)
                            {
                                sSelectedField = sCharIDFieldNameList[k, 0];
                                string sCustomFieldValue = sCharIDFieldNameList[k, 1];

                                // Each field column is checked against the characteristic rows of
                                // this key. The first active definition with a matching FIELD_NAME
                                // decides how the value is stored.
                                for (int j1 = 0; j1 < dtCharValueRows.Length; j1++)
                                {
                                    dtCustomRow = dtCharValueRows[j1];
                                    // When IS_OBSOLETE is empty or not a number, TryParse leaves
                                    // 0, so the definition counts as active. Only an exact 1 skips
                                    // it.
                                    Int32.TryParse(dtCustomRow["IS_OBSOLETE"].ToString().Trim(), out iIsObsolete);
                                    if (iIsObsolete == 1)
                                        continue;
                                    // Comparison is exact and case-sensitive after trimming
                                    // FIELD_NAME. The spreadsheet field name itself is not
                                    // trimmed.
                                    if (sSelectedField == dtCustomRow["FIELD_NAME"].ToString().Trim())
                                    {
                                        try
                                        {
                                            sCustomValue = string.Empty;
                                            // If the row has no such column, the indexer throws
                                            // and the catch moves to the next definition. An empty
                                            // cell also moves on, so an empty cell never produces
                                            // an output row here.
                                            sCustomValue = dtExcelCustomRow[sCustomFieldValue].ToString().Trim();
                                            if (sCustomValue == string.Empty)
                                                continue;
                                        }
                                        catch (Exception)
                                        {
                                            continue;
                                        }

                                        if (sCustomValue != string.Empty)
                                        {
                                            sGetNucleusCustomCharSelectedValue = null;
                                            bGlobalList = false;
                                            // LOV_TYPE "1" marks a list field. Its cell can hold
                                            // several display values separated by commas.
                                            if (dtCustomRow["LOV_TYPE"].ToString().Trim().Equals("1"))
                                            {
                                                // bGlobalList becomes true only when iOrderId is
                                                // positive and the project list table has at least
                                                // one entry for this order, field and class. Later
                                                // display lookups are then limited to that order.
                                                // Otherwise any list value of the field and class
                                                // can match, whatever its order.
                                                if (iOrderId > 0)
                                                {
                                                    dtCustomRowLOVDispFilter = dsSetCustomProjLov.Tables[0].Select("ORDER_ID=" + iOrderId + " AND FIELD_NAME='" + sSelectedField.ToString() + "' AND CLASS_ID='" + oTools.ConvertToInt(dtCustomRow["CLASS_ID"].ToString()) + "'");
                                                    if (dtCustomRowLOVDispFilter.Length != 0)
                                                        bGlobalList = true;
                                                }
                                                // Empty pieces are dropped, so "Red,,Blue" gives
                                                // "Red" and "Blue". Pieces are not trimmed, so "Red,
                                                // Blue" yields " Blue" with a leading space, and
                                                // that text must match LOV_DISPLAY exactly.
                                                sGetNucleusCustomCharSelectedValue = sCustomValue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                                for (int iValue = 0; iValue < sGetNucleusCustomCharSelectedValue.Length; iValue++)
                                                {
                                                    sCustomCharValue = sGetNucleusCustomCharSelectedValue[iValue];
                                                    // Each piece becomes its own property row. int.Parse
                                                    // on TASK_ID or GENO_KEY throws if the value is not
                                                    // a number, and that fails the whole call.
                                                    dtSave = oDsNucleusSchema.Tables["TASK_CUSTOM_PROPERTY"].NewRow();
                                                    dtSave["PROCESS_ID"] = int.Parse(dtExcelCustomRow["TASK_ID"].ToString());
                                                    dtSave["OBJECT_ID"] = int.Parse(dtExcelCustomRow["GENO_KEY"].ToString());
                                                    dtSave["OBJECT_TYPE"] = 10;
                                                    dtSave["CHAR_FIELD"] = sSelectedField;
                                                    // When the list lookup table is empty, the typed
                                                    // text is stored as is and LOV_ID stays unset.
                                                    if (dsSetCustomProjLov != null && dsSetCustomProjLov.Tables.Count > 0 && dsSetCustomProjLov.Tables[0].Rows.Count > 0)
                                                    {
                                                        if (bGlobalList)
                                                        {
                                                            dtCustomRowLOVDispFilter = dsSetCustomProjLov.Tables[0].Select("ORDER_ID=" + iOrderId + " AND LOV_DISPLAY='" + oTools.CompileSQL(sCustomCharValue) + "' AND FIELD_NAME='" + sSelectedField.ToString() + "' AND CLASS_ID='" + oTools.ConvertToInt(dtCustomRow["CLASS_ID"].ToString()) + "'");
                                                        }
                                                        else
                                                        {
                                                            dtCustomRowLOVDispFilter = dsSetCustomProjLov.Tables[0].Select("LOV_DISPLAY='" + oTools.CompileSQL(sCustomCharValue) + "' AND FIELD_NAME='" + sSelectedField.ToString() + "' AND CLASS_ID='" + oTools.ConvertToInt(dtCustomRow["CLASS_ID"].ToString()) + "'");
                                                        }
                                                        // Only the first matching list row is used. Its
                                                        // display text replaces the typed text, and its
                                                        // LOV_ID is stored as a string. With no match, the
                                                        // typed text is kept without a LOV_ID.
                                                        if (dtCustomRowLOVDispFilter.Length != 0)
                                                        {
                                                            dtSave["CHAR_VALUE"] = dtCustomRowLOVDispFilter[0]["LOV_DISPLAY"].ToString();
                                                            dtSave["LOV_ID"] = dtCustomRowLOVDispFilter[0]["LOV_ID"].ToString();
                                                        }
                                                        else
                                                            dtSave["CHAR_VALUE"] = sCustomCharValue;
                                                    }
                                                    else
                                                        dtSave["CHAR_VALUE"] = sCustomCharValue;

                                                    oDsNucleusSchema.Tables["TASK_CUSTOM_PROPERTY"].Rows.Add(dtSave);
                                                    // AcceptChanges commits the entire dataset after
                                                    // every insert. The new row, and any earlier pending
                                                    // edits in oDsNucleusSchema, end up Unchanged rather
                                                    // than Added.
                                                    oDsNucleusSchema.AcceptChanges();
                                                }
                                            }
                                            else
                                            {
                                                // DATA_TYPE 3 is treated as a date. Types 0 and 2,
                                                // and every other value, store the trimmed cell text
                                                // unchanged.
                                                if (dtCustomRow["DATA_TYPE"].ToString() == "0" || dtCustomRow["DATA_TYPE"].ToString() == "2")
                                                {
                                                    sCustomCharValue = sCustomValue;
                                                }
                                                else if (dtCustomRow["DATA_TYPE"].ToString() == "3")
                                                {
                                                    try
                                                    {
                                                        // The cell is parsed with the current culture and
                                                        // written in en-US form. For example, a cell parsed
                                                        // as 5 March 2024 14:30 becomes "2024/03/05 14:30
                                                        // PM", because HH gives 24-hour digits and tt still
                                                        // appends the designator. Unparseable text falls
                                                        // back to the raw cell.
                                                        sCustomCharValue = Convert.ToDateTime(sCustomValue).ToString("yyyy/MM/dd HH:mm tt", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                                    }
                                                    catch
                                                    {
                                                        sCustomCharValue = sCustomValue;
                                                    }
                                                }
                                                else
                                                {
                                                    sCustomCharValue = sCustomValue;
                                                }
                                                // A non-list field gets exactly one row, carrying
                                                // the converted value.
                                                dtSave = oDsNucleusSchema.Tables["TASK_CUSTOM_PROPERTY"].NewRow();
                                                dtSave["PROCESS_ID"] = int.Parse(dtExcelCustomRow["TASK_ID"].ToString());
                                                dtSave["OBJECT_ID"] = int.Parse(dtExcelCustomRow["GENO_KEY"].ToString());
                                                dtSave["OBJECT_TYPE"] = 10;
                                                dtSave["CHAR_FIELD"] = sSelectedField;
                                                dtSave["CHAR_VALUE"] = sCustomCharValue;
                                                oDsNucleusSchema.Tables["TASK_CUSTOM_PROPERTY"].Rows.Add(dtSave);
                                                oDsNucleusSchema.AcceptChanges();
                                            }
                                            sCustomCharValue = string.Empty; sExcelValue = string.Empty;
                                            // Leaving the definition loop means a field that
                                            // several classes define under the same name is
                                            // written only once. The first active matching
                                            // definition wins.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Success is reported even when no row met the conditions and nothing was added.
                return 1;
            }
            catch (Exception ex)
            {
                // The message looked up for M_6158 is prefixed to the exception text. A lookup
                // failure thrown above therefore appears as that prefix followed by the original
                // rsErr.
                rsErr = MsgManager.GetMessage("M_6158") + ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Bulk-update counterpart of MakeSqlForCustomProperty. Every column except GENO_KEY,
        /// OBJECT_ID, OBJECT_REV_NO and OBJECT_TYPE is a candidate field, with the column name used
        /// directly as the field name. The key comes preferably from INPUT_MAIN through the row's
        /// OBJECT_ID. Rows use OBJECT_ID for both ids and OBJECT_TYPE 1. List values are added only
        /// when a class is found. When chkAcceptalldatefromExcel is checked, empty cells write
        /// empty values. Returns 1 or -1 as the other method does.
        /// </summary>
        int MakeSqlForCustomPropertyBulkUpdate(ref DataSet oDsExcelCustom, ref DataSet oDsNucleusSchema, ref string rsErr)
        {
            int iReturn = -1;
            int iLoc;
            string sColumnName = string.Empty, sCharField = string.Empty, sCustomCharValue = string.Empty;
            string sExcelValue = string.Empty;
            string sExcelColNames = "CUSTOM_OBJECT_CHAR_DETAILS";
            string sExcelStatus, sExcelRemarks;
            string sExcelFieldValue = string.Empty, sExcelDateValue = string.Empty;
            string sExcelObjectID = string.Empty, sExcelCustomValue = string.Empty;
            string sExcelGenoKey = string.Empty, sExcelGenIndex = string.Empty;
            string sExcelObjectType = string.Empty;
            string[] sSQLGetExcelCustomValue = null;
            string[] sCharIDFieldNameList = null;
            string[] sGetNucleusCustomCharSelectedValue = null;
            ArrayList arrExportCustomCharField = new ArrayList(0);
            ArrayList arrExportCustomLOV = new ArrayList(0);
            ArrayList alNewAddedColumns = new ArrayList(0);
            DataTable oDTExcelCustom = null;
            DataRow[] dtCharValueRows = null;
            DataRow dtExcelCustomRow = null;
            DataSet oDsCustom = null, oDsCustomLOV = null;
            string sCustomClassID = string.Empty;
            int iRowIndex, j;
            int iIsObsolete = 0;
            int iClassID = 0;

            bool bNewDateFound = true;
            DataRow dtSave = null;
            string sSelectedField = string.Empty;
            string sCustomFieldValue = string.Empty;
            DataRow dtCustomRow = null;
            string sCustomValue = string.Empty, sTempCustomCharValue = string.Empty;
            bool bGlobalList = false;
            DataRow[] dtCustomRowLOVDispFilter = null;

            try
            {
                DataSet dsSetCustomProjLov = new DataSet();
                sSQLGetExcelCustomValue = new string[1];
                // Same list lookup as in the other method, except that FIELD_NAME comes from the
                // characteristic master and the object-type link is not joined.
                sSQLGetExcelCustomValue[0] = "*," +
                                             @"SELECT CLM.LOV_VALUE,CLM.LOV_ID,CLM.LOV_DISPLAY,CCM.CHAR_ID,CLM.CLASS_ID,CCM.FIELD_NAME,CPL.ORDER_ID,OM.ORDER_NO 
                                 FROM CUSTOM_LOV_MSTR CLM  INNER JOIN CUSTOM_CHAR_MSTR CCM ON CLM.CHAR_ID=CCM.CHAR_ID
                                 left join CUSTOM_PROJECT_LOV CPL on CPL.LOV_ID=CLM.LOV_ID
                                LEFT JOIN ORDER_MASTER OM ON OM.ORDER_ID=CPL.ORDER_ID";
                iReturn = oTools.GetData(oTools.Native, sSQLGetExcelCustomValue, ref dsSetCustomProjLov, ref rsErr);
                sSQLGetExcelCustomValue = new string[1];
                // Inner joins keep only characteristics that have a class link, a characteristic
                // master row and an object-type-1 field link. Unlike the other query, there is no
                // explicit null test on the field name.
                sSQLGetExcelCustomValue[0] = "*," +
                                             "SELECT DISTINCT " +
                                             "CL.OBJ_TYPE_ID ," +
                                             "CM.CHAR_ID," +
                                             "CL.CLASS_ID, " +
                                             "COT.FIELD_NAME, " +
                                             "CM.DATA_TYPE, " +
                                             "CM.LOV_TYPE, " +
                                             "CLC.IS_OBSOLETE " +
                                             "FROM CUSTOM_OBJ_TYPE_CLASS_LINK CL   " +
                                             "INNER  JOIN CUSTOM_CLASS_CHAR_MSTR CLC ON CL.CLASS_ID = CLC.CLASS_ID   " +
                                             "INNER  JOIN  CUSTOM_CHAR_MSTR CM ON CLC.CHAR_ID = CM.CHAR_ID " +
                                             "INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 1 " +
                                             "WHERE " +
                                             " CL.OBJ_TYPE = 1";
                iReturn = oTools.GetData(oTools.Native, sSQLGetExcelCustomValue, ref oDsCustom, ref rsErr);
                if (iReturn != 1)
                    throw new Exception(rsErr);

                oDTExcelCustom = oDsExcelCustom.Tables[0];
                arrExportCustomCharField = new ArrayList(0);
                foreach (DataColumn dtExcelCol in oDTExcelCustom.Columns)
                {
                    // Any other column is accepted, including ones that are not custom fields.
                    // Such a column simply finds no FIELD_NAME match and writes nothing.
                    if (dtExcelCol.ColumnName.Equals("GENO_KEY") || dtExcelCol.ColumnName.Equals("OBJECT_ID") || dtExcelCol.ColumnName.Equals("OBJECT_REV_NO") || dtExcelCol.ColumnName.Equals("OBJECT_TYPE"))
                        continue;
                    else
                    {
                        try
                        {
                            arrExportCustomCharField.Capacity = arrExportCustomCharField.Capacity;
                            arrExportCustomCharField.Add(dtExcelCol.ColumnName.ToString());
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                if (arrExportCustomCharField.Count > 0)
                {
                    // Here the column name and the field name are the same, so a flat array is
                    // enough.
                    sCharIDFieldNameList = new string[arrExportCustomCharField.Count];
                    for (int i = 0; i < arrExportCustomCharField.Count; i++)
                    {
                        sCharIDFieldNameList[i] = arrExportCustomCharField[i].ToString();
                    }

                    for (int i = 0; i < oDTExcelCustom.Rows.Count; i++)
                    {
                        dtExcelCustomRow = oDTExcelCustom.Rows[i];
                        if (dtExcelCustomRow != null)
                        {
                            // When INPUT_MAIN exists with a GENO_KEY column, the key recorded
                            // there for the task takes priority over the spreadsheet's own
                            // GENO_KEY.
                            if (oDsNucleusSchema.Tables.Contains("INPUT_MAIN") && oDsNucleusSchema.Tables["INPUT_MAIN"].Columns.Contains("GENO_KEY"))
                            {
                                // Finds the INPUT_MAIN task whose TASK_ID equals this row's
                                // OBJECT_ID and whose GENO_KEY is non-empty when read as text.
                                // Only the first such row is used.
                                var oRow = oDsNucleusSchema.Tables["INPUT_MAIN"].Select("TASK_ID = " + dtExcelCustomRow["OBJECT_ID"] + "AND (GENO_KEY IS NOT NULL AND LEN(CONVERT(GENO_KEY, 'System.String')) > 0)");

                                if (oRow != null && oRow.Length != 0)
                                {
                                    // The task's GENO_KEY is parsed as an integer, so a
                                    // non-numeric key throws and ends the call with -1.
                                    dtCharValueRows = oDsCustom.Tables[0].Select("OBJ_TYPE_ID=" + int.Parse(oRow[0]["GENO_KEY"].ToString()));
                                    if (dtCharValueRows == null || dtCharValueRows.Length == 0)
                                        continue;
                                }
                                else if (dtExcelCustomRow["GENO_KEY"].ToString().Trim() != string.Empty && dtExcelCustomRow["GENO_KEY"] != DBNull.Value && Convert.ToInt32(dtExcelCustomRow["GENO_KEY"].ToString()) > 0)
                                {
                                    // Fallback when INPUT_MAIN has no usable task row. It applies
                                    // the same blank, numeric and positive checks to the
                                    // spreadsheet's GENO_KEY as the other method.
                                    dtCharValueRows = oDsCustom.Tables[0].Select("OBJ_TYPE_ID=" + dtExcelCustomRow["GENO_KEY"]);
                                    if (dtCharValueRows == null || dtCharValueRows.Length == 0)
                                        continue;
                                }
                                else
                                    continue;
                            }
                            else
                            {
                                // With no INPUT_MAIN key column, only the spreadsheet's GENO_KEY
                                // can supply the key.
                                if (dtExcelCustomRow["GENO_KEY"].ToString().Trim() != string.Empty && dtExcelCustomRow["GENO_KEY"] != DBNull.Value && Convert.ToInt32(dtExcelCustomRow["GENO_KEY"].ToString()) > 0)
                                {
                                    dtCharValueRows = oDsCustom.Tables[0].Select("OBJ_TYPE_ID=" + dtExcelCustomRow["GENO_KEY"]);
                                    if (dtCharValueRows == null || dtCharValueRows.Length == 0)
                                        continue;
                                }
                                else
                                    continue;
                            }

                            // As in the other method, a row that finds no key is skipped.
                            sCustomCharValue = string.Empty; sExcelValue = string.Empty;
                            string sFieldName = string.Empty;
                            sCustomFieldValue = string.Empty;
                            iIsObsolete = 0;
                            for (int k = 0; k < sCharIDFieldNameList.Length; k++)
                            {
                                sFieldName = sCharIDFieldNameList[k];
                                sSelectedField = sFieldName;
                                // As in the other method, definitions are scanned in order, and
                                // obsolete ones (IS_OBSOLETE exactly 1) are skipped.
                                for (int j1 = 0; j1 < dtCharValueRows.Length; j1++)
                                {
                                    dtCustomRow = dtCharValueRows[j1];
                                    Int32.TryParse(dtCustomRow["IS_OBSOLETE"].ToString().Trim(), out iIsObsolete);
                                    if (iIsObsolete == 1)
                                        continue;

                                    if (sSelectedField == dtCustomRow["FIELD_NAME"].ToString().Trim())
                                    {
                                        try
                                        {
                                            sCustomValue = string.Empty;
                                            // A missing column throws and moves on to the next
                                            // definition. An empty cell is skipped only when the
                                            // checkbox is unchecked; when it is checked, the empty
                                            // value falls through to the block near the end of
                                            // this loop.
                                            sCustomValue = dtExcelCustomRow[sFieldName].ToString().Trim();
                                            if (!chkAcceptalldatefromExcel.Checked)
                                            {
                                                if (sCustomValue == string.Empty)
                                                    continue;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            continue;
                                        }
                                        if (sCustomValue != string.Empty)
                                        {
                                            sGetNucleusCustomCharSelectedValue = null;
                                            sCustomFieldValue = sFieldName;
                                            // LOV_TYPE "1" again marks a comma-separated list
                                            // field.
                                            if (dtCustomRow["LOV_TYPE"].ToString().Trim().Equals("1"))
                                            {
                                                bGlobalList = false;
                                                // The class is looked up through the task's GENO_KEY
                                                // in table 0 of oDsNucleusSchema. iClassID is reset
                                                // for each field, so a failed lookup leaves no class.
                                                iClassID = 0;
                                                // The first table of oDsNucleusSchema must have
                                                // TASK_ID and GENO_KEY columns. The class is taken
                                                // from the first definition row for the task's key
                                                // and this field, not from the current dtCustomRow.
                                                var dtTaskMainRow = oDsNucleusSchema.Tables[0].Select("TASK_ID=" + dtExcelCustomRow["OBJECT_ID"].ToString());
                                                if (dtTaskMainRow.Length != 0)
                                                {
                                                    dtCustomRowLOVDispFilter = oDsCustom.Tables[0].Select("OBJ_TYPE_ID=" + dtTaskMainRow[0]["GENO_KEY"] + " AND FIELD_NAME='" + sSelectedField.ToString() + "'");
                                                    if (dtCustomRowLOVDispFilter != null && dtCustomRowLOVDispFilter.Length != 0)
                                                    {
                                                        iClassID = Convert.ToInt32(dtCustomRowLOVDispFilter[0]["CLASS_ID"].ToString());
                                                    }

                                                }

                                                // The order check matches the one in the other
                                                // method, but CLASS_ID is compared as a number using
                                                // the class found above.
                                                if (iOrderId > 0)
                                                {
                                                    dtCustomRowLOVDispFilter = dsSetCustomProjLov.Tables[0].Select("ORDER_ID=" + iOrderId + " AND FIELD_NAME='" + sSelectedField.ToString() + "' AND CLASS_ID=" + iClassID);
                                                    if (dtCustomRowLOVDispFilter.Length != 0)
                                                        bGlobalList = true;
                                                }

                                                // sTempCustomCharValue remembers the previous piece,
                                                // so only adjacent repeats are dropped. For example,
                                                // "A,A,B" gives A and B, while "A,B,A" gives A, B
                                                // and A.
                                                sGetNucleusCustomCharSelectedValue = sCustomValue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                                sTempCustomCharValue = string.Empty;
                                                if (sGetNucleusCustomCharSelectedValue.Length != 0)
                                                {
                                                    for (int iValue = 0; iValue < sGetNucleusCustomCharSelectedValue.Length; iValue++)
                                                    {
                                                        sCustomCharValue = sGetNucleusCustomCharSelectedValue[iValue];
                                                        if (sTempCustomCharValue == sCustomCharValue)
                                                            continue;
                                                        sTempCustomCharValue = sCustomCharValue;
                                                        dtSave = oDsNucleusSchema.Tables["TASK_CUSTOM_PROPERTY"].NewRow();
                                                        dtSave["PROCESS_ID"] = int.Parse(dtExcelCustomRow["OBJECT_ID"].ToString());
                                                        dtSave["OBJECT_ID"] = int.Parse(dtExcelCustomRow["OBJECT_ID"].ToString());
                                                        dtSave["OBJECT_TYPE"] = 1;
                                                        dtSave["CHAR_FIELD"] = sCustomFieldValue;

                                                        if (bGlobalList)
                                                        {
                                                            // Single quotes are doubled so the value stays one
                                                            // literal in the filter expression. For example,
                                                            // O'Neil becomes O''Neil.
                                                            dtCustomRowLOVDispFilter = dsSetCustomProjLov.Tables[0].Select("ORDER_ID=" + iOrderId + " AND LOV_DISPLAY='" + sCustomCharValue.Replace("'", "''") + "' AND FIELD_NAME='" + sSelectedField.ToString() + "' AND CLASS_ID=" + iClassID);
                                                        }
                                                        else
                                                        {
                                                            dtCustomRowLOVDispFilter = dsSetCustomProjLov.Tables[0].Select("CLASS_ID=" + iClassID + " AND FIELD_NAME='" + sSelectedField.ToString() + "' AND LOV_DISPLAY='" + sCustomCharValue.Replace("'", "''") + "'");
                                                        }

                                                        // On a match, the stored display text and LOV_ID
                                                        // come from the list. Otherwise the typed piece is
                                                        // stored without a LOV_ID.
                                                        if (dtCustomRowLOVDispFilter.Length != 0)
                                                        {
                                                            dtSave["CHAR_VALUE"] = dtCustomRowLOVDispFilter[0]["LOV_DISPLAY"].ToString();
                                                            dtSave["LOV_ID"] = dtCustomRowLOVDispFilter[0]["LOV_ID"].ToString();
                                                        }
                                                        else
                                                            dtSave["CHAR_VALUE"] = sCustomCharValue;

                                                        // A list row is kept only when a class was resolved.
                                                        // The prepared row is discarded when iClassID is 0,
                                                        // but the dataset-wide AcceptChanges still runs.
                                                        if (iClassID > 0)
                                                            oDsNucleusSchema.Tables["TASK_CUSTOM_PROPERTY"].Rows.Add(dtSave);
                                                        oDsNucleusSchema.AcceptChanges();
                                                    }
                                                }
                                                else
                                                {
                                                    // Reached when the cell contains only commas, for
                                                    // example ",,", so no piece survives the split. A
                                                    // single row with an empty CHAR_VALUE is written,
                                                    // and there is no class check on this path.
                                                    dtSave = oDsNucleusSchema.Tables["TASK_CUSTOM_PROPERTY"].NewRow();
                                                    dtSave["PROCESS_ID"] = int.Parse(dtExcelCustomRow["OBJECT_ID"].ToString());
                                                    dtSave["OBJECT_ID"] = int.Parse(dtExcelCustomRow["OBJECT_ID"].ToString());
                                                    dtSave["OBJECT_TYPE"] = 1;
                                                    dtSave["CHAR_FIELD"] = sCustomFieldValue;
                                                    dtSave["CHAR_VALUE"] = string.Empty;
                                                    oDsNucleusSchema.Tables["TASK_CUSTOM_PROPERTY"].Rows.Add(dtSave);
                                                    oDsNucleusSchema.AcceptChanges();
                                                }
                                            }
                                            else
                                            {
                                                // Type rules match the other method. Only DATA_TYPE
                                                // 3 is converted, and every other type keeps the
                                                // trimmed text.
                                                if (dtCustomRow["DATA_TYPE"].ToString() == "0" || dtCustomRow["DATA_TYPE"].ToString() == "2")
                                                {
                                                    sCustomCharValue = sCustomValue;
                                                }
                                                else if (dtCustomRow["DATA_TYPE"].ToString() == "3")
                                                {
                                                    try
                                                    {
                                                        // The date is first formatted with seconds in en-US,
                                                        // for example "2024/03/05 14:30:00". It is then
                                                        // re-parsed in the current culture. If that re-parse
                                                        // fails, the source is parsed explicitly with en-US
                                                        // rules. If no parse succeeds, the raw cell text
                                                        // is kept.
                                                        sCustomCharValue = Convert.ToDateTime(sCustomValue).ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

                                                        DateTime dtValidateDate;
                                                        if (DateTime.TryParse(sCustomCharValue, out dtValidateDate))
                                                        {
                                                        }
                                                        else
                                                        {
                                                            sCustomCharValue = Convert.ToDateTime(sCustomValue, System.Globalization.CultureInfo.GetCultureInfo("en-US").DateTimeFormat).ToString("yyyy/MM/dd HH:mm:ss");
                                                        }
                                                    }
                                                    catch
                                                    {
                                                        try
                                                        {
                                                            sCustomCharValue = Convert.ToDateTime(sCustomValue, System.Globalization.CultureInfo.GetCultureInfo("en-US").DateTimeFormat).ToString("yyyy/MM/dd HH:mm:ss");
                                                        }
                                                        catch
                                                        {
                                                            sCustomCharValue = sCustomValue;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    sCustomCharValue = sCustomValue;
                                                }
                                                // One row per non-list field, keyed by OBJECT_ID in
                                                // both PROCESS_ID and OBJECT_ID.
                                                dtSave = oDsNucleusSchema.Tables["TASK_CUSTOM_PROPERTY"].NewRow();
                                                dtSave["PROCESS_ID"] = int.Parse(dtExcelCustomRow["OBJECT_ID"].ToString());
                                                dtSave["OBJECT_ID"] = int.Parse(dtExcelCustomRow["OBJECT_ID"].ToString());
                                                dtSave["OBJECT_TYPE"] = 1;
                                                dtSave["CHAR_FIELD"] = sCustomFieldValue;
                                                dtSave["CHAR_VALUE"] = sCustomCharValue;
                                                oDsNucleusSchema.Tables["TASK_CUSTOM_PROPERTY"].Rows.Add(dtSave);
                                                oDsNucleusSchema.AcceptChanges();
                                            }

                                            sCustomCharValue = string.Empty; sCustomFieldValue = string.Empty;
                                            // Stops at the first active matching definition, so
                                            // each non-empty field is written once per spreadsheet
                                            // row.
                                            break;
                                        }
                                        // Only reachable with an empty cell, because non-empty
                                        // values break above and unchecked empty cells continue
                                        // earlier. sCustomCharValue is empty here, since it is
                                        // cleared at the start of each row and after each write,
                                        // so the row stores an empty value. There is no break, so
                                        // every further active definition with the same field name
                                        // adds another row.
                                        if (chkAcceptalldatefromExcel.Checked)
                                        {
                                            sCustomFieldValue = sFieldName;
                                            dtSave = oDsNucleusSchema.Tables["TASK_CUSTOM_PROPERTY"].NewRow();
                                            dtSave["PROCESS_ID"] = int.Parse(dtExcelCustomRow["OBJECT_ID"].ToString());
                                            dtSave["OBJECT_ID"] = int.Parse(dtExcelCustomRow["OBJECT_ID"].ToString());
                                            dtSave["OBJECT_TYPE"] = 1;
                                            dtSave["CHAR_FIELD"] = sCustomFieldValue;
                                            dtSave["CHAR_VALUE"] = sCustomCharValue;
                                            oDsNucleusSchema.Tables["TASK_CUSTOM_PROPERTY"].Rows.Add(dtSave);
                                            oDsNucleusSchema.AcceptChanges();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // As in the other method, 1 is returned even when nothing was written.
                return 1;
            }
            catch (Exception ex)
            {
                // Same error composition as the other builder.
                rsErr = MsgManager.GetMessage("M_6158") + ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Create help table with required columns.
        /// </summary>
        void CreateHelpDataSet()
        {
            try
            {
                // A new table is built when oDtHelps is null. An existing table keeps its columns
                // and only has its rows removed, so callers get an empty table either way.
                if (oDtHelps == null || oDtHelps.Columns.Count < 0)
                {
                    // Columns are added without a type, so each one holds strings. The Contains
                    // checks keep a name from being added twice.
                    oDtHelps = new DataTable();

                    if (!oDtHelps.Columns.Contains("TASK_ID"))
                        oDtHelps.Columns.Add("TASK_ID");
                    if (!oDtHelps.Columns.Contains("Comments"))
                        oDtHelps.Columns.Add("Comments");
                    if (!oDtHelps.Columns.Contains("Task Name"))
                        oDtHelps.Columns.Add("Task Name");
                    if (!oDtHelps.Columns.Contains("Document Number"))
                        oDtHelps.Columns.Add("Document Number");
                    if (!oDtHelps.Columns.Contains("Task serial number"))
                        oDtHelps.Columns.Add("Task serial number");
                    if (!oDtHelps.Columns.Contains("Task Status"))
                        oDtHelps.Columns.Add("Task Status");
                    if (!oDtHelps.Columns.Contains("Task Genealogy"))
                        oDtHelps.Columns.Add("Task Genealogy");
                    if (!oDtHelps.Columns.Contains("Task Code"))
                        oDtHelps.Columns.Add("Task Code");
                    if (!oDtHelps.Columns.Contains("Task Revision Number"))
                        oDtHelps.Columns.Add("Task Revision Number");

                    if (!oDtHelps.Columns.Contains("Document Number(TASK)"))
                        oDtHelps.Columns.Add("Document Number(TASK)");
                    if (!oDtHelps.Columns.Contains("Client Document Number"))
                        oDtHelps.Columns.Add("Client Document Number");
                    if (!oDtHelps.Columns.Contains("Vendor Document Number"))
                        oDtHelps.Columns.Add("Vendor Document Number");
                    if (!oDtHelps.Columns.Contains("Document Genealogy"))
                        oDtHelps.Columns.Add("Document Genealogy");
                    if (!oDtHelps.Columns.Contains("Document Description"))
                        oDtHelps.Columns.Add("Document Description");
                    if (!oDtHelps.Columns.Contains("Revision Number"))
                        oDtHelps.Columns.Add("Revision Number");
                    if (!oDtHelps.Columns.Contains("Sheet Number"))
                        oDtHelps.Columns.Add("Sheet Number");
                    if (!oDtHelps.Columns.Contains("File Path"))
                        oDtHelps.Columns.Add("File Path");
                    if (!oDtHelps.Columns.Contains("Link Type"))
                        oDtHelps.Columns.Add("Link Type");

                    // Marks the empty schema as committed before callers start adding rows.
                    oDtHelps.AcceptChanges();
                }
                else
                    oDtHelps.Rows.Clear();
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; a failure while logging is ignored too. On
                // failure, oDtHelps may be left partly built or null.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Wbs");
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// For each row of oDtRef, finds the rows of oDtChange whose OD_ID matches the reference
        /// key and whose OBJECT flag matches the mode. It then sets their OBJECT_ID from the
        /// reference column sColChange. Rows are edited in place. Returns 1 on success, including
        /// when either table is null or empty and nothing changes. Returns -1 with sErr set on an
        /// exception.
        /// </summary>
        int ReplaceValues(DataTable oDtRef, ref DataTable oDtChange, string sColRef, string sColChange, bool bTask, ref string sErr)
        {
            try
            {
                DataRow[] oRow = null;
                // In task mode the key column is SL_NO and OBJECT must equal 1. Otherwise the key
                // column is NO and OBJECT must equal 0.
                string sFilterColName = "SL_NO";
                int iTask = 1;
                if (!bTask)
                {
                    sFilterColName = "NO";
                    iTask = 0;
                }
                if (oDtChange != null && oDtChange.Rows.Count > 0 && oDtRef != null && oDtRef.Rows.Count > 0)
                {

                    foreach (DataRow drRef in oDtRef.Rows)
                    {
                        // For example, in task mode a reference row with SL_NO 7 gives the filter
                        // OD_ID='7' AND OBJECT=1. OD_ID is compared as quoted text.
                        oRow = oDtChange.Select(string.Format("OD_ID='{0}' AND OBJECT={1}", drRef[sFilterColName], iTask));

                        if (oRow.Length == 0)
                        {
                            continue;
                        }

                        foreach (DataRow dr in oRow)
                        {
                            // Every matching row takes the reference value. If a later reference
                            // row has the same key, it overwrites what an earlier one wrote.
                            dr["OBJECT_ID"] = drRef[sColChange];
                        }
                    }

                }
                return 1;
            }
            catch (Exception ex)
            {
                // The exception message goes back through sErr first. Logging is attempted
                // afterwards, and any failure while logging is ignored.
                sErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), sErr, "ReplaceValues", this.Name, "Wbs");
                }
                catch
                {

                }
                return -1;
            }
        }
    }
}
