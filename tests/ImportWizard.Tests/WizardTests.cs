/*
 * Drives the import wizard for each accepted set of start arguments and checks the first page each
 * job lands on and the state of named controls there, plus two refusals. Before every test the
 * constructor resets a fixed order, work breakdown and task in the database. FirstPage builds the
 * wizard, shows it through Dialogs.Drive and steps Next, then Back, inside the open dialog.
 */
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraWizard;
using Xunit;

namespace ImportWizard.Tests
{
    /// <summary>
    /// The wizard as the start sets it up for each job (Program.CreateWizard), driven from its
    /// welcome page to the first page of the job by its Next button.
    /// </summary>
    public class WizardTests
    {
        private static Shared.Tools oTools = Program.CreateTools();

        /// <summary>
        /// xUnit runs this before each test. Deletes go child to parent and inserts parent to
        /// child, so rows 12000/12001 start fresh; ExecuteSQL must return 1.
        /// </summary>
        public WizardTests()
        {
            string[] sResults = null;
            string sErr = string.Empty;
            Assert.True(1 == oTools.ExecuteSQL(oTools.Native, new[] {
                "DELETE FROM WBS_DETAILS WHERE TASK_ID = 12001",
                "DELETE FROM WBS_HEADER WHERE WBS_ID = 12000",
                "DELETE FROM ORDER_MASTER WHERE ORDER_ID = 12000",
                "INSERT INTO ORDER_MASTER (ORDER_ID, ORDER_NO) VALUES (12000, N'P-12000')",
                "INSERT INTO WBS_HEADER (WBS_ID, ORDER_ID, WBS_NAME) VALUES (12000, 12000, N'Wizard')",
                "INSERT INTO WBS_DETAILS (TASK_ID, WBS_ID, PARENT_ID, SLNO, TASK_REVNO, TASK_LEVEL, TASK_NAME) VALUES (12001, 12000, 0, 1, 0, 1, N'Works')"
            }, ref sResults, ref sErr), sErr);
        }

        /// <summary>
        /// Starts the job's wizard, clicks Next once and returns the page, and the controls named
        /// as the user saw them there: "text|enabled|visible".
        /// </summary>
        private static string FirstPage(string vsArgs, out string[] rsControls, params string[] vsControls)
        {
            string sErr = string.Empty, sPage = null;
            string[] sControls = null;
            // Arguments are split on single spaces, as a command line would pass them. A null
            // wizard means the start refused them, and sErr says why.
            frmImportWizard oWizard = Program.CreateWizard(oTools, vsArgs.Split(' '), ref sErr);
            Assert.True(oWizard != null, sErr);
            Dialogs.Drive<frmImportWizard>(() => oWizard.ShowDialog(), oForm =>
            {
                WizardControl oControl = (WizardControl)oForm.Controls["wizardControl"];
                oControl.Next();
                sPage = oControl.SelectedPage.Name;
                // Controls are found by name anywhere in the form. A name with no match makes the
                // [0] index throw, which fails the test.
                sControls = vsControls.Select(s => oForm.Controls.Find(s, true)[0]).Select(c => c.Text + "|" + c.Enabled + "|" + c.Visible).ToArray();
                // Back must return to the welcome page, so each job's first page comes directly
                // after the welcome page.
                oControl.Back();
                Assert.Equal("wpWelcome", oControl.SelectedPage.Name);
            });
            rsControls = sControls;
            return sPage;
        }

        [Fact]
        public void EachJobStepsFromTheWelcomePageToItsOwnFirstPageAndBack()
        {
            string[] sControls;
            // With a work breakdown id, the project shows its order number and is locked. Without
            // one (import mpp), it is empty and editable and the template link is hidden.
            Assert.Equal("wpPage2", FirstPage("import excel 12000", out sControls, "txtProject2", "lnlGenerateTemp2"));
            Assert.Equal(new[] { "P-12000|False|True", "Generate template|True|True" }, sControls);
            Assert.Equal("wpPage2", FirstPage("import mpp", out sControls, "txtProject2", "lnlGenerateTemp2"));
            Assert.Equal(new[] { "|True|True", "Generate template|True|False" }, sControls);
            Assert.Equal("wpPage4", FirstPage("update excel 12000", out sControls, "txtProject4", "chkUpdTaskName4"));
            Assert.Equal(new[] { "P-12000|False|True", "Update the task names|True|True" }, sControls);
            Assert.Equal("wpPage4", FirstPage("update mpp 12000", out sControls, "chkUpdTaskName4"));
            Assert.Equal(new[] { "Update the task names|True|False" }, sControls);
            Assert.Equal("wpPage9", FirstPage("export 12000", out sControls));
            Assert.Equal("wpPage7", FirstPage("export-tasks 12000", out sControls));
            // Subtasks jobs take the work breakdown id and the task id, and start on page 2 for
            // both import and update.
            Assert.Equal("wpPage2", FirstPage("subtasks import 12000 12001", out sControls, "txtProject2"));
            Assert.Equal("wpPage2", FirstPage("subtasks update 12000 12001", out sControls, "txtProject2"));
            Assert.Equal(new[] { "P-12000|False|True" }, sControls);
        }

        [Fact]
        public void TheStartRefusesAnUnknownJobOrTask()
        {
            string sErr = string.Empty;
            Assert.Null(Program.CreateWizard(oTools, new[] { "import", "csv" }, ref sErr));
            Assert.StartsWith("Usage", sErr);
            // Cleared so the next assertion sees only the second refusal's message.
            sErr = string.Empty;
            // The constructor never inserts task 12999, so this pair names no existing task.
            Assert.Null(Program.CreateWizard(oTools, new[] { "subtasks", "import", "12000", "12999" }, ref sErr));
            Assert.Equal("No such work breakdown or task.", sErr);
        }
    }
}
