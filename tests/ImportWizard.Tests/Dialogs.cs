using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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

        public static T Find<T>(Control voParent, string vsName) where T : Control
        {
            return (T)voParent.Controls.Find(vsName, true).First();
        }

        public static IEnumerable<Control> All(Control voParent)
        {
            foreach (Control oChild in voParent.Controls)
            {
                yield return oChild;
                foreach (Control oGrandChild in All(oChild)) yield return oGrandChild;
            }
        }
    }

    /// <summary>
    /// The user at the screen beside the module's form: answers the file dialogs with
    /// File, keeps the text of every message box in Messages and answers it with the next of
    /// Answers (the first button when none is left), and hands every other form to Other, which
    /// returns true once it has dealt with it (the form is closed afterwards if still open; a
    /// failure is kept in Failure). A timed message box Other leaves is read and confirmed.
    /// </summary>
    internal sealed class User : IDisposable
    {
        public string File;
        public List<string> Messages = new List<string>();
        public Queue<DialogResult> Answers = new Queue<DialogResult>();
        public Func<Form, bool> Other = f => false;
        public Exception Failure;
        private readonly Timer oWatch = new Timer { Interval = 100 };
        private readonly HashSet<Form> oHandled = new HashSet<Form>();

        public User()
        {
            oWatch.Tick += (sender, e) =>
            {
                foreach (Form oForm in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !oHandled.Contains(f)).ToList())
                {
                    if (oForm is frmImportWizard || oForm is frmExportToWBS) continue;
                    if (oForm.GetType().Name == "MessageBoxForm")
                    {
                        oHandled.Add(oForm);
                        Messages.Add((string)oForm.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oForm));
                        List<Button> oButtons = Dialogs.All(oForm).OfType<Button>().ToList();
                        Button oButton = Answers.Count > 0 ? oButtons.First(b => b.Text.Replace("&", "") == Answers.Peek().ToString()) : oButtons.First();
                        if (Answers.Count > 0) Answers.Dequeue();
                        // The box may belong to one of the wizard's threads: the click goes to it.
                        oForm.BeginInvoke((Action)oButton.PerformClick);
                    }
                    else if (oForm.GetType().Name == "DialogForm")
                    {
                        oHandled.Add(oForm);
                        Dialogs.All(oForm).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle != ComboBoxStyle.DropDownList).Text = File;
                        Dialogs.All(oForm).OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
                    }
                    else
                    {
                        bool bDone;
                        try
                        {
                            bDone = Other(oForm);
                        }
                        catch (Exception ex)
                        {
                            Failure = Failure ?? ex;
                            bDone = true;
                        }
                        if (bDone)
                        {
                            oHandled.Add(oForm);
                            if (oForm.Visible) oForm.Close();
                        }
                        else if (oForm is Shared.AutoClosingMessageBox)
                        {
                            oHandled.Add(oForm);
                            Messages.Add(oForm.Controls["lblMessage"].Text);
                            oForm.BeginInvoke((Action)((Button)oForm.Controls["btnOk"]).PerformClick);
                        }
                    }
                }
            };
            oWatch.Start();
        }

        public void Dispose()
        {
            oWatch.Dispose();
        }
    }
}
