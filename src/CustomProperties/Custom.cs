using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace CustomProperties
{
    /// <summary>
    /// The custom characteristics (custom properties) of objects: the characteristics the
    /// classes of a genealogy give (GET_CUSTOM_CHAR_DETAILS over the CUSTOM_* tables), the
    /// values an object holds (CUSTOM_OBJECT_CHAR_DETAILS_&lt;TABLE_ID&gt;, column FIELD_NAME) and
    /// the list values chosen for an object (CUSTOM_LOV_IN_OBJECTS). Every function returns 1,
    /// or -1 with the error in its ref string.
    /// </summary>
    public class Custom
    {
        private Shared.Tools oTools;

        /// <summary>
        /// True (the default) when ShowCustomCharValues shows the values in a dialog for the user
        /// to look at and change; false when it only reads them.
        /// </summary>
        public bool OpenShowDialogue { get; set; }

        /// <summary>
        /// Works on the database of roTools.
        /// </summary>
        public Custom(ref Shared.Tools roTools)
        {
            oTools = roTools;
            OpenShowDialogue = true;
        }

        /// <summary>
        /// The characteristics that the classes of the genealogy viGenoKey give to the object kind
        /// viObject (CUSTOM_OBJ_TYPE_CLASS_LINK.OBJ_TYPE and the OBJECT of the value tables, 1 for
        /// tasks), obsolete ones left out when vbSkipObsolete is true, with the values the object
        /// viObjectId holds in its revision viObjectRevNo; an id below 1 is an object not saved
        /// yet, which holds none. roDsValues gets one table, one row per characteristic: CHAR_ID,
        /// CHAR_NAME, FIELD_NAME, TABLE_ID, DATA_TYPE, LOV_TYPE, IS_MANDATORY (1 when a class
        /// makes it mandatory) and CHAR_VALUE. With OpenShowDialogue the values are shown in a
        /// dialog, where the user can change them when viEditable is 1; 0 comes back when the user
        /// cancels it, with the values as read.
        /// </summary>
        public int ShowCustomCharValues(int viGenoKey, int viObjectId, int viObjectRevNo, ref DataSet roDsValues, int viObject, int viEditable, bool vbSkipObsolete, ref string rsErr)
        {
            try
            {
                DataSet oDs = null;
                string[] sSql = { "*, GET_CUSTOM_CHAR_DETAILS " + viGenoKey + "," + viObject + ",N'" + oTools.CompileSQL(oTools.LoginName) + "'" };
                if (oTools.GetData(oTools.Native, sSql, ref oDs, ref rsErr) != 1)
                    throw new Exception(rsErr);

                DataTable oValues = new DataTable("CUSTOM_CHAR_VALUES");
                oValues.Columns.Add("CHAR_ID", typeof(int));
                oValues.Columns.Add("CHAR_NAME", typeof(string));
                oValues.Columns.Add("FIELD_NAME", typeof(string));
                oValues.Columns.Add("TABLE_ID", typeof(int));
                oValues.Columns.Add("DATA_TYPE", typeof(int));
                oValues.Columns.Add("LOV_TYPE", typeof(int));
                oValues.Columns.Add("IS_MANDATORY", typeof(int));
                oValues.Columns.Add("CHAR_VALUE", typeof(string));
                oValues.PrimaryKey = new[] { oValues.Columns["CHAR_ID"] };
                foreach (DataRow oChar in oDs.Tables[0].Rows)
                {
                    if (vbSkipObsolete && oChar["IS_OBSOLETE"].ToString() == "1") continue;
                    int iMandatory = oChar["IS_MANDATORY"].ToString() == "1" ? 1 : 0;
                    DataRow oRow = oValues.Rows.Find(oChar["CHAR_ID"]);
                    if (oRow != null)
                    {
                        oRow["IS_MANDATORY"] = Math.Max((int)oRow["IS_MANDATORY"], iMandatory);
                        continue;
                    }
                    oValues.Rows.Add(oChar["CHAR_ID"], oChar["CHAR_NAME"], oChar["FIELD_NAME"], oChar["TABLE_ID"],
                        oChar["DATA_TYPE"], oChar["LOV_TYPE"], iMandatory, DBNull.Value);
                }

                if (viObjectId > 0)
                {
                    foreach (int iTableId in oValues.Rows.Cast<DataRow>().Select(r => (int)r["TABLE_ID"]).Distinct())
                    {
                        DataSet oDsStored = null;
                        string[] sStored = { "*,SELECT * FROM CUSTOM_OBJECT_CHAR_DETAILS_" + iTableId + " WHERE OBJECT = " + viObject +
                                             " AND OBJECT_ID = " + viObjectId + " AND OBJECT_REV_NO = " + viObjectRevNo };
                        if (oTools.GetData(oTools.Native, sStored, ref oDsStored, ref rsErr) != 1)
                            throw new Exception(rsErr);
                        if (oDsStored.Tables[0].Rows.Count == 0) continue;
                        DataRow oStored = oDsStored.Tables[0].Rows[0];
                        foreach (DataRow oRow in oValues.Select("TABLE_ID = " + iTableId))
                        {
                            if (oStored.Table.Columns.Contains(oRow["FIELD_NAME"].ToString()))
                                oRow["CHAR_VALUE"] = oStored[oRow["FIELD_NAME"].ToString()].ToString();
                        }
                    }
                }
                oValues.AcceptChanges();
                roDsValues = new DataSet();
                roDsValues.Tables.Add(oValues);

                if (OpenShowDialogue)
                {
                    using (frmCustomCharValues oForm = new frmCustomCharValues(oValues, viEditable == 1))
                    {
                        if (oForm.ShowDialog() != DialogResult.OK)
                        {
                            oValues.RejectChanges();
                            return 0;
                        }
                    }
                }
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                Log(ex, "ShowCustomCharValues");
                return -1;
            }
        }

        /// <summary>
        /// Whether every mandatory characteristic in the first table of voDsValues (as
        /// ShowCustomCharValues gives it) has a value: 1 when so, 0 when not, with the names of
        /// those without a value in rsErr.
        /// </summary>
        public int CheckMandatoryEntered(DataSet voDsValues, ref string rsErr)
        {
            try
            {
                string[] sMissing = voDsValues.Tables[0].Rows.Cast<DataRow>()
                    .Where(r => r["IS_MANDATORY"].ToString() == "1" && r["CHAR_VALUE"].ToString().Trim().Length == 0)
                    .Select(r => r["CHAR_NAME"].ToString()).ToArray();
                rsErr = string.Join(", ", sMissing);
                return sMissing.Length == 0 ? 1 : 0;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                Log(ex, "CheckMandatoryEntered");
                return -1;
            }
        }

        /// <summary>
        /// Saves the list values chosen for objects, the rows of voDtLov (OBJECT, OBJECT_ID,
        /// OBJECT_REV_NO, CHAR_ID, LOV_ID): the values each row's object held for the row's
        /// characteristic are replaced by those of the table (CUSTOM_LOV_IN_OBJECTS).
        /// viObjectId and viObjectRevNo, unless -1, stand for every row's object and revision.
        /// The statements are added to raSql; they are run too, in the caller's transaction
        /// where one is open, unless viOnlyCollect is 1, which leaves them to the caller.
        /// </summary>
        public int SaveCustomLovInObjects(ref ArrayList raSql, DataTable voDtLov, int viObjectId, int viObjectRevNo, int viOnlyCollect, ref string rsErr)
        {
            try
            {
                List<string> oSql = new List<string>();
                HashSet<string> oCleared = new HashSet<string>();
                foreach (DataRow oRow in voDtLov.Rows)
                {
                    int iObject = Convert.ToInt32(oRow["OBJECT"]);
                    int iObjectId = viObjectId == -1 ? Convert.ToInt32(oRow["OBJECT_ID"]) : viObjectId;
                    int iRevNo = viObjectRevNo == -1 ? Convert.ToInt32(oRow["OBJECT_REV_NO"]) : viObjectRevNo;
                    int iCharId = Convert.ToInt32(oRow["CHAR_ID"]);
                    int iLovId = Convert.ToInt32(oRow["LOV_ID"]);
                    string sKey = string.Format("OBJECT = {0} AND OBJECT_ID = {1} AND OBJECT_REV_NO = {2} AND CHAR_ID = {3}", iObject, iObjectId, iRevNo, iCharId);
                    if (oCleared.Add(sKey))
                        oSql.Add("DELETE FROM CUSTOM_LOV_IN_OBJECTS WHERE " + sKey);
                    string sInsert = string.Format("INSERT INTO CUSTOM_LOV_IN_OBJECTS (OBJECT, OBJECT_ID, OBJECT_REV_NO, CHAR_ID, LOV_ID) VALUES ({0}, {1}, {2}, {3}, {4})",
                        iObject, iObjectId, iRevNo, iCharId, iLovId);
                    if (!oSql.Contains(sInsert))
                        oSql.Add(sInsert);
                }
                raSql.AddRange(oSql);
                if (viOnlyCollect != 1 && oSql.Count > 0)
                {
                    string[] sResults = null;
                    if (oTools.ExecuteSQL(oTools.Native, oSql.ToArray(), ref sResults, ref rsErr) != 1)
                        throw new Exception(rsErr);
                }
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                Log(ex, "SaveCustomLovInObjects");
                return -1;
            }
        }

        /// <summary>
        /// Logs an error of the procedure vsProcedure.
        /// </summary>
        private void Log(Exception voEx, string vsProcedure)
        {
            oTools.ErrorLog(voEx.ToString(), voEx.Message, vsProcedure, "Custom", "CustomProperties");
        }
    }
}
