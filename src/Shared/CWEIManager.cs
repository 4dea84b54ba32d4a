using System.Windows.Forms;

namespace Shared
{
    /// <summary>
    /// Applies the user's form-level customisations to a form of the module once it has loaded.
    /// The program keeps none for this module, so a form stays as its designer laid it out.
    /// </summary>
    public class CWEIManager
    {
        public enum enumCWEI_RETVALUE
        {
            CWEI_FAILURE = -1,
            CWEI_SUCCESS = 1
        }

        private Tools oTools;

        public CWEIManager(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Customises roForm, the form vsFormName of the module vsModule.
        /// </summary>
        public int Initialise(string vsModule, string vsFormName, ref object roForm, ref string rsErr)
        {
            if (!(roForm is Form))
            {
                rsErr = vsFormName + " is not a form.";
                return (int)enumCWEI_RETVALUE.CWEI_FAILURE;
            }
            rsErr = string.Empty;
            return (int)enumCWEI_RETVALUE.CWEI_SUCCESS;
        }
    }
}
