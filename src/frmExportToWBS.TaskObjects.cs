/*
 * Counts rows in WBS_OBJECTS for a task through oTools.GetData and turns the count into a status.
 * Task_Has_Objects filters by object type, while Documents_Has_WF joins WF_RUN to count document
 * workflow runs. Both run a one-command array and read the first cell of the first table, passing
 * any GetData status other than 1 straight back.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;

namespace ImportWizard
{
    public partial class frmExportToWBS : Form
    {

        public int Task_Has_Objects(int viTaskID, Shared.NucleusEnumerators.Nucleus_Objects eObjectType)
        {
            // If an exception occurs before GetData returns, this -1 is what the catch reports.
            int iReturnValue = -1;
            string sMessage = "";
            string[] sArrCommandWBS = new string[1];
            DataSet ds = new DataSet();
            try
            {
                // Only rows with LINK_TYPE 0 count, and the enum is cast to its integer value, so
                // a member valued 3 gives OBJECT_TYPE = 3.
                sArrCommandWBS[0] = "*, SELECT count(*) FROM WBS_OBJECTS WHERE  TASK_ID = " + viTaskID +
                    " AND OBJECT_TYPE = " + (int)eObjectType +
                    " AND LINK_TYPE = 0 ";
                iReturnValue = oTools.GetData(oTools.Native, sArrCommandWBS, ref ds, ref sMessage);
                if (iReturnValue == 1) //pass
                {
                    // A missing or empty result table is treated as no objects, giving 0.
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        if (Convert.ToInt32(ds.Tables[0].Rows[0][0].ToString()) > 0)
                        {
                            iReturnValue = 1;
                            return iReturnValue;
                        }
                        iReturnValue = 0;
                    }
                    else
                    {
                        iReturnValue = 0;
                        return iReturnValue;
                    }
                }
                else return iReturnValue;
                return iReturnValue;

            }
            catch (Exception eError)
            {
                // The message stays in this local and never reaches the caller.
                sMessage = eError.Message;
                return iReturnValue; 
            }

        }

        public int Documents_Has_WF(int viTaskID)
        {
            int iReturnValue = -1;
            string sMessage = "";
            string[] sArrCommandWBS = new string[1];
            DataSet ds = new DataSet();
            try
            {
                sArrCommandWBS[0] = "*, SELECT COUNT(*)  FROM WF_RUN WR   INNER JOIN WBS_OBJECTS WO ON WR.OBJECT_ID= WO.OBJECT_ID  WHERE WR.OBJECT_TYPE = N'DOC' AND LINK_TYPE = 0 AND  TASK_ID=" + viTaskID;
                iReturnValue = oTools.GetData(oTools.Native, sArrCommandWBS, ref ds, ref sMessage);
                if (iReturnValue != 1) return iReturnValue;
            }
            catch (Exception eError)
            {
                sMessage = eError.Message;
                return iReturnValue;
            }
            // The count is read as text and converted, so a count of 2 gives 1 and a count of 0
            // gives 0.
            if (Convert.ToInt32(ds.Tables[0].Rows[0][0].ToString()) > 0)
            {
                iReturnValue = 1;
            }
            else if (Convert.ToInt32(ds.Tables[0].Rows[0][0].ToString()) == 0)
            {
                iReturnValue = 0;
            }
            return iReturnValue;
        }
    }
}
