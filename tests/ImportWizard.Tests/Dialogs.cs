using System;
using System.Linq;
using System.Windows.Forms;

namespace ImportWizard.Tests
{
    /// <summary>
    /// Plays the user of a modal dialog: once a form of type T shows, voUser acts on it; the form
    /// is closed afterwards if voUser left it open. A failure inside voUser is thrown after the
    /// dialog has closed.
    /// </summary>
    internal static class Dialogs
    {
        public static void Drive<T>(Action voShow, Action<T> voUser) where T : Form
        {
            Exception oFailure = null;
            Timer oTimer = new Timer { Interval = 100 };
            oTimer.Tick += (sender, e) =>
            {
                T oForm = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (oForm == null || !oForm.Visible) return;
                oTimer.Stop();
                try
                {
                    voUser(oForm);
                }
                catch (Exception ex)
                {
                    oFailure = ex;
                }
                if (oForm.Visible) oForm.Close();
            };
            oTimer.Start();
            try
            {
                voShow();
            }
            finally
            {
                oTimer.Dispose();
            }
            if (oFailure != null) throw new Exception("The user's part failed: " + oFailure.Message, oFailure);
        }
    }
}
