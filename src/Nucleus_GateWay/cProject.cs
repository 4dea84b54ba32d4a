using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Shared;

namespace Nucleus_GateWay
{
    /// <summary>
    /// The program's business layer for projects (orders): reads what the wizard needs to know
    /// of a project.
    /// </summary>
    public class cProject
    {
        private const string CLASS_NAME = "cProject";
        private const string NAMESPACE_NAME = "Nucleus_GateWay";

        private Tools oTools;

        /// <summary>
        /// Works on the program's database through roTools, as its user.
        /// </summary>
        public cProject(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// The details of the project viOrderId that voProperties asks for, as tables of a new
        /// roDs, in the order asked:
        /// project_properties: table PROJECT_PROPERTIES, the project's row of ORDER_MASTER with
        /// IS_PACKAGE_BASED_PROGRESS (frmImportWizard.UpdateBulkImport.cs:621-624); no row for an unknown project.
        /// EnableScheduleModule: the project's schedule (rule of credit) module, four tables
        /// (frmImportWizard.BulkUpdateTaskToNucleus.cs:1146-1171 reads 0 and 3): RULES, the rules of its rule sets
        /// (RULE_SET_ID, RULE_SET_NAME, RULE_ID, SL_NO, RULE_DESCRIPTION, their default dates,
        /// COMPLETION_PERCENTAGE and COMPLETION_CUST_PERCENTAGE_RULE; EARLY_FINISH_DATE and
        /// LATE_FINISH_DATE, which rules here do not hold, empty); STAGE_TEMPLATE and
        /// CRITERIA_TEMPLATE, its stage and criteria templates; RULE_SETS, its rule sets with
        /// PROGRESS_VALUE_TYPE.
        /// The details are the project's, the same for every user, so vsLoginName is not used.
        /// Returns Success (which the callers also compare as Succeess and Normal), or Failure
        /// with the error in rsErr.
        /// </summary>
        public NucleusEnumerators.ReturnCode_Nucleus GetProjectDetails(int viOrderId, string vsLoginName, ref DataSet roDs,
            List<NucleusEnumerators.Project.ProjectProperties> voProperties, ref string rsErr)
        {
            try
            {
                string sOrder = viOrderId.ToString(CultureInfo.InvariantCulture);
                List<string> oSql = new List<string>();
                foreach (NucleusEnumerators.Project.ProjectProperties eProperty in voProperties ?? new List<NucleusEnumerators.Project.ProjectProperties>())
                {
                    switch (eProperty)
                    {
                        case NucleusEnumerators.Project.ProjectProperties.project_properties:
                            oSql.Add("PROJECT_PROPERTIES,SELECT ORDER_ID, ORDER_NO, START_DATE, END_DATE, IS_PACKAGE_BASED_PROGRESS FROM ORDER_MASTER WHERE ORDER_ID = " + sOrder);
                            break;
                        case NucleusEnumerators.Project.ProjectProperties.EnableScheduleModule:
                            oSql.Add("RULES,SELECT RS.RULE_SET_ID, RS.RULE_SET_NAME, R.RULE_ID, R.SL_NO, R.RULE_DESCRIPTION, R.FORECAST_FINISH_DATE," +
                                " R.PLAN_FINISH_DATE, CAST(NULL AS DATE) AS EARLY_FINISH_DATE, CAST(NULL AS DATE) AS LATE_FINISH_DATE," +
                                " R.COMPLETION_PERCENTAGE_RULE AS COMPLETION_PERCENTAGE, R.COMPLETION_CUST_PERCENTAGE_RULE" +
                                " FROM ORDER_RULE_SET_MSTR RS INNER JOIN ORDER_RULE R ON R.RULE_SET_ID = RS.RULE_SET_ID" +
                                " WHERE RS.ORDER_ID = " + sOrder + " ORDER BY RS.RULE_SET_ID, R.SL_NO");
                            oSql.Add("STAGE_TEMPLATE,SELECT * FROM ORDER_WFPLAN_TEMPLATE WHERE PROJECT_ID = " + sOrder + " ORDER BY RULE_SET_ID, RULE_ID, SL_NO");
                            oSql.Add("CRITERIA_TEMPLATE,SELECT * FROM ORDER_PLAN_TEMPLATE_DTL WHERE PROJECT_ID = " + sOrder + " ORDER BY RULE_SET_ID, RULE_ID, SL_NO");
                            oSql.Add("RULE_SETS,SELECT RULE_SET_ID, RULE_SET_NAME, PROGRESS_VALUE_TYPE FROM ORDER_RULE_SET_MSTR WHERE ORDER_ID = " + sOrder + " ORDER BY RULE_SET_NAME");
                            break;
                    }
                }
                DataSet oDs = new DataSet();
                if (oSql.Count > 0 && oTools.GetData(oTools.Native, oSql.ToArray(), ref oDs, ref rsErr) != 1)
                    return NucleusEnumerators.ReturnCode_Nucleus.Failure;
                roDs = oDs;
                rsErr = string.Empty;
                return NucleusEnumerators.ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "GetProjectDetails", CLASS_NAME, NAMESPACE_NAME);
                }
                catch
                {
                }
                return NucleusEnumerators.ReturnCode_Nucleus.Failure;
            }
        }
    }
}
