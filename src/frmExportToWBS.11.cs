/*
 * Declares, inside the partial export form class, an int-backed enum that numbers the two import
 * file types, MsExcel and MsProject.
 */
using System.Resources;
using System.Windows.Forms;
using Microsoft.Win32;
using Search;
using Shared;
using WMsg;
using LevelManager;
using System.Xml.Serialization;

namespace ImportWizard {
	public partial class frmExportToWBS : System.Windows.Forms.Form {
		public enum ImportFileTypes : int {
			MsExcel = 0,
			MsProject = 1,
		}
	}
}
