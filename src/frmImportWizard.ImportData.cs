/*
 * Validates imported task rows against the custom characteristics defined for their genealogy
 * type, reads workflow records for an object, and sends accepted task rows to the server either in
 * one call or in numbered batches. ValidateCustomProperties reports every problem by appending
 * text ending in ";" to the row's EWI column, setting TO_DROP to 1 and raising the caller's
 * iHasError flag. Each list value it matches is added as a row to oDtCustomLov. GetImportDataset
 * picks the rows of oDsUpdate that have no EWI text. ImportData sends a dataset to
 * ModifyWBS_BulkCopyforNucleus for MS Project imports and to BulkUpdateTaskToNucleus otherwise.
 * HasWorkFlow and IsWF_HavingTransmittalStage report workflow state through ref values, a return
 * code or a warning box.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using Nucleus_GateWay;
using Shared;
using WMsg;

namespace ImportWizard {
    public partial class frmImportWizard : Form {

        /// <summary>
        /// Checks each custom characteristic of the row's genealogy type that is named in
        /// oArrCustom and has a bracketed column in oDsExcel's first table. iHasError is only ever
        /// set to 1 here and never cleared, so one flag can be shared across several rows. Checking
        /// moves on to the next characteristic after most failures.
        /// </summary>
        void ValidateCustomProperties(ref DataRow oDrTaskRow, ArrayList oArrCustom, ref int iHasError) {

            bool bHasCustomRecord = true;
            int iLOV_ID = -1;
            int iTasId = 0;

            int iCharId = 0;
            int iIsMandatory = 0;
            int iDataType = 0;
            int iFieldSize = 0;
            int iSetDecimalSize = 0;
            int iBeforeDecimalSize = 0;
            int iIsDecimal = 0;
            string sCharValue = string.Empty;
            string sCharValueAfterDecimal = string.Empty;
            string sCharValueBeforeDecimal = string.Empty;
            string sCharValueInLOV = string.Empty;
            string sMsg = string.Empty;
            string sCharName;
            ArrayList arrValues = new ArrayList(0);
            DateTime dtMonth = DateTime.Now;
            DateTime dtLOVDate = DateTime.Now;
            DataRow[] oDrCustomCharsOfTask = null;
            DataRow[] oDrLOVCharDetColsOfTask = null;
            DataSet oDsCustomCharsOfTask = null;
            DataRow oDrClassCharAttr;
            DataRow oDrCS;
            try {
                iTasRevNo = -1;
                // TryParse leaves the id at 0 when TASK_ID is not an integer. These ids and
                // iTasRevNo are written into every LOV row the loop adds.
                int.TryParse(oDrTaskRow["TASK_ID"].ToString().Trim(), out iTasId);
                int.TryParse(oDrTaskRow["TASK_REVNO"].ToString().Trim(), out iTasRevNo);

                // A row with no genealogy identifier has no characteristics to check and passes
                // unchanged.
                if (oDrTaskRow["Genealogy Identifier"] == DBNull.Value || oDrTaskRow["Genealogy Identifier"].ToString().Length <= 0) {
                    return;
                }

                oDsCustomCharsOfTask = new DataSet();
                sMsg = string.Empty;
                // Convert.ToInt32 throws for a non-numeric identifier, and the outer catch then
                // records the message on the row.
                getCustomeCharsOfTASK(ref oDsCustomCharsOfTask, Convert.ToInt32(oDrTaskRow["Genealogy Identifier"].ToString()), ref sMsg);

                if (oDsCustomCharsOfTask == null || oDsCustomCharsOfTask.Tables.Count <= 0 || oDsCustomCharsOfTask.Tables[0].Rows.Count <= 0)
                    return;

                // Keeps only characteristics whose OBJ_TYPE_ID equals the row's genealogy
                // identifier. No match means there is nothing to validate.
                oDrCustomCharsOfTask = oDsCustomCharsOfTask.Tables[0].Select("OBJ_TYPE_ID=" + oDrTaskRow["Genealogy Identifier"]);
                if (oDrCustomCharsOfTask == null || oDrCustomCharsOfTask.Length == 0)
                    return;

                for (int i = 0; i < oDrCustomCharsOfTask.Length; i++) {
                    oDrClassCharAttr = oDrCustomCharsOfTask[i];
                    // IS_OBSOLETE is read into iCharId, and a value of 1 skips the characteristic.
                    int.TryParse(oDrClassCharAttr["IS_OBSOLETE"].ToString().Trim(), out iCharId);
                    if (iCharId == 1) {
                        continue;
                    }
                    if (!oArrCustom.Contains(oDrClassCharAttr["CHAR_NAME"].ToString())) {
                        continue;
                    }
                    sCharName = oDrClassCharAttr["CHAR_NAME"].ToString();
                    // Only characteristics present as "[name]" columns in the sheet are checked.
                    // Others are ignored, even when mandatory.
                    if (oDsExcel.Tables[0].Columns.Contains("[" + sCharName + "]")) {
                        try {

                            // The column may exist in the sheet but be missing from the row's own
                            // table. In that case a mandatory characteristic fails and an optional
                            // one is skipped.
                            if (oDrTaskRow.Table.Columns.Contains("[" + sCharName + "]")) {
                                sCharValue = oDrTaskRow["[" + sCharName + "]"].ToString();
                            }
                            else {                                
                                if (int.Parse(oDrClassCharAttr["IS_MANDATORY"].ToString()) == 1) {
                                    oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + "Value is mandatory for " + sCharName + ";";
                                    oDrTaskRow["TO_DROP"] = 1;
                                    iHasError = 1;
                                    continue;
                                }else{
                                continue;
                                }
                            }
                        }
                        catch (Exception exc) {
                            // A failure while reading the value, including a non-integer
                            // IS_MANDATORY, is recorded against this row, and checking moves on to
                            // the next characteristic.
                            oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + exc.Message + ";";
                            oDrTaskRow["TO_DROP"] = 1;
                            iHasError = 1;
                            continue;
                        }

                        // An empty cell fails only when IS_MANDATORY is 1. An optional empty value
                        // gets no further checks.
                        if (sCharValue.Equals(string.Empty)) {
                            if (int.Parse(oDrClassCharAttr["IS_MANDATORY"].ToString()) == 1) {
                                oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + "Value is mandatory for " + sCharName + ";";
                                oDrTaskRow["TO_DROP"] = 1;
                                iHasError = 1;
                            }
                        }
                        else {

                            // Data type codes as handled below: 1 is length-checked text, 0 and 2
                            // are numeric with only 2 accepting a decimal point, and 3 is a date.
                            iDataType = int.Parse(oDrClassCharAttr["DATA_TYPE"].ToString());

                            // LOV_TYPE 1 means the value must come from the list rows in
                            // oDsCustomDetails.Tables[3] for this characteristic and class.
                            if (int.Parse(oDrClassCharAttr["LOV_TYPE"].ToString()) == 1) {
                                oDrLOVCharDetColsOfTask = oDsCustomDetails.Tables[3].Select("CHAR_ID=" + oDrClassCharAttr["CHAR_ID"] + " AND CLASS_ID=" + oDrClassCharAttr["CLASS_ID"]);

                                bool bIsHavingLOV = false;

                                // With list rows present, the cell is split at commas and every
                                // item must match one entry, each match adding one row to
                                // oDtCustomLov. The first item that fails stops the loop and marks
                                // the task row, and rows already added for earlier items stay in
                                // oDtCustomLov.
                                if (oDrLOVCharDetColsOfTask.Length != 0) {
                                    sCLovs = null;
                                    arrValues = new ArrayList(0);
                                    sCLovs = sCharValue.Split(',');

                                    foreach (string sCName in sCLovs) {
                                        bIsHavingLOV = false;
                                        // A repeated item counts as a failure because bIsHavingLOV
                                        // was just reset to false, so breaking here reports the
                                        // whole value as invalid. For example, "A, B, A" fails on
                                        // the third item.
                                        if (arrValues.Contains(sCName.Trim())) {
                                            break;
                                        }
                                        arrValues.Add(sCName.Trim());
                                        // A date item that does not parse fails at once. Otherwise
                                        // dtMonth holds the parsed item for the comparisons below.
                                        if (iDataType == 3 && !DateTime.TryParse(sCName, out dtMonth)) {
                                            break;
                                        }
                                        for (int j = 0; j < oDrLOVCharDetColsOfTask.Length; j++) {
                                            oDrCS = oDrLOVCharDetColsOfTask[j];
                                            // Dates are compared as dd-MMM-yyyy strings in en-US,
                                            // so any time of day is ignored. A LOV_VALUE that does
                                            // not parse becomes DateTime.MinValue.
                                            if (iDataType == 3) {
                                                DateTime.TryParse(oDrCS["LOV_VALUE"].ToString(), out dtLOVDate);
                                                if (dtMonth.ToString("dd-MMM-yyyy", CultureInfo.CreateSpecificCulture("en-US")).Trim() == dtLOVDate.ToString("dd-MMM-yyyy", CultureInfo.CreateSpecificCulture("en-US")).Trim())
                                                    bIsHavingLOV = true;
                                            }
                                            else if (iDataType == 0 || iDataType == 2) {
                                                // Numeric items are compared by decimal value, so 5
                                                // and 5.0 match; an unparsable item matches no entry.
                                                decimal dCSourceValue = 0;
                                                decimal dTargetValue = 0;
                                                if (decimal.TryParse(sCName.Trim(), out dCSourceValue) && decimal.TryParse(oDrCS["LOV_VALUE"].ToString().Trim(), out dTargetValue) && dCSourceValue == dTargetValue)
                                                    bIsHavingLOV = true;
                                            }
                                            else if (oDrCS["LOV_VALUE"].ToString().Trim().Equals(sCName.Trim())) {
                                                // Other data types match on exact, case-sensitive
                                                // text after both sides are trimmed.
                                                bIsHavingLOV = true;
                                            }
                                            // The first matching entry is recorded and the scan of
                                            // entries stops, so one item adds at most one LOV row.
                                            if (bIsHavingLOV) {

                                                oNewRow = oDtCustomLov.NewRow();
                                                oNewRow["OBJECT_TYPE"] = Enumerators.Objects.Task;
                                                oNewRow["OBJECT_REV_NO"] = iTasRevNo;
                                                oNewRow["OBJECT_ID"] = iTasId;
                                                oNewRow["CHAR_ID"] = oDrCS["CHAR_ID"];
                                                oNewRow["LOV_ID"] = oDrCS["LOV_ID"];

                                                oDtCustomLov.Rows.Add(oNewRow);
                                                break;
                                            }
                                        }
                                        // An item with no matching entry ends the item loop, so
                                        // the false flag is still set for the check below.
                                        if (!bIsHavingLOV) {
                                            break;
                                        }
                                    }
                                    if (!bIsHavingLOV) {
                                        oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + sCharName + ":Char Value is LOV and has invalid  value;";
                                        oDrTaskRow["TO_DROP"] = 1;
                                        iHasError = 1;
                                    }
                                    else {
                                    }
                                }
                                else {
                                    // With no list rows for the characteristic, bIsHavingLOV is
                                    // still false, so any non-empty value is reported as invalid.
                                    if (!bIsHavingLOV) {
                                        oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + sCharName + ":Char Value is LOV and has invalid  value;";
                                        oDrTaskRow["TO_DROP"] = 1;
                                        iHasError = 1;
                                    }
                                    else {
                                    }
                                }
                            }
                            else {
                                // Non-list values are checked by data type. A code outside 0 to 3
                                // passes with no checks.
                                switch (iDataType) {
                                    case 1:
                                    // int.Parse of FIELD_SIZE throws on a non-integer. The outer
                                    // catch records it, which also ends checking of the remaining
                                    // characteristics.
                                    iFieldSize = int.Parse(oDrClassCharAttr["FIELD_SIZE"].ToString());
                                    if (sCharValue.Length > iFieldSize) {
                                        oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + sCharName + ":Text length is greater than the defined length [" + iFieldSize + "];";
                                        oDrTaskRow["TO_DROP"] = 1;
                                        iHasError = 1;
                                    }
                                    else {
                                    }
                                    break;
                                    case 0:
                                    case 2:
                                    // Tools.IsNumeric decides what counts as numeric before any
                                    // size is checked.
                                    if (!Tools.IsNumeric(sCharValue)) {
                                        oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + sCharName + ": Must be numeric;";
                                        oDrTaskRow["TO_DROP"] = 1;
                                        iHasError = 1;
                                        break;
                                    }
                                    iFieldSize = int.Parse(oDrClassCharAttr["FIELD_SIZE"].ToString());
                                    // ipos is the index of the first '.', which also equals the
                                    // number of characters before it, counting any sign and
                                    // leading zeros.
                                    int ipos = sCharValue.IndexOf('.');

                                    if (iDataType == 2 && ipos >= 0) {
                                        iIsDecimal = 1;
                                    }
                                    else {
                                        iIsDecimal = 0;
                                    }

                                    if (ipos >= 0) {
                                        sCharValueAfterDecimal = sCharValue.Substring(ipos + 1, sCharValue.Length - ipos - 1);
                                        sCharValueBeforeDecimal = sCharValue.Substring(0, ipos);
                                    }

                                    // DECIMAL_SIZE digits are allowed after the point and
                                    // FIELD_SIZE minus DECIMAL_SIZE before it. For example,
                                    // FIELD_SIZE 5 with DECIMAL_SIZE 2 allows 3 digits before and
                                    // 2 after, so "12.345" fails on the fraction.
                                    if (ipos >= 0) {
                                        iSetDecimalSize = int.Parse(oDrClassCharAttr["DECIMAL_SIZE"].ToString());
                                        iBeforeDecimalSize = iFieldSize - iSetDecimalSize;
                                        if (sCharValueAfterDecimal.Length > iSetDecimalSize) {
                                            oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + sCharName + ":Number of digits after the decimal point is greater than the defined length [" + iSetDecimalSize + "];";
                                            oDrTaskRow["TO_DROP"] = 1;
                                            iHasError = 1;
                                        }
                                        else if (iDataType == 2 && iBeforeDecimalSize < ipos) {
                                            // This branch is reached when the raw integer part is
                                            // longer than allowed. An integer part worth 0, such
                                            // as "000" in "000.25", does not fail: the cell in the
                                            // column named by the bare characteristic name,
                                            // without brackets, is rewritten to ".25".
                                            if (int.TryParse(sCharValueBeforeDecimal, out iLOV_ID) && iLOV_ID == 0) {
                                                oDrTaskRow["" + sCharName + ""] = "." + sCharValueAfterDecimal;

                                            }
                                            else {
                                                // Otherwise the sign and leading zeros are not
                                                // counted. With 3 digits allowed, "-0012.5" has ipos
                                                // 5 but counts as 2 digits and passes.
                                                iLOV_ID = Math.Abs(iLOV_ID);
                                                if (sCharValueBeforeDecimal.Trim().TrimStart('-', '+').TrimStart('0').Length > iBeforeDecimalSize) {
                                                    oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + sCharName + ":Number of digits before the decimal point is greater than the defined length [" + iBeforeDecimalSize + "];";
                                                    oDrTaskRow["TO_DROP"] = 1;
                                                    iHasError = 1;
                                                }
                                                else {
                                                }
                                            }
                                        }
                                        else if (iDataType == 0) {
                                            // Type 0 with a point fails here only when its
                                            // fraction fitted DECIMAL_SIZE. A longer fraction has
                                            // already failed with the decimal-size message above.
                                            oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + sCharName + ": does not allow decimel values;";
                                            oDrTaskRow["TO_DROP"] = 1;
                                            iHasError = 1;
                                        }
                                        else {
                                        }
                                    }
                                    else if (iDataType == 2) {
                                        // Without a point, type 2 compares the whole string
                                        // length, sign included, with the digits allowed before
                                        // the point. FIELD_SIZE 5 with DECIMAL_SIZE 2 rejects both
                                        // "1234" and "-123".
                                        iSetDecimalSize = int.Parse(oDrClassCharAttr["DECIMAL_SIZE"].ToString());
                                        iBeforeDecimalSize = iFieldSize - iSetDecimalSize;
                                        if (sCharValue.Length > iBeforeDecimalSize) {
                                            oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + sCharName + ":Number of digits before the decimal point is greater than the defined length [" + iBeforeDecimalSize + "];";
                                            oDrTaskRow["TO_DROP"] = 1;
                                            iHasError = 1;
                                        }
                                        else {
                                        }
                                    }
                                    else if (sCharValue.Length > iFieldSize) {
                                        // A type 0 value longer than FIELD_SIZE can still pass
                                        // when the extra characters are a sign or leading zeros.
                                        // With FIELD_SIZE 3, "-123" parses to 123, which has three
                                        // digits, and passes. A value outside the int range fails
                                        // the parse and is rejected.
                                        bHasCustomRecord = int.TryParse(sCharValue.ToString(), out iLOV_ID);
                                        iLOV_ID = Math.Abs(iLOV_ID);
                                        if ((!bHasCustomRecord) || iLOV_ID.ToString().Length > iFieldSize) {
                                            oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + sCharName + ":Numeric Value length is greater than the defined length [" + iFieldSize + "];";
                                            oDrTaskRow["TO_DROP"] = 1;
                                            iHasError = 1;
                                        }
                                        else {
                                        }
                                    }
                                    break;
                                    case 3:
                                    // DateTime.TryParse uses the current culture, so the accepted
                                    // date formats follow the machine's settings.
                                    if (!DateTime.TryParse(sCharValue, out dtMonth)) {
                                        oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + sCharName + ":Must be a valid date;";
                                        oDrTaskRow["TO_DROP"] = 1;
                                        iHasError = 1;
                                    }
                                    else {
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception Exc) {
                // Any other exception is recorded once on the row and stops checking of the
                // remaining characteristics.
                oDrTaskRow["EWI"] = oDrTaskRow["EWI"] + Exc.Message + ";";
                oDrTaskRow["TO_DROP"] = 1;
                iHasError = 1;
            }
            finally {
                sMsg = null;
                sCharValue = null;
                sCharName = null;
                sCharValueBeforeDecimal = null;
                sCharValueAfterDecimal = null;
                sCharValueInLOV = null;
                arrValues = null;
                oDrCustomCharsOfTask = null;
                oDrLOVCharDetColsOfTask = null;
                oDsCustomCharsOfTask = null;
                oDrClassCharAttr = null;
                oDrCS = null;
            }
        }

        /// <summary>
        /// Looks up WF_RUN for an object. Returns 1 on success, or -1 for a bad id, an unsupported
        /// type code, a failed query or an exception. rsErr carries a message in the first two
        /// cases and the exception text in the last. For a failed query it holds whatever GetData
        /// set.
        /// </summary>
        public int HasWorkFlow(int iObjId, string sObjType, ref bool bHasWF, ref int isNotActive, ref string rsErr) {
            int functionReturnValue = 1;
            string[] sNativeSql = new string[1];
            DataSet odsWFS = new DataSet();
            // Ids below 1 and type codes outside the seven listed are rejected before any query
            // runs, leaving bHasWF and isNotActive untouched.
            if (iObjId < 1) {
                functionReturnValue = -1;
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6565"), 2222404, true);
                return functionReturnValue;
            }

            else if (sObjType != "DOC" && sObjType != "DCN" && sObjType != "DCR" && sObjType != "MOM" && sObjType != "TSK" && sObjType != "PRT" && sObjType != "BOM") {
                functionReturnValue = -1;
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6565"), 2222405, true);
                return functionReturnValue;
            }

            try {
                sNativeSql[0] = "*,select RUN_ID,STATUS from WF_RUN WHERE OBJECT_ID = " + iObjId + " and OBJECT_TYPE = N'" + sObjType + "'";
                functionReturnValue = oTools.GetData(oTools.Native, sNativeSql, ref odsWFS, ref rsErr);

                if (functionReturnValue != 1 || odsWFS == null || odsWFS.Tables.Count < 1) {
                    functionReturnValue = -1;
                    return functionReturnValue;
                }

                // No run means no workflow, and isNotActive is then set to 1.
                if (odsWFS.Tables[0].Rows.Count < 1) {
                    bHasWF = false;
                    isNotActive = 1;
                }

                // With runs present, isNotActive takes the STATUS of the first row returned. A
                // non-numeric STATUS throws into the catch.
                if (odsWFS.Tables[0].Rows.Count > 0) {
                    bHasWF = true;
                    isNotActive = Convert.ToInt32(odsWFS.Tables[0].Rows[0]["STATUS"].ToString().Trim());
                }

            }
            catch (Exception exc) {
                functionReturnValue = -1;
                rsErr = exc.Message;
                // The logging call has its own empty catch, so a logging failure cannot replace
                // the -1 and the message already set.
                try {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "", "cWorkFlows", "Workflow");
                }
                catch {
                }

            }
            return functionReturnValue;
        }
        /// <summary>
        /// Returns true when the workflow team has at least one row in WF_TEAM_STAGE_DET with stage
        /// type 2 or 3. A team id of 0 or less returns false without a query. A query failure or
        /// any other exception is shown in a warning box and also returns false.
        /// </summary>
        private bool IsWF_HavingTransmittalStage(int iObjectID, string sObjectType, int iWF_Team_ID) {
            bool bIsWF_Having_TransmittalStage = false;

            try {
                string[] sSql = new string[1];
                string sErr = string.Empty;
                DataSet ds = null;

                if (iWF_Team_ID > 0) {
                    sSql[0] = "*, SELECT COUNT(1) CNT FROM WF_TEAM_STAGE_DET  WHERE WF_TEAM_ID = " + iWF_Team_ID
                            + " AND (STAGE_TYPE = 2 OR STAGE_TYPE = 3) ";

                    if (oTools.GetData(oTools.Native, sSql, ref ds, ref sErr) == 1) {
                        if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0) {
                            if (Convert.ToInt32(ds.Tables[0].Rows[0]["CNT"].ToString()) > 0)
                                bIsWF_Having_TransmittalStage = true;
                        }
                    }
                    else {
                        // The query error is rethrown so the catch below shows it in the same way
                        // as any other exception.
                        throw new Exception(sErr);
                    }
                }
            }
            catch (Exception Exc) {
                MessageBox.Show(Exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                bIsWF_Having_TransmittalStage = false;
            }
            finally {
            }

            return bIsWF_Having_TransmittalStage;
        }

        /// <summary>
        /// Merges into oDs the rows of oDsUpdate's first table whose EWI is null or empty. oDs is
        /// left as it is when oDsUpdate is null or has no rows.
        /// </summary>
        public void GetImportDataset(ref DataSet oDs) {
            DataRow[] oDRs;
            try {
                if (oDsUpdate != null && oDsUpdate.Tables.Count > 0 && oDsUpdate.Tables[0].Rows.Count > 0) {
                    oDRs = oDsUpdate.Tables[0].Select("EWI is null or EWI =''");
                    oDs.Merge(oDRs);
                }
            }
            catch {
            }
            finally {
                oDRs = null;
            }
        }

        /// <summary>
        /// Sends oDs to the server in one call or, when batch-wise update is checked, in slices of
        /// nudBatchesUpdate rows. Returns -1 on failure, with sErr set from any exception.
        /// Otherwise returns the update call's result, which in batch mode comes from the last
        /// batch run.
        /// </summary>
        public int ImportData(ref DataSet oDs, ref string sErr) {
            try {
                int retVal = -1;

                if (chkBatchWiseUpdate.CheckState == CheckState.Checked) {
                    cUtilities oclsUtilAct = new cUtilities(ref oTools);
                    DataSet odsLimit = null;
                    DataRow drLimit = null;
                    // The batch size is first stored through cUtilities. Failure to get the cache
                    // schema aborts with -1, while a failed CreateCache only shows a warning and
                    // the import continues.
                    if (oclsUtilAct.GetSchemaCreateCache(ref odsLimit, ref sErr) == Enumerators.ReturnCode.Failed) {
                        MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return -1;
                    }

                    drLimit = odsLimit.Tables["INPUT_MAIN"].NewRow();
                    drLimit["PROCESS_ID"] = 1;
                    drLimit["CACHE_TYPE"] = 54;
                    drLimit["CACHE_ITEM_TYPE"] = 4;
                    drLimit["CACHE_VALUE"] = nudBatchesUpdate.Value;
                    odsLimit.Tables["INPUT_MAIN"].Rows.Add(drLimit);
                    odsLimit.AcceptChanges();


                    if (odsLimit.Tables["INPUT_MAIN"].Rows.Count > 0) {
                        if (oclsUtilAct.CreateCache(ref odsLimit, ref sErr) != NucleusEnumerators.ReturnCode_Nucleus.Done) {
                            MessageBox.Show(MsgManager.GetMessage("M_1171"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }

                    int iBatchCount = 0;
                    Decimal dsample;
                    dsample = 0;
                    int iReccost = 0;
                    int updatecount = 0;
                    int iTake = 0;
                    // RecordCount numbers the rows 1 to n in their current order so each batch can
                    // be selected by a range filter. An existing RecordCount column is reused and
                    // overwritten.
                    if(!oDs.Tables[0].Columns.Contains("RecordCount")){
                        oDs.Tables[0].Columns.Add("RecordCount", typeof (int));
                    }
                     
                    for(int j=0;j<oDs.Tables[0].Rows.Count;j++){
                        oDs.Tables[0].Rows[j]["RecordCount"]=j+1;
                    }
                    
                    iReccost = oDs.Tables[0].Rows.Count;
                    // The batch count is n divided by the batch size, rounded up. For example, 25
                    // rows in batches of 10 give 2.5, integer division gives 2, and because they
                    // differ the count becomes 3. With no rows the loop never runs and -1 is
                    // returned. A size of 0 throws on this division and ends in the catch.
                    dsample = (Decimal)iReccost / (Decimal)(int)nudBatchesUpdate.Value;
                    iBatchCount = iReccost / (int)nudBatchesUpdate.Value;
                    if (iBatchCount != dsample) iBatchCount++;
                    updatecount = 1;
                    iTake = (int)nudBatchesUpdate.Value;
                    int percentage=0;
                    
                    // Errors from every batch are gathered in this copy by merging oDsUpdateErrors
                    // after each batch call.
                    DataSet TempUpdateErrors = oDsUpdateErrors.Clone();
                    for (int i = 1; i <= iBatchCount; i++) {

                        DataSet oDSSample = oDs.Clone();
                        // Each window covers RecordCount from updatecount to iTake, such as 1–10,
                        // 11–20 and 21–30. The last window simply holds fewer rows.
                        DataRow[] oDRRows = oDs.Tables[0].Select("RecordCount>=" + updatecount + " and RecordCount<= " + iTake);
                        foreach (DataRow row in oDRRows) {
                            oDSSample.Tables[0].ImportRow(row);
                        }

                        if (oImportFileType == ImportFileTypes.MsProject)
                            retVal = ModifyWBS_BulkCopyforNucleus(ref oDSSample, sStageNames, ref sErr);
                        else
                            retVal = BulkUpdateTaskToNucleus(ref oDSSample, ref sErr);
                       
                        TempUpdateErrors.Merge(oDsUpdateErrors);
                        percentage = (int)(((decimal)i / (decimal)iBatchCount) * 100);
                        System.Threading.Thread.Sleep(2000);

                        // The prompt appears only while rows remain beyond the current window, so
                        // there is none after the last batch. A batch status of -1 from the box
                        // stops before the next batch, and nothing here reverts batches already
                        // sent.
                        if (iReccost > iTake) {
                            AutoClosingMessageBox sample = new AutoClosingMessageBox(iTake + "/" + iReccost 
                                + " tasks has been processed. Continuing with further updates.\n Click cancel to stop the process.", "Project Suite", 10000);
                            System.Threading.Thread.Sleep(1000);
                            if (sample.iBatchstatus == -1) {
                                break;
                            }
                            // Moves the window forward by one batch size.
                            updatecount = iTake + 1;
                            iTake = iTake + (int)nudBatchesUpdate.Value;                            
                        }
                    }
                    // oDsUpdateErrors is emptied and refilled with only the gathered rows that
                    // carry EWI text, so callers see errors from every batch that ran.
                    oDsUpdateErrors.Tables[0].Clear();
                    oDsUpdateErrors.AcceptChanges();
                    foreach (DataRow row in TempUpdateErrors.Tables[0].Select("EWI is not null and EWI<>''")) {
                        oDsUpdateErrors.Tables[0].ImportRow(row);
                    }
                    return retVal;
                }
                else {
                    // Without batching, the whole dataset goes to a single call and its result is
                    // returned.
                    if (oImportFileType == ImportFileTypes.MsProject)
                        retVal = ModifyWBS_BulkCopyforNucleus(ref oDs, sStageNames, ref sErr);
                    else
                        retVal = BulkUpdateTaskToNucleus(ref oDs, ref sErr);
                    return retVal;
                }
            }
            catch (Exception Exc) {
                // An exception from either path returns -1 with its message in sErr.
                sErr = Exc.Message;
                return -1;
            }
        }
    }
}
