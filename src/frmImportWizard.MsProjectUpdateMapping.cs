/*
 * Validates a mapped MS Project or Excel task sheet as an update of tasks that already exist in
 * one WBS. It copies oDsExcel into oDsLoc, renames mapped columns to database names and requires
 * TASK_ID and PARENT_ID. It then enforces unique, non-null task identifiers and a single WBS_ID,
 * and loads the WBS's other tasks from the database. Each row is checked against oDtWBS_DETAILS
 * and oDsShared.Tables[1]; failures are appended to EWI, set a TYPE flag to 2, set TO_DROP to 1
 * and set iCol to 1. On success the result is shown, copied to oDsUpdate and 1 is returned; any
 * exception becomes sErr and -1.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
namespace ImportWizard
{
	public partial class frmImportWizard : System.Windows.Forms.Form
	{
		#region Validation Routine for MSP
		/*
		 *  ValidateMappingforMSP function will validate data which is the source from MSP[MSProject]
		 */
		private int ValidateMappingforMSP(ref DataSet oDsLoc, ref string sErr)
		{
			bool bEstStDt = false;
			bool bActStDt = false;
			int iTaskCount = 0;
			int iRowCount = 0;
			int iCol = 0;
			int iOriginalCount = 0;
			int iWrenchSchidx = 0;
			char[] ch;
			string sRole = string.Empty;
			string sAuth = string.Empty;
			string sWrenchFields = string.Empty;
			string sOriginalFields = string.Empty;
			string sTaskGenoKey = string.Empty;
			string sTaskFacts = string.Empty;
			string sColName = string.Empty;
			string sIgnoreColMapping = string.Empty;
			string[] arrWrenchFields, arrWrenchCustFields, arrOriginalFields, arrOriginalCustFields, arrTaskFacts;
			string[] strArrTempSP;
			DateTime dtEstStDt;
			DateTime dtActStDt;
			DateTime dtActFinDt;
			DateTime dtSchFinDt;
			DataRow dr;
			DataRow drLok = null;
			DataRow drWrk = null;
			DataRow drOld;
			DataRow[] arrrow = null;
			DataRow[] foundRows = null;
			DataRow[] drArrMan;
			DataRow[] drArrPriv;
			DataRow[] drArrSubMan;
			DataRow[] drArrSchStDt, drArrSchFinDt, drArrWPStDt, drArrWPFinDt, drArrActStDt, drArrActFinDt;
			DataColumn newDataColumn;
			DataTable oDtLoc;
			DataTable oDtWrench;
			// oDsLoc is a ref parameter and is replaced here, before the try, so the caller never
			// gets back the DataSet it passed in, even when validation fails.
			oDsLoc = new DataSet();
			DataSet oDsDocTypes = new DataSet();
			DataSet oDsRoles = new DataSet();
			DataSet oDataSetTemp;
			DateTime date;
			StringBuilder sb;
			Shared.CDateTimeFormatter oDateFormatter;
			Workflow.cWorkFlow objWF = new Workflow.cWorkFlow(ref oTools);
			Utilities.WBSPublicTools oGeneralRoutinesObj = null;
			WSecurity.CSecurity oSecurity = new WSecurity.CSecurity(ref oTools);
			CustomProperties.Custom objCust = new CustomProperties.Custom(ref oTools);
			System.Data.DataView dv = new System.Data.DataView();
			try
			{
				// The status message set here is cleared by oTools.Msg() in the finally block, on
				// success and failure alike.
				oTools.Msg("Validating details...");
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
				String tservdate = String.Empty;
				// GetDate must return exactly 1; any other result aborts validation through the
				// outer catch with a -1 return.
				if (oTools.GetDate(ref tservdate, ref sErr) != 1) throw (new System.Exception("Failed to get server date."));
				// All four date holders start at the server date because they are passed by ref to
				// ParseDateObject in the row loop.
				dtEstStDt = Convert.ToDateTime(tservdate);
				dtActStDt = Convert.ToDateTime(tservdate);
				dtActFinDt = Convert.ToDateTime(tservdate);
				dtSchFinDt = Convert.ToDateTime(tservdate);
				oDsLoc = new DataSet();
				// Form-level warning and error flags are reset so results from an earlier
				// validation run do not carry over.
				iHasWarning = 0;
				bImportWithError = false;
				iCol = 0;

				if (oDsShared != null && oDsShared.Tables.Count > 0 && oDsShared.Tables[0].Rows.Count > 0) drOld = oDsShared.Tables[0].Rows[0];

				// Blank-row cleanup happens only when the sheet has rows and a "Task Identifier"
				// column.
				if (oDsExcel != null && oDsExcel.Tables.Count > 0 && oDsExcel.Tables[0].Rows.Count > 0
					&& oDsExcel.Tables[0].Columns.Contains("Task Identifier"))
				{
					try
					{
						// If no row has a Task Identifier, oDsExcel is left as it was; any
						// exception from Select is swallowed, which also leaves it unchanged.
						foundRows = oDsExcel.Tables[0].Select("[Task Identifier] IS NOT NULL");
						if (foundRows != null && foundRows.Length > 0)
						{
							// There may be some blank rows in Excel, just remove them and use remianing rows.
							oDsExcel.Dispose();
							oDsExcel = new DataSet();
							// Merging the selected rows rebuilds a DataSet holding only them; for
							// example, 10 sheet rows with 2 blank identifiers leave 8.
							oDsExcel.Merge(foundRows);
							foundRows = null;
						}
					}
					catch
					{ }
				}
				// oDsLoc is a copy, so the column renames below do not change oDsExcel.
				oDsLoc = oDsExcel.Copy();
				// FillMasterClones runs before oDSExelClone is keyed here and before
				// oDsMastersClone is read in the date checks.
				FillMasterClones();

				// Keying by LINK lets Rows.Find look up mappings; a duplicate or null LINK makes
				// this assignment throw and the method return -1.
				oDSExelClone.Tables[0].PrimaryKey = new DataColumn[] { oDSExelClone.Tables[0].Columns["LINK"] };

				// For each field row, the mapping with the same LINK names a sheet column (FIELD)
				// and the database name (ORGINAL) it should take.
				for (int tt = 0; tt < oDsWrenchFields.Tables[0].Rows.Count; tt++)
				{
					drLok = oDSExelClone.Tables[0].Rows.Find(oDsWrenchFields.Tables[0].Rows[tt]["LINK"]);
					if (drLok != null)
					{
						if (oDsLoc != null && oDsLoc.Tables.Count > 0 && oDsLoc.Tables[0].Columns.Count > 0)
						{
							if (oDsLoc.Tables[0].Columns.Contains(drLok["FIELD"].ToString()))
							{
								#region Check and Change the column names of users field ie doing match of flat file with DB Columns
								sWrenchFields = String.Empty;
								sWrenchFields = oDsLoc.Tables[0].Columns[drLok["FIELD"].ToString()].ColumnName.ToString();
								if (!sWrenchFields.Equals(oDsWrenchFields.Tables[0].Rows[tt]["ORGINAL"].ToString()))
								{
									// Columns whose names contain "(Actual)", "(Planned)" or
									// "(Forecasted)" keep their sheet names.
									if (!sWrenchFields.Contains("(Actual)") &&
										!sWrenchFields.Contains("(Planned)") &&
										!sWrenchFields.Contains("(Forecasted)"))
									{
										// For example, FIELD "Task Identifier" with ORGINAL
										// "TASK_ID" renames that column to TASK_ID. Renaming to a
										// name already in the table throws DuplicateNameException.
										oDsLoc.Tables[0].Columns[drLok["FIELD"].ToString()].ColumnName = oDsWrenchFields.Tables[0].Rows[tt]["ORGINAL"].ToString();
									}
								}
								#endregion
							}
						}
					}
				}

				// Both identifiers are mandatory and are checked only after renaming, since they
				// must be present under their database names.
				if (!oDsLoc.Tables[0].Columns.Contains("TASK_ID")) throw (new System.Exception(oTools.GetMessage("Please map Task identifier.", 1800044, true)));
				if (!oDsLoc.Tables[0].Columns.Contains("PARENT_ID")) throw (new System.Exception(oTools.GetMessage("Please map parent task identifier.", 1800050, true)));

				int iDuplRegNo = 0;
				#region Remove empty rows and Duplicates
				try
				{
					oDsLoc.Relations.Clear();
					// Setting TASK_ID as primary key doubles as a test: the DataTable throws if
					// any TASK_ID is null or duplicated, which leads to the cleanup in the catch.
					oDsLoc.Tables[0].PrimaryKey = new DataColumn[] { oDsLoc.Tables[0].Columns["TASK_ID"] };
				}
				catch (Exception Excc)
				{
					try
					{
						iDuplRegNo = 0;
						DataRow[] foundremove;
						// Rows with a null TASK_ID are removed; if every row is null the sheet is
						// rejected.
						foundremove = oDsLoc.Tables[0].Select("TASK_ID IS NULL ");
						if (foundremove.Length > 0)
						{
							if (foundremove.Length == oDsLoc.Tables[0].Rows.Count)
							{
								throw (new System.Exception(oTools.GetMessage("Please select a sheet which having data (Task identifier is mandatory)", 1800050, true)));
							}
							else
							{
								iDuplRegNo = 0;
								for (iDuplRegNo = 0; iDuplRegNo < foundremove.Length; iDuplRegNo++)
									oDsLoc.Tables[0].Rows.Remove(foundremove[iDuplRegNo]);

								try
								{
									oDsLoc.Relations.Clear();
									// After removing null rows, the key is tried again; if it
									// still fails, the remaining problem is duplicates.
									oDsLoc.Tables[0].PrimaryKey = new DataColumn[] { oDsLoc.Tables[0].Columns["TASK_ID"] };
									iDuplRegNo = 0;
								}
								catch (Exception axd)
								{
									// FindDuplicateTaskId returns a negative value on failure with
									// sErr set, or the number of duplicates found.
									iDuplRegNo = FindDuplicateTaskId(ref oDsLoc, ref sErr);
								}
							}
						}
						else
						{
							iDuplRegNo = FindDuplicateTaskId(ref oDsLoc, ref sErr);
						}
						if (iDuplRegNo < 0) throw new System.Exception(oTools.GetMessage(sErr, 1800045, true));
						if (iDuplRegNo > 0)
						{
							// The duplicate-marked rows are kept in oDsUpdateErrors before
							// aborting.
							oDsUpdateErrors = oDsLoc.Copy();
							throw (new System.Exception(oTools.GetMessage("Errors in validation, Please remove the errors by selecting the ‘Display in Wrench Screen’ option and try again.", 1800052, true)));
						}
					}
					catch (Exception ec)
					{
						// Every exception from this cleanup, including the messages thrown just
						// above, is caught here, logged, and rethrown. For MS Project imports it
						// is replaced by the generic template message.
						try
						{
							oTools.ErrorLog(ec.ToString(), ec.Message, "ValidateMapping", this.Name, " frmExportToWBS");
						}
						catch { }
						if (oImportFileType == ImportFileTypes.MsProject)
							throw new System.Exception("The selected project template contains invalid data. Please select a template with valid data.");
						else
							throw new System.Exception(oTools.GetMessage(ec.Message, 1800045, true));
					}
				}
				// Row removal may have left the table empty, which is rejected here.
				if (oDsLoc.Tables[0].Rows.Count < 1) throw new System.Exception(oTools.GetMessage("Please select a sheet which having data (Task identifier is mandatory)", 1800050, true));
				#endregion
				if (oDsLoc.Tables[0].Columns.Contains("WBS_ID"))
				{
					try
					{
						// The first row's WBS_ID serves as the reference value and must not be
						// empty.
						if (oDsLoc.Tables[0].Rows[0]["WBS_ID"].ToString() == string.Empty || oDsLoc.Tables[0].Rows[0]["WBS_ID"].ToString() == "") throw new System.Exception(oTools.GetMessage("There are some tasks having no value in WBS Identifer, or a different WBS Identifer.", 1800049, true));
						int iSchWBS = 0;
						if (oDsLoc != null && oDsLoc.Tables.Count > 0 && oDsLoc.Tables[0].Rows.Count > 0 && oDsLoc.Tables[0].Rows[0]["WBS_ID"].ToString() != string.Empty)
						{
							// A WBS_ID that does not parse leaves iSchWBS at 0.
							Int32.TryParse(oDsLoc.Tables[0].Rows[0]["WBS_ID"].ToString(), out iSchWBS);
						}
						// Every row must carry the same WBS_ID as the first. For example, with 5
						// rows and only 4 matching, 4 differs from 5 and the sheet is rejected.
						arrrow = oDsLoc.Tables[0].Select("WBS_ID=" + iSchWBS);
						if (arrrow.Length != oDsLoc.Tables[0].Rows.Count) throw new System.Exception(oTools.GetMessage("There are some tasks having no value in WBS Identifer, or a different WBS Identifer.", 1800049, true));
						arrrow = null;
					}
					catch (Exception e1)
					{
						// Only the message is kept from any error in this block.
						throw (new System.Exception(e1.Message));
					}
				}

				if (oFormatter == null) oFormatter = new Shared.CDateTimeFormatter();

				strArrTempSP = new string[1];
				// The Genealogy Identifier column is added only when TASK_GENO_KEY is mapped;
				// DOC_GENO_KEY is always ensured.
				if (oDsLoc.Tables[0].Columns.Contains("TASK_GENO_KEY") && !oDsLoc.Tables[0].Columns.Contains("Genealogy Identifier"))
				{
					oDsLoc.Tables[0].Columns.Add("Genealogy Identifier", typeof(System.String));
				}
				if (!oDsLoc.Tables[0].Columns.Contains("DOC_GENO_KEY"))
				{
					oDsLoc.Tables[0].Columns.Add("DOC_GENO_KEY", typeof(System.String));
				}

				if (iBulkCopy == 1)
				{
					pgrsBar1.Visible = true;
					pgrsBar1.Minimum = 0;
					pgrsBar1.Value = 0;
					// Maximum is the row count plus 200. For example, 300 rows give 500; the loop
					// adds up to 300, a later step adds 50, and the bar is set to its maximum at
					// the end.
					pgrsBar1.Maximum = oDsLoc.Tables[0].Rows.Count + 200;
				}

				// GetTaskIDsString is called before the query below, which reads
				// WBS_BULK_UPDATE_TASKIDS rows for this login.
				GetTaskIDsString(oDsLoc);
				// The form's WbsId is the default. When the sheet has WBS_ID, TryParse replaces
				// it, and a non-numeric value gives 0.
				int iQueryWbsId = this.WbsId;
				if (oDsLoc.Tables[0].Columns.Contains("WBS_ID"))
					Int32.TryParse(oDsLoc.Tables[0].Rows[0]["WBS_ID"].ToString(), out iQueryWbsId);
				// The query returns TASK_ID, SLNO and WBS_ID for tasks in the WBS that are not
				// listed for this login. The serial-number clash check uses this set.
				strArrTempSP[0] = "*,SELECT TASK_ID, SLNO, WBS_ID FROM WBS_DETAILS  WHERE NOT EXISTS (SELECT 1 FROM WBS_BULK_UPDATE_TASKIDS where  LOGIN_ID=N'" + oTools.CompileSQL(sLoginId) + "' and WBS_BULK_UPDATE_TASKIDS.TASK_ID = WBS_DETAILS.TASK_ID ) AND WBS_ID=" + iQueryWbsId;
				iRowCount = oTools.GetData(oTools.Native, strArrTempSP, ref oDsDocTypes, ref sErr);
				// GetData must return 1; its error text in sErr becomes the failure message.
				if (iRowCount != 1) throw new System.Exception(sErr);
				if (oDsDocTypes == null || oDsDocTypes.Tables.Count == 0)
				{
					throw new System.Exception("Failed to retrive task details.");
				}
				sErr = string.Empty;

				if (oDsLoc.Tables[0].Columns.Contains("TO_DROP"))
				{
					oDsLoc.Tables[0].Columns.Remove("TO_DROP");
				}
				// TO_DROP is recreated with default 0 so every row starts unflagged, even if the
				// sheet carried such a column.
				newDataColumn = new DataColumn("TO_DROP", typeof(System.Int32));
				newDataColumn.DefaultValue = 0;
				oDsLoc.Tables[0].Columns.Add(newDataColumn);

				if (!oDsLoc.Tables[0].Columns.Contains("WF_TEAM_ID"))
				{
					oDsLoc.Tables[0].Columns.Add("WF_TEAM_ID");
				}

				// All current rows are marked unchanged before GetNullDataFromDBMSP and the row
				// loop modify them.
				oDsLoc.Tables[0].AcceptChanges();

				// GetNullDataFromDBMSP must return 1. It can update iCol, and any row it flags
				// with TO_DROP = 1 also forces iCol to 1.
				iRowCount = GetNullDataFromDBMSP(ref oDsLoc, ref oDsDocTypes, ref sErr, ref iCol);
				if (iRowCount != 1) throw new System.Exception(sErr);
				if (oDsLoc.Tables[0].Select("TO_DROP = 1").Length > 0) iCol = 1;


				// Each row runs through ordered checks; a failed identifier, predecessor or
				// successor check skips the rest of that row's checks via continue.
				for (iTaskCount = 0; iTaskCount < oDsLoc.Tables[0].Rows.Count; iTaskCount++)
				{
					try
					{
						if (pgrsBar1.Value < pgrsBar1.Maximum) pgrsBar1.Value = pgrsBar1.Value + 1;
						drOld = null;
						// Rows.Find needs oDtWBS_DETAILS to have TASK_ID as its primary key. A
						// sheet task not found there is flagged and skipped.
						if (oDsLoc.Tables[0].Rows[iTaskCount]["TASK_ID"].ToString() != null) drOld = this.oDtWBS_DETAILS.Rows.Find(oDsLoc.Tables[0].Rows[iTaskCount]["TASK_ID"]);
						if (drOld == null)
						{
							oDsLoc.Tables[0].Rows[iTaskCount]["TYPE1"] = 2;
							oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] = oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] + "Error in Task Identifier";
							oDsLoc.Tables[0].Rows[iTaskCount]["TO_DROP"] = 1;
							iCol = 1;
							continue;
						}
						// The numeric check runs before TASK_ID is placed into Select filter
						// strings below.
						if (!Shared.Tools.IsNumeric(oDsLoc.Tables[0].Rows[iTaskCount]["TASK_ID"].ToString().Trim()))
						{
							// Unlike the other checks, this one overwrites EWI instead of
							// appending to it.
							oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] = "Task Identifier must be a number ";
							oDsLoc.Tables[0].Rows[iTaskCount]["TYPE1"] = 2;
							oDsLoc.Tables[0].Rows[iTaskCount]["TO_DROP"] = 1;
							iCol = 1;
							continue;
						}
						drWrk = null;
						// The task must also exist in oDsShared.Tables[1]; the first match
						// provides the stored parent and revision number.
						foundRows = oDsShared.Tables[1].Select("TASK_ID=" + oDsLoc.Tables[0].Rows[iTaskCount]["TASK_ID"], "");
						if (foundRows != null && foundRows.Length > 0) drWrk = foundRows[0];
						if (drWrk == null)
						{
							oDsLoc.Tables[0].Rows[iTaskCount]["TYPE1"] = 2;
							oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] = oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] + "Error in Task Identifier";
							oDsLoc.Tables[0].Rows[iTaskCount]["TO_DROP"] = 1;
							iCol = 1;
							continue;
						}
						// The form-level iTaskId and iTasRevNo are set from the current row;
						// unparsable values become 0.
						Int32.TryParse(oDsLoc.Tables[0].Rows[iTaskCount]["TASK_ID"].ToString(), out iTaskId);
						Int32.TryParse(drWrk["TASK_REVNO"].ToString(), out iTasRevNo);
						// Convert.ToInt32 on a non-numeric WBS_ID throws; the row-level catch
						// rethrows it, so the whole validation returns -1.
						if ((oDsLoc.Tables[0].Columns.Contains("WBS_ID") && Convert.ToInt32(oDsLoc.Tables[0].Rows[iTaskCount]["WBS_ID"].ToString()) != this.WbsId))
						{
							oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] = oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] + "WBS Identifier not match with the selected WBS's  identifier code.";
							oDsLoc.Tables[0].Rows[iTaskCount]["TYPE2"] = 2;
							oDsLoc.Tables[0].Rows[iTaskCount]["TO_DROP"] = 1;
							// Several checks also mark the matching existing task in
							// oDtWBS_DETAILS with TO_DROP, so that table needs that column.
							drOld["TO_DROP"] = 1;
							iCol = 1;
						}
						else
							oDsLoc.Tables[0].Rows[iTaskCount]["TYPE2"] = 0;

						#region Serial No
						// Any exception in the serial-number checks is swallowed. An empty SLNO,
						// for example, yields the filter "SLNO=", which Select rejects; the
						// empty-serial error stays and the duplicate checks are skipped.
						try
						{
							if (oDsLoc.Tables[0].Columns.Contains("SLNO"))
							{
								if (oDsLoc.Tables[0].Rows[iTaskCount]["SLNO"].ToString().Trim().Equals(""))
								{
									oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] = oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] + "Serial Number cannot be empty.";
									oDsLoc.Tables[0].Rows[iTaskCount]["TYPE2"] = 2;
									oDsLoc.Tables[0].Rows[iTaskCount]["TO_DROP"] = 1;
									drOld["TO_DROP"] = 1;
									iCol = 1;
								}
								else if (!Shared.Tools.IsNumeric(oDsLoc.Tables[0].Rows[iTaskCount]["SLNO"].ToString().Trim()))
								{
									oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] = oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] + "Serial Number must be a number.";
									oDsLoc.Tables[0].Rows[iTaskCount]["TYPE2"] = 2;
									oDsLoc.Tables[0].Rows[iTaskCount]["TO_DROP"] = 1;
									drOld["TO_DROP"] = 1;
									iCol = 1;
								}

								foundRows = null;
								// A serial number shared by two sheet rows flags both. For
								// example, tasks 5 and 9 with SLNO 3 each find the other.
								foundRows = oDsLoc.Tables[0].Select("TASK_ID <> " + oDsLoc.Tables[0].Rows[iTaskCount]["TASK_ID"].ToString().Trim() + " and SLNO=" + oDsLoc.Tables[0].Rows[iTaskCount]["SLNO"].ToString().Trim());
								if (foundRows.Length > 0)
								{
									oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] = oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] + "Serial Number cannot be duplicate.";
									oDsLoc.Tables[0].Rows[iTaskCount]["TYPE2"] = 2;
									oDsLoc.Tables[0].Rows[iTaskCount]["TO_DROP"] = 1;
									drOld["TO_DROP"] = 1;
									iCol = 1;
								}

								foundRows = null;
								if (oDsDocTypes != null && oDsDocTypes.Tables.Count > 0 && oDsDocTypes.Tables[0].Rows.Count > 0)
								{
									// This compares against WBS tasks outside this login's list
									// and filters by the form's WbsId.
									foundRows = oDsDocTypes.Tables[0].Select("TASK_ID <> " + oDsLoc.Tables[0].Rows[iTaskCount]["TASK_ID"].ToString().Trim()
										+ " and  SLNO=" + oDsLoc.Tables[0].Rows[iTaskCount]["SLNO"].ToString().Trim() + " AND WBS_ID=" + WbsId);
									if (foundRows.Length > 0)
									{
										oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] = oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] + "Same Serial Number is existing in the WBS.";
										oDsLoc.Tables[0].Rows[iTaskCount]["TYPE2"] = 2;
										oDsLoc.Tables[0].Rows[iTaskCount]["TO_DROP"] = 1;
										drOld["TO_DROP"] = 1;
										iCol = 1;
									}
								}
							}
						}
						catch (System.Exception slno)
						{
						}
						#endregion

						// A non-numeric predecessor or successor flags the row and skips the
						// parent and date checks.
						if (oDsLoc.Tables[0].Columns.Contains("PR_TASK") &&
							oDsLoc.Tables[0].Rows[iTaskCount]["PR_TASK"] != DBNull.Value &&
							oDsLoc.Tables[0].Rows[iTaskCount]["PR_TASK"].ToString() != string.Empty &&
							!Shared.Tools.IsNumeric(oDsLoc.Tables[0].Rows[iTaskCount]["PR_TASK"].ToString().Trim()))
						{
							oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] = oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] + "Predecessors must be a number ";
							oDsLoc.Tables[0].Rows[iTaskCount]["TYPE6"] = 2;
							oDsLoc.Tables[0].Rows[iTaskCount]["TO_DROP"] = 1;
							drOld["TO_DROP"] = 1;
							iCol = 1;
							continue;
						}
						if (oDsLoc.Tables[0].Columns.Contains("SUC_TASK") &&
							oDsLoc.Tables[0].Rows[iTaskCount]["SUC_TASK"] != DBNull.Value &&
							oDsLoc.Tables[0].Rows[iTaskCount]["SUC_TASK"].ToString() != string.Empty &&
							!Shared.Tools.IsNumeric(oDsLoc.Tables[0].Rows[iTaskCount]["SUC_TASK"].ToString().Trim()))
						{
							oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] = oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] + "Successors must be a number ";
							oDsLoc.Tables[0].Rows[iTaskCount]["TYPE61"] = 2;
							oDsLoc.Tables[0].Rows[iTaskCount]["TO_DROP"] = 1;
							drOld["TO_DROP"] = 1;
							iCol = 1;
							continue;
						}

						#region Parent ID
						// An empty parent sets TYPE7 to 0. A non-empty parent is checked only when
						// it differs as text from the stored one.
						if ((oDsLoc.Tables[0].Rows[iTaskCount]["PARENT_ID"] != DBNull.Value) && !(oDsLoc.Tables[0].Rows[iTaskCount]["PARENT_ID"].ToString().Trim().Equals("")))
						{
							if (oDsLoc.Tables[0].Rows[iTaskCount]["PARENT_ID"].ToString() != drWrk["PARENT_ID"].ToString())
							{
								if (!Shared.Tools.IsNumeric(oDsLoc.Tables[0].Rows[iTaskCount]["PARENT_ID"].ToString().Trim()))
								{
									oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] = "Parent Task Identifier must be a number ";
									oDsLoc.Tables[0].Rows[iTaskCount]["TYPE1"] = 2;
									oDsLoc.Tables[0].Rows[iTaskCount]["TO_DROP"] = 1;
									drOld["TO_DROP"] = 1;
									iCol = 1;
								}
								else
								{
									// The new parent is accepted only if some task in
									// oDsShared.Tables[1] already has that value as its PARENT_ID.
									arrrow = oDsShared.Tables[1].Select("PARENT_ID=" + oDsLoc.Tables[0].Rows[iTaskCount]["PARENT_ID"], "");
									if (arrrow.Length == 0)
									{
										oDsLoc.Tables[0].Rows[iTaskCount]["TYPE7"] = 2;
										oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] = oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] + "Error in Parent Task Identifier";
										oDsLoc.Tables[0].Rows[iTaskCount]["TO_DROP"] = 1;
										drOld["TO_DROP"] = 1;
										iCol = 1;
									}
									else
									{
										// When the stored parent is DBNull, both tests are false
										// and the else branch flags a difference. For example,
										// stored null and sheet parent 4 give "Difference in
										// Parent Task Identifier".
										if (drWrk["PARENT_ID"] != System.DBNull.Value || !drWrk["PARENT_ID"].ToString().Trim().Equals(""))
										{
											// Comparing as integers means "07" and "7" differ as
											// text above but are equal here, so no error is
											// raised.
											if (Convert.ToInt32(oDsLoc.Tables[0].Rows[iTaskCount]["PARENT_ID"]) != Convert.ToInt32(drWrk["PARENT_ID"]))
											{
												oDsLoc.Tables[0].Rows[iTaskCount]["TYPE7"] = 2;
												oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] = oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] + "Difference in Parent Task Identifier";
												oDsLoc.Tables[0].Rows[iTaskCount]["TO_DROP"] = 1;
												drOld["TO_DROP"] = 1;
												iCol = 1;

											}
										}
										else
										{
											oDsLoc.Tables[0].Rows[iTaskCount]["TYPE7"] = 2;
											oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] = oDsLoc.Tables[0].Rows[iTaskCount]["EWI"] + "Difference in Parent Task Identifier";
											oDsLoc.Tables[0].Rows[iTaskCount]["TO_DROP"] = 1;
											drOld["TO_DROP"] = 1;
											iCol = 1;
										}
									}
								}
							}
						}
						else
							oDsLoc.Tables[0].Rows[iTaskCount]["TYPE7"] = 0;
						#endregion

						oDateFormatter = new Shared.CDateTimeFormatter();
						bEstStDt = bActStDt = false;

						if (oDsLoc.Tables[0].Columns.Contains("SCH_START_DATE"))
						{
							// DBNull.Value passes the != null test, and its text is empty, so a
							// non-empty sheet date then differs from it.
							if (!oDsLoc.Tables[0].Rows[iTaskCount]["SCH_START_DATE"].ToString().Trim().Equals(string.Empty) && oDsMastersClone.Tables["ProjectDates"].Rows[0]["START_DATE"] != null)
							{
								// A date whose text equals the project start is left untouched.
								if (oDsLoc.Tables[0].Rows[iTaskCount]["SCH_START_DATE"].ToString() != oDsMastersClone.Tables["ProjectDates"].Rows[0]["START_DATE"].ToString())
								{
									// ParseDateObject reports success through bEstStDt and the
									// value through dtEstStDt. Only on success is the cell
									// rewritten in en-US as four-digit year, abbreviated month,
									// day, 24-hour time and AM/PM designator.
									ParseDateObject(oDsLoc.Tables[0].Rows[iTaskCount], "SCH_START_DATE", ref bEstStDt, ref dtEstStDt, "Forecasted Start");
									if (bEstStDt)
									{
										try
										{
											// The value round-trips through its current-culture
											// string. Any failure is swallowed and leaves the
											// sheet text as it was.
											oDsLoc.Tables[0].Rows[iTaskCount]["SCH_START_DATE"] = Convert.ToDateTime(dtEstStDt.ToString()).ToString("yyyy/MMM/dd HH:mm tt", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
										}
										catch
										{
										}
									}
								}
							}
						}

						if (oDsLoc.Tables[0].Columns.Contains("SCH_FINISH_DATE"))
						{
							if (!oDsLoc.Tables[0].Rows[iTaskCount]["SCH_FINISH_DATE"].ToString().Trim().Equals(string.Empty) && oDsMastersClone.Tables["ProjectDates"].Rows[0]["END_DATE"] != null)
							{
								if (oDsLoc.Tables[0].Rows[iTaskCount]["SCH_FINISH_DATE"].ToString() != oDsMastersClone.Tables["ProjectDates"].Rows[0]["END_DATE"].ToString())
								{
									// The finish date reuses the bActStDt flag, which was reset
									// with bEstStDt for each row.
									ParseDateObject(oDsLoc.Tables[0].Rows[iTaskCount], "SCH_FINISH_DATE", ref bActStDt, ref dtSchFinDt, "Forecasted Finish Date");
									if (bActStDt)
									try
									{
										// Like the start date, this writes dtSchFinDt only when
										// parsing succeeded for this row.
										oDsLoc.Tables[0].Rows[iTaskCount]["SCH_FINISH_DATE"] = Convert.ToDateTime(dtSchFinDt.ToString()).ToString("yyyy/MMM/dd HH:mm tt", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
									}
									catch (Exception paddf)
									{
									}
								}
							}
						}

					}
					catch (Exception Errc)
					{
						// Errors that reach here lose their stack and abort the loop, so one bad
						// row ends validation with -1.
						throw new System.Exception(Errc.Message);
					}
				}// MSP

				// This commits the TO_DROP marks set on existing rows in oDtWBS_DETAILS.
				oDtWBS_DETAILS.AcceptChanges();
				if (sTaskFacts != null && sTaskFacts.ToString().Trim() != string.Empty)
				{
					if (oDsLoc.Tables[0].Columns.Contains(sTaskFacts.Trim())) oDsLoc.Tables[0].Columns.Remove(sTaskFacts.Trim());
					oDsLoc.AcceptChanges();
				}

				CallGarbageCollector();
				// The flagged rows are displayed before oDsUpdate is prepared, whether or not iCol
				// was set.
				ShowValidation(ref oDsLoc);
				if (iBulkCopy == 1)
				{
					if (pgrsBar1.Value + 50 < pgrsBar1.Maximum) pgrsBar1.Value = pgrsBar1.Value + 50;
				}
				// Preparing oDsUpdate.
				FetchWBSFromExcel(ref oDsLoc);
				// Copy() is a deep copy, so oDsUpdate stays as of this point even if oDsLoc
				// changes later.
				oDsUpdate = oDsLoc.Copy();
				if (iBulkCopy == 1) pgrsBar1.Value = pgrsBar1.Maximum;
				return 1;
			}
			catch (Exception err)
			{
				// On failure oDsLoc keeps whatever state it reached, and only the message is
				// returned through sErr.
				sErr = err.Message;
				return -1;
			}
			finally
			{
				// The finally block runs on both outcomes. It drops local references, clears the
				// status message and calls CallGarbageCollector.
				dv = null;
				drOld = null;
				drWrk = null;
				drLok = null;
				foundRows = null;
				oDsDocTypes = null;
				oDataSetTemp = null;
				arrrow = null;
				oDtLoc = null;
				oDtWrench = null;
				arrWrenchFields = null;
				arrOriginalFields = null;
				arrWrenchCustFields = null;
				arrOriginalCustFields = null;
				sWrenchFields = null;
				sOriginalFields = null;
				sRole = null;
				sAuth = null;
				sTaskGenoKey = null;
				oGeneralRoutinesObj = null;
				oSecurity = null;
				foundRows = null;
				oTools.Msg();
				oDsRoles = null;
				strArrTempSP = null;
				sColName = null;
				objWF = null;
				objCust = null;
				drArrSchFinDt = null;
				drArrSubMan = null;
				drArrMan = null;
				oDateFormatter = null;
				drArrSchStDt = null;
				drArrActFinDt = null;
				drArrActStDt = null;
				drArrWPFinDt = null;
				drArrWPStDt = null;
				drArrPriv = null;
				newDataColumn = null;
				drArrMan = null;
				drArrSubMan = null;
				arrTaskFacts = null;
				sTaskFacts = null;
				ch = null;
				sIgnoreColMapping = null;
				sb = null;
				arrrow = null;
				dr = null;
				CallGarbageCollector();
			}
		}
		#endregion
	}
}
