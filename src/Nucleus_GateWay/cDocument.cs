using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Shared;

namespace Nucleus_GateWay
{
    /// <summary>
    /// The program's business layer for documents: changes the register entries of documents
    /// (DOC_INFO) and records uploaded MS Project files (WXX_MSP_PROJECT_LINKS).
    /// </summary>
    public class cDocument
    {
        private const string CLASS_NAME = "cDocument";
        private const string NAMESPACE_NAME = "Nucleus_GateWay";
        private const string STATUS_COLUMN = "_PROCESS_STATUS_";
        private const string MESSAGE_COLUMN = "_NUCLEUS_ERROR_MESSAGE_";

        /// <summary>
        /// The text values of a document that UpdateDocument writes.
        /// </summary>
        private static readonly string[] sTextColumns = { "DOC_NO", "CLIENT_DOC_NO", "VENDOR_DOC_NO", "APR_REQ_CODE", "SHEET_NO" };

        private Tools oTools;

        /// <summary>
        /// Works on the program's database through roTools, as its user.
        /// </summary>
        public cDocument(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// The empty request of UpdateDocument: table INPUT_MAIN, one row per document with
        /// PROCESS_ID (the caller's key), IDOC_ID (the document), the values to write (GENO_KEY,
        /// the document genealogy; DOC_NO, CLIENT_DOC_NO, VENDOR_DOC_NO, APR_REQ_CODE, SHEET_NO;
        /// frmImportWizard.DocumentsAndResources.cs:478-506) and the result columns _PROCESS_STATUS_ and
        /// _NUCLEUS_ERROR_MESSAGE_. Returns Success, or ERROR with the error in rsErr.
        /// </summary>
        public NucleusEnumerators.ReturnCode_Nucleus GetSchemaUpdateDocument(ref DataSet roDs, ref string rsErr)
        {
            try
            {
                DataSet oDs = new DataSet();
                DataTable oDt = oDs.Tables.Add("INPUT_MAIN");
                foreach (string sColumn in new[] { "PROCESS_ID", "IDOC_ID", "GENO_KEY" })
                    oDt.Columns.Add(sColumn, typeof(int));
                foreach (string sColumn in sTextColumns)
                    oDt.Columns.Add(sColumn, typeof(string));
                oDt.Columns.Add(STATUS_COLUMN, typeof(int));
                oDt.Columns.Add(MESSAGE_COLUMN, typeof(string));
                roDs = oDs;
                rsErr = string.Empty;
                return NucleusEnumerators.ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                LogError(ex, "GetSchemaUpdateDocument");
                return NucleusEnumerators.ReturnCode_Nucleus.ERROR;
            }
        }

        /// <summary>
        /// Writes the documents of the request roDs (GetSchemaUpdateDocument) together: each
        /// row's values that hold something go to its DOC_INFO entry (an empty text clears).
        /// The document must exist and a GENO_KEY other than 0 must be a document genealogy
        /// (GENEALOGY.OBJECT 0). Every row gets _PROCESS_STATUS_ 1, or -1 with the reason in
        /// _NUCLEUS_ERROR_MESSAGE_; if one row fails none is written (the caller sends its list
        /// of documents to be updated together, frmImportWizard.DocumentsAndResources.cs:510-514). The module's one
        /// call passes vbOption false and nothing here depends on it, so it is not used.
        /// Returns Success, or ERROR with the reasons in rsErr.
        /// </summary>
        public NucleusEnumerators.ReturnCode_Nucleus UpdateDocument(ref DataSet roDs, ref string rsErr, bool vbOption)
        {
            try
            {
                DataTable oDt = roDs.Tables["INPUT_MAIN"];
                if (!oDt.Columns.Contains(STATUS_COLUMN)) oDt.Columns.Add(STATUS_COLUMN, typeof(int));
                if (!oDt.Columns.Contains(MESSAGE_COLUMN)) oDt.Columns.Add(MESSAGE_COLUMN, typeof(string));
                List<DataRow> oRows = oDt.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted).ToList();

                List<string> oIds = oRows.Where(r => r["IDOC_ID"] != DBNull.Value)
                    .Select(r => Convert.ToInt32(r["IDOC_ID"]).ToString(CultureInfo.InvariantCulture)).Distinct().ToList();
                string[] sSql = {
                    "DOCS,SELECT IDOC_ID FROM DOC_INFO WHERE IDOC_ID IN (" + (oIds.Count > 0 ? string.Join(",", oIds) : "NULL") + ")",
                    "GENEALOGY,SELECT GENO_KEY FROM GENEALOGY WHERE OBJECT = 0" };
                DataSet oDsRef = null;
                if (oTools.GetData(oTools.Native, sSql, ref oDsRef, ref rsErr) != 1)
                    return NucleusEnumerators.ReturnCode_Nucleus.ERROR;

                List<string> oUpdates = new List<string>();
                List<string> oReasons = new List<string>();
                foreach (DataRow oRow in oRows)
                {
                    string sWhy = string.Empty;
                    int iDocId = oRow["IDOC_ID"] == DBNull.Value ? 0 : Convert.ToInt32(oRow["IDOC_ID"]);
                    int iGenoKey = oRow["GENO_KEY"] == DBNull.Value ? 0 : Convert.ToInt32(oRow["GENO_KEY"]);
                    if (oDsRef.Tables["DOCS"].Select("IDOC_ID = " + iDocId.ToString(CultureInfo.InvariantCulture)).Length == 0)
                        sWhy = "Document " + oRow["IDOC_ID"] + " does not exist.";
                    else if (iGenoKey != 0 && oDsRef.Tables["GENEALOGY"].Select("GENO_KEY = " + iGenoKey.ToString(CultureInfo.InvariantCulture)).Length == 0)
                        sWhy = "Document genealogy " + iGenoKey.ToString(CultureInfo.InvariantCulture) + " does not exist.";

                    List<string> oSet = new List<string>();
                    if (iGenoKey != 0) oSet.Add("GENO_KEY = " + iGenoKey.ToString(CultureInfo.InvariantCulture));
                    foreach (string sColumn in sTextColumns.Where(c => oDt.Columns.Contains(c) && oRow[c] != DBNull.Value))
                        oSet.Add(sColumn + " = " + (oRow[sColumn].ToString().Trim().Length == 0 ? "NULL" : "N'" + oTools.CompileSQL(oRow[sColumn].ToString()) + "'"));
                    if (sWhy.Length == 0 && oSet.Count > 0)
                        oUpdates.Add("UPDATE DOC_INFO SET " + string.Join(", ", oSet) + " WHERE IDOC_ID = " + iDocId.ToString(CultureInfo.InvariantCulture));
                    oRow[STATUS_COLUMN] = sWhy.Length == 0 ? 1 : -1;
                    oRow[MESSAGE_COLUMN] = sWhy;
                    if (sWhy.Length > 0) oReasons.Add(sWhy);
                }
                if (oReasons.Count > 0)
                {
                    foreach (DataRow oRow in oRows.Where(r => r[MESSAGE_COLUMN].ToString().Length == 0))
                    {
                        oRow[STATUS_COLUMN] = -1;
                        oRow[MESSAGE_COLUMN] = "Not written, as another document of the request failed.";
                    }
                    rsErr = string.Join(" ", oReasons);
                    return NucleusEnumerators.ReturnCode_Nucleus.ERROR;
                }
                string[] sResults = null;
                if (oUpdates.Count > 0 && oTools.ExecuteSQL(oTools.Native, oUpdates.ToArray(), ref sResults, ref rsErr) != 1)
                {
                    foreach (DataRow oRow in oRows)
                    {
                        oRow[STATUS_COLUMN] = -1;
                        oRow[MESSAGE_COLUMN] = rsErr;
                    }
                    return NucleusEnumerators.ReturnCode_Nucleus.ERROR;
                }
                rsErr = string.Empty;
                return NucleusEnumerators.ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                LogError(ex, "UpdateDocument");
                return NucleusEnumerators.ReturnCode_Nucleus.ERROR;
            }
        }

        /// <summary>
        /// Records the MS Project file a WBS was imported from, as uploaded to the program's
        /// file store: a new WXX_MSP_PROJECT_LINKS entry (id MAX+1) with the file's name
        /// vsFileName, which a later update from the file is checked against
        /// (frmImportWizard.MsProjectBulkImport.cs:651-661), the stored file vsStoredPath and its upload number
        /// viUploadId. riDocumentId gets the entry's id, which the imported tasks then carry as
        /// EXTERNAL_APPLINK_ID (frmImportWizard.SubtaskImport.cs:334-351). The user's own copy
        /// (vsLocalPath), the file's original name (vsOriginalName) and viReserved (-1 from the
        /// one caller) are not recorded, as no caller reads them back; veType is the one kind of
        /// file recorded here. Returns Success, or Failure with the error in rsErr.
        /// </summary>
        public NucleusEnumerators.ReturnCode_Nucleus ManageFile(ref int riDocumentId, string vsFileName, string vsStoredPath, string vsLocalPath, int viUploadId,
            ref string rsErr, string vsOriginalName, NucleusEnumerators.Document.DocumentType veType, int viReserved)
        {
            bool bInTransaction = false;
            try
            {
                if (oTools.DBTransaction("B", ref rsErr) != 1) return NucleusEnumerators.ReturnCode_Nucleus.Failure;
                bInTransaction = true;
                DataSet oDs = null;
                if (oTools.GetData(oTools.Native, new[] { "*,SELECT ISNULL(MAX(EXTERNAL_APPLINK_ID), 0) + 1 AS NEW_ID FROM WXX_MSP_PROJECT_LINKS" }, ref oDs, ref rsErr) != 1)
                    throw new Exception(rsErr);
                int iId = Convert.ToInt32(oDs.Tables[0].Rows[0]["NEW_ID"]);
                string[] sResults = null;
                if (oTools.ExecuteSQL(oTools.Native, new[] { "INSERT INTO WXX_MSP_PROJECT_LINKS (EXTERNAL_APPLINK_ID, MPP_FILE_NAME, FILE_PATH, UPLOAD_DOC_ID) VALUES (" +
                    iId.ToString(CultureInfo.InvariantCulture) + ", N'" + oTools.CompileSQL(vsFileName) + "', N'" + oTools.CompileSQL(vsStoredPath) + "', " +
                    viUploadId.ToString(CultureInfo.InvariantCulture) + ")" }, ref sResults, ref rsErr) != 1)
                    throw new Exception(rsErr);
                if (oTools.DBTransaction("C", ref rsErr) != 1) throw new Exception(rsErr);
                bInTransaction = false;
                riDocumentId = iId;
                rsErr = string.Empty;
                return NucleusEnumerators.ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                string sErr = string.Empty;
                if (bInTransaction) oTools.DBTransaction("R", ref sErr);
                rsErr = ex.Message;
                LogError(ex, "ManageFile");
                return NucleusEnumerators.ReturnCode_Nucleus.Failure;
            }
        }

        /// <summary>
        /// Writes an error of a procedure of this class to the program's error log.
        /// </summary>
        private void LogError(Exception voEx, string vsProcedure)
        {
            try
            {
                oTools.ErrorLog(voEx.ToString(), voEx.Message, vsProcedure, CLASS_NAME, NAMESPACE_NAME);
            }
            catch
            {
            }
        }
    }
}
