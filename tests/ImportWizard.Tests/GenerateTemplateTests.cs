/*
 * Opens the template layout dialog through the program's oIShowObj for WBS 77 and plays the user's
 * clicks. It then checks the flags and the mapping-field data set the dialog hands back. The
 * constructor reseeds templates 901 to 903 before each test, so every dialog sees the same list.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ImportWizard.Tests
{
    /// <summary>
    /// The template layout dialog, opened as the start opens it: through the program's
    /// oIShowObj.WBSGenerateTemplate, with the user's clicks played by a timer.
    /// </summary>
    public class GenerateTemplateTests
    {
        private static Shared.Tools oTools = Program.CreateTools();

        /// <summary>
        /// xUnit creates the class for each test, so this seed runs before every test; mapping
        /// fields and links are deleted before the templates they refer to. 903 differs from the
        /// others only in its last value and is expected to stay out of the list. Only Piping gets
        /// mapping fields.
        /// </summary>
        public GenerateTemplateTests()
        {
            string[] sResults = null;
            string sErr = string.Empty;
            Assert.True(1 == oTools.ExecuteSQL(oTools.Native, new[] {
                "DELETE FROM EXPORT_TEMPLATE_MAPPING_FIELDS WHERE TEMPLATE_ID BETWEEN 901 AND 903",
                "DELETE FROM EXPORT_TEMPLATE_WBS_LINK WHERE TEMPLATE_ID BETWEEN 901 AND 903",
                "DELETE FROM EXPORT_TEMPLATE_MST WHERE TEMPLATE_ID BETWEEN 901 AND 903",
                "INSERT INTO EXPORT_TEMPLATE_MST VALUES (901, N'Civil', 1, 1), (902, N'Piping', 1, 1), (903, N'Export', 1, 0)",
                "INSERT INTO EXPORT_TEMPLATE_WBS_LINK VALUES (901, 77), (902, 77), (903, 77)",
                "INSERT INTO EXPORT_TEMPLATE_MAPPING_FIELDS VALUES (902, N'TASK_NAME', N'Task Name', 1, 0, 0), (902, N'REMARKS', N'Remarks', 2, 0, 1)"
            }, ref sResults, ref sErr), sErr);
        }

        /// <summary>
        /// Runs voUser on the dialog once it shows, then returns what the dialog handed back.
        /// </summary>
        private void Show(Action<frmGenerateTemplate> voUser, out bool rbConfirmed, out bool rbBasic, out bool rbTemplate, out DataSet roDs)
        {
            bool bSpreadSheetGear = false, bFail = false, bCancel = false;
            DataSet oDs = new DataSet();
            // Drive runs the call and plays voUser once the dialog shows; the call must return 1.
            Dialogs.Drive(() => Assert.Equal(1, oTools.oIShowObj.WBSGenerateTemplate(ref oTools, 77, ref bSpreadSheetGear, ref bFail, ref bCancel, ref oDs)), voUser);
            // The flags are read as the dialog sets them: bFail as confirmed, bCancel as the basic
            // layout and bSpreadSheetGear as a template chosen.
            rbConfirmed = bFail;
            rbBasic = bCancel;
            rbTemplate = bSpreadSheetGear;
            roDs = oDs;
        }

        /// <summary>
        /// Looks only at the form's direct children, so a control inside a container is not found.
        /// </summary>
        private static T Control<T>(Form voForm, string vsName) where T : Control
        {
            return (T)voForm.Controls[vsName];
        }

        [Fact]
        public void ChoosingALinkedTemplateHandsBackItsMappingFields()
        {
            string[] sListed = null;
            Show(oForm =>
            {
                ComboBox cbTemplate = Control<ComboBox>(oForm, "cbTemplate");
                sListed = cbTemplate.Items.Cast<DataRowView>().Select(r => r["TEMPLATE_NAME"].ToString()).ToArray();
                Control<RadioButton>(oForm, "rdbSelectTemp").Checked = true;
                // The index comes from the listed names, so the test does not depend on the
                // combo's order.
                cbTemplate.SelectedIndex = Array.IndexOf(sListed, "Piping");
                Control<Button>(oForm, "btnOk").PerformClick();
            }, out bool bConfirmed, out bool bBasic, out bool bTemplate, out DataSet oDs);

            Assert.Equal(new[] { "Civil", "Piping" }, sListed.OrderBy(s => s));
            Assert.True(bConfirmed);
            Assert.True(bTemplate);
            DataTable oFields = oDs.Tables[0];
            // Fields come back in SL_NO order, TASK_NAME first, with REMARKS hidden as seeded.
            Assert.Equal(new[] { "TASK_NAME", "REMARKS" }, oFields.Rows.Cast<DataRow>().OrderBy(r => r["SL_NO"]).Select(r => r["FIELD_NAME"].ToString()));
            Assert.Equal(1, Convert.ToInt32(oFields.Select("FIELD_NAME='REMARKS'")[0]["IS_HIDDEN"]));
        }

        [Fact]
        public void TheLayoutRadioButtonsAndCancelAreHandedBack()
        {
            Show(oForm =>
            {
                Control<RadioButton>(oForm, "rdbAdvanced").Checked = true;
                Control<Button>(oForm, "btnOk").PerformClick();
            }, out bool bConfirmed, out bool bBasic, out bool bTemplate, out DataSet oDs);
            Assert.True(bConfirmed);
            Assert.False(bBasic);
            Assert.False(bTemplate);

            // Cancel hands back confirmed as false.
            Show(oForm => Control<Button>(oForm, "btnCancel").PerformClick(), out bConfirmed, out bBasic, out bTemplate, out oDs);
            Assert.False(bConfirmed);
        }
    }
}
