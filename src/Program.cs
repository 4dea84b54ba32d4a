using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;

namespace ImportWizard
{
    /// <summary>
    /// The module's start, standing where the larger program's menu stood: it connects to the
    /// database as the user of App.config and opens the form of the job named on the command line.
    /// </summary>
    public static class Program
    {
        private const string USAGE = "Usage: ImportWizard.exe template <wbsId>";

        [STAThread]
        public static int Main(string[] vsArgs)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (vsArgs.Length == 0)
            {
                Console.Error.WriteLine(USAGE);
                return 2;
            }
            Shared.Tools oTools;
            try
            {
                oTools = CreateTools();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Cannot connect to the database: " + ex.Message);
                return 1;
            }
            switch (vsArgs[0].ToLowerInvariant())
            {
                case "template":
                    return GenerateTemplate(oTools, vsArgs);
                default:
                    Console.Error.WriteLine(USAGE);
                    return 2;
            }
        }

        /// <summary>
        /// Creates the program's Tools from App.config, for a login session numbered by the
        /// process; the environment's PGPORT, where set, names the port of the database.
        /// </summary>
        public static Shared.Tools CreateTools()
        {
            DbConnectionStringBuilder oBuilder = new DbConnectionStringBuilder();
            oBuilder.ConnectionString = ConfigurationManager.ConnectionStrings["Database"].ConnectionString;
            string sPort = Environment.GetEnvironmentVariable("PGPORT");
            if (!string.IsNullOrEmpty(sPort)) oBuilder["Port"] = sPort;
            return new Shared.Tools(oBuilder.ConnectionString, ConfigurationManager.AppSettings["LoginName"],
                System.Diagnostics.Process.GetCurrentProcess().Id, ConfigurationManager.AppSettings["ApplicationName"],
                ConfigurationManager.AppSettings["ErrorLogFile"], Convert.ToInt32(ConfigurationManager.AppSettings["TaskSecurity"]),
                Convert.ToInt32(ConfigurationManager.AppSettings["IntegratePart"]), ConfigurationManager.AppSettings["DateTimeFormat"]);
        }

        /// <summary>
        /// "template &lt;wbsId&gt;": the template layout dialog of a work breakdown; prints the
        /// choice and the chosen template's mapping fields.
        /// </summary>
        private static int GenerateTemplate(Shared.Tools oTools, string[] vsArgs)
        {
            int iWbsId;
            if (vsArgs.Length < 2 || !int.TryParse(vsArgs[1], out iWbsId))
            {
                Console.Error.WriteLine(USAGE);
                return 2;
            }
            bool bSpreadSheetGear = false, bFail = false, bCancel = false;
            DataSet oDsTemplateInfo = new DataSet();
            if (oTools.oIShowObj.WBSGenerateTemplate(ref oTools, iWbsId, ref bSpreadSheetGear, ref bFail, ref bCancel, ref oDsTemplateInfo) != 1)
                return 1;
            if (!bFail)
            {
                Console.WriteLine("Cancelled");
                return 0;
            }
            Console.WriteLine(bSpreadSheetGear ? "Template" : bCancel ? "Basic" : "Advanced");
            foreach (DataTable oTable in oDsTemplateInfo.Tables)
                foreach (DataRow oRow in oTable.Rows)
                    Console.WriteLine(string.Join("\t", oRow.ItemArray));
            return 0;
        }
    }
}
