using System.Windows.Forms;

namespace Shared
{
    /// <summary>
    /// Turns a form into the user's language. The program keeps no translations for this module,
    /// so its forms keep the texts of their own resources, which follow the UI culture.
    /// </summary>
    public class CGuiApi
    {
        /// <summary>
        /// Customises roForm of the module vsModule; returns 1 on success.
        /// </summary>
        public int CustomiseUI(string vsModule, ref Form roForm, ref string rsErr)
        {
            rsErr = string.Empty;
            return 1;
        }
    }
}
