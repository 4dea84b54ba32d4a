/*
 * Declares, inside the partial export form class, an int-backed enum that numbers the two import
 * file types, MsExcel and MsProject, and the object numbers of the custom property tables; beside
 * the class, the message numbers of SelectGeneric's two argument errors.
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

		/// <summary>
		/// The objects whose custom property values CUSTOM_OBJECT_CHAR_DETAILS_n holds, by the
		/// number in its OBJECT column: 1 for tasks, the number ModifyWBS_BulkCopy deletes the
		/// task rows by (frmExportToWBS.ModifyWbsBulkCopy.cs:87).
		/// </summary>
		private static class CustomProceduresAndEnums
		{
			public enum TableSuffix
			{
				Task = 1
			}
		}
	}

	/// <summary>
	/// Message numbers of SelectGeneric's argument errors (frmExportToWBS.FetchAndLookups.cs:335/340), the
	/// numbers the wizard's SelectGeneric gives the same messages (frmImportWizard.MasterClones.cs:297/302).
	/// </summary>
	public enum MsgVal
	{
		INVALID_TABLE_NAME = 2100050,
		INVALID_TBLE_FIELDS = 2100051
	}
}
