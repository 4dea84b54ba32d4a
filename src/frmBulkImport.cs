/*
 * Lets the user pick a spreadsheet, choose the column where document columns begin, and link
 * numbered spreadsheet columns to task and document fields. All of this state lives in one
 * dataset, oDsExcelClone. On becoming visible the form either loads the field tables for the order
 * or restores a copy held in the public fields. Choosing a file reads the sheet and fills the
 * start-column combo, and changing that combo rebuilds the column tables and the link drop-downs.
 * Mappings can be saved to, loaded from and deleted in the link header and detail tables. Import
 * checks the mandatory task links, copies the dataset and path into the public fields, sets bOk
 * and closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Nodes;

namespace ImportWizard
{
	public partial class frmBulkImport : System.Windows.Forms.Form
	{
		/// <summary>
		/// Raised only by EventHandler_EventValidImport, after the form hides, with the sender and
		/// arguments passed through unchanged.
		/// </summary>
		public event EventHandlerForExcelImport EventValidImport = null;

		#region Variable Declaration
		private Search.CommomSearch oSearch;
		private Utilities.DocumentTools oDocTools;
		int iWbsID = -1;
		/// <summary>
		/// Passed to LoadWrenchTable so the field tables loaded on first show belong to this order.
		/// </summary>
		int iOrderId = -1;
		Shared.Tools oTools = null;
		/// <summary>
		/// Kept as fields so the catch in InitializeExcelClone can close a connection left open by
		/// a failed read.
		/// </summary>
		OleDbConnection oOledbExcelConnection = null;
		OleDbDataAdapter oOledbExcelAdapter = null;
		/// <summary>
		/// Central dataset shared by every handler. It holds WRENCH_TASK_TABLE and
		/// WRENCH_DOC_TABLE, whose LINK column stores the chosen spreadsheet column number, plus
		/// EXCEL_TASK_COLUMNS and EXCEL_DOC_COLUMNS, which list the columns on each side of the
		/// start column.
		/// </summary>
		DataSet oDsExcelClone = null;
		/// <summary>
		/// Saved mapping headers (LINK_ID, LINK_NAME, DOC_START_COL). Tables[0] is bound to
		/// cboLinksSaved. The field is null until FillLinksCombo succeeds.
		/// </summary>
		System.Data.DataSet oDsLinks = null;
		/// <summary>
		/// Created lazily by several handlers. oImportWizardWBSTools is the one instance used for
		/// both AutoLinkFields and InitializeFieldMapping.
		/// </summary>
		WBSTools oWBSTools = null;
		WBSTools oImportWizardWBSTools = null;
		/// <summary>
		/// Handed to GetFileDetails when the user picks a file.
		/// </summary>
		public int iIsTemplate = 0;
		string sEmptyString = string.Empty;
		/// <summary>
		/// Column captions produced by WBSTools.InitializeExcelClone and bound to cboExcelColumns.
		/// </summary>
		string[] sExcelColums = null;
		/// <summary>
		/// Document start column passed to the reimport constructor; it stays -1 with the other
		/// constructor. On restore it preselects cboExcelColumns and sets how the link drop-downs
		/// are numbered.
		/// </summary>
		int iSelectedIndex = -1;
		/// <summary>
		/// These public members carry state out of the form and back in. btnImportToWrench sets
		/// them, and VisibleChanged restores from them when sFilePathPub and oDsExcelClonePub are
		/// both set.
		/// </summary>
		public string[] sExcelColumsPub = null;
		public DataSet oDsExcelClonePub = null;
		public string sFilePathPub = string.Empty;
		/// <summary>
		/// Becomes true only after the mandatory task links pass validation and the state has been
		/// copied out. Close and Exit leave it false.
		/// </summary>
		public bool bOk = false;
		#endregion Variable Declaration
		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="roTools"></param>
		/// <param name="viWbsID"></param>
		/// <param name="viOrderId"></param>
		public frmBulkImport(ref Shared.Tools roTools, int viWbsID, int viOrderId)
		{
			// Controls and their handler subscriptions exist from here on. Load and
			// VisibleChanged, which use oTools, fire only after the constructor finishes.
			InitializeComponent();
			oTools = roTools;
			oSearch = new Search.CommomSearch(ref oTools);
			oDocTools = new Utilities.DocumentTools(ref oTools);
			iWbsID = viWbsID;
			iOrderId = viOrderId;
		}

		/// <summary>
		/// ReImport Constructor
		/// </summary>
		/// <param name="roTools"></param>
		/// <param name="viWbsID"></param>
		/// <param name="viOrderId"></param>
		/// <param name="viSelectedIndex"></param>
		public frmBulkImport(ref Shared.Tools roTools, int viWbsID, int viOrderId, int viSelectedIndex)
		{
			// Same setup as the first constructor; the only difference is that the document start
			// column is recorded for the restore path in VisibleChanged.
			InitializeComponent();
			oTools = roTools;
			oSearch = new Search.CommomSearch(ref oTools);
			oDocTools = new Utilities.DocumentTools(ref oTools);
			iWbsID = viWbsID;
			iOrderId = viOrderId;
			iSelectedIndex = viSelectedIndex;
		}
		#endregion Constructors
		#region Functions
		private void frmBulkImport_Load(object sender, EventArgs e)
		{
			try
			{
				// The document tab is hidden and then removed, so only task mapping is shown. Its
				// tree lists still exist and are still bound by SetTreeListView and cleared by
				// ClearLinks.
				tabImport.TabPages[1].Hide();
				tabImport.TabPages.Remove(tpDocs);
				// Fill Saved Mappings
				FillLinksCombo();
				// Runs after FillLinksCombo. Its result and the CustomiseUI outcome do not stop
				// the form from opening.
				Localise();

				// Form level customisation
				Shared.CWEIManager oCWeiMgr = null;
				object p_oControl = null;

				oCWeiMgr = new Shared.CWEIManager(ref oTools);

				p_oControl = this;
				string p_sErrRefOut = String.Empty;

				// A result other than 1 takes no action, and any exception in Load is swallowed,
				// so the form opens either way.
				if (oCWeiMgr.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name,
					ref p_oControl, ref p_sErrRefOut) != 1)
				{
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Localization for this form
		/// </summary>
		private void Localise()
		{
			// CustomiseUI gets the form by reference and adjusts its controls for the executing
			// assembly.
			Shared.CGuiApi clsAPI = new Shared.CGuiApi();
			Form p_oForm = null;
			string p_sErrOut = String.Empty;

			try
			{
				// hide this field permanently
				tabImport.TabPages[1].Hide();

				p_oForm = this;

				if (clsAPI.CustomiseUI(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, ref p_oForm, ref p_sErrOut) != 1)
				{
					return;
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Fires on every visibility change but acts only when the form becomes visible. Hiding and
		/// showing it again runs the load or restore path once more.
		/// </summary>
		private void frmBulkImport_VisibleChanged(object sender, EventArgs e)
		{
			bool _bOk;
			String sErr = String.Empty;

			try
			{
				// Created only once, on the first visibility change.
				if (oWBSTools == null)
					oWBSTools = new WBSTools(ref oTools);

				if (this.Visible.Equals(true))
				{
					oTools.Msg("Loading...");
					Cursor.Current = Cursors.WaitCursor;

					// With no saved path or dataset this is a fresh session; otherwise the state
					// from the last import is restored.
					if (sFilePathPub == String.Empty || oDsExcelClonePub == null)
					{
						// Localize the form. Form has to be shown once before calling this.
						oTools.Localize(this, Shared.Enumerators.FormID.RDPVForm);

						// This local instance shadows the field. LoadWrenchTable fills
						// oDsExcelClone with the field tables for iOrderId, and a false result
						// throws, so the catch below reports it and closes the form.
						WBSTools oWBSTools = new WBSTools(ref oTools);

						// Fetch WrenchDS.Tables("WRENCH_TASK_TABLE") from Database
						if (!oWBSTools.LoadWrenchTable(ref oDsExcelClone, iOrderId, ref sErr))
							throw new Exception(sErr);
						// Every action button starts disabled.
						// cboExcelColumns_SelectedIndexChanged, txtLinkName_TextChanged and
						// EnbleDisableButton enable them as a file, a start column, a name or a
						// saved link become available.
						btnAutoLink.Enabled = false;
						btnImportToWrench.Enabled = false;
						btnLinkLoad.Enabled = false;
						btnSaveLink.Enabled = false;
						btnLinkDelete.Enabled = false;
					}
					else
					{
						// Working on a copy keeps later edits out of the public dataset until
						// Import copies back again.
						txtExcelFilePath.Text = sFilePathPub;
						oDsExcelClone = oDsExcelClonePub.Copy();
						// AssingCboDatasource selects the start column with its change handler
						// detached, so the restored links are not cleared and the column tables
						// are not rebuilt.
						AssingCboDatasource(sExcelColumsPub, iSelectedIndex);

						// Only checks that the first table has rows before binding both column
						// lists by name.
						if (oDsExcelClone != null && oDsExcelClone.Tables.Count > 0 && oDsExcelClone.Tables[0].Rows.Count > 0)
						{
							xtlExcelClone.DataSource = oDsExcelClone.Tables["EXCEL_TASK_COLUMNS"].DefaultView;
							xtlExcelClone.KeyFieldName = "SL_No";
							if (xtlExcelClone.Nodes.Count > 0) xtlExcelClone.Nodes.FirstNode.Selected = true;

							xtlDocExcelClone.DataSource = oDsExcelClone.Tables["EXCEL_DOC_COLUMNS"].DefaultView;
							xtlDocExcelClone.KeyFieldName = "SL_No";
							if (xtlDocExcelClone.Nodes.Count > 0) xtlDocExcelClone.Nodes.FirstNode.Selected = true;
						}
					}

					// Runs on both paths, so the four field tree lists always show filtered views
					// of the current WRENCH tables.
					SetTreeListView();

                    try
                    {
                        // Link numbers for a restore come from iSelectedIndex and the document
                        // column count. For example, iSelectedIndex 5 with 3 document rows gives
                        // task choices 1 to 5 and document choices 6 to 8.
                        if (oDsExcelClonePub != null && oDsExcelClonePub.Tables.Count > 0 &&
						    oDsExcelClonePub.Tables[0].Rows.Count > 0)
					    {
						    int iDocLen = oDsExcelClonePub.Tables["EXCEL_DOC_COLUMNS"].Rows.Count;
						    for (int iTemp = 1; iTemp <= iSelectedIndex; iTemp++)
						    {
							    rpoWrenchLinkTaskCombo.Items.Add(iTemp);
							    rpoWrenchCustomLinkTaskCombo.Items.Add(iTemp);
						    }
						    if (iDocLen > 0)
						    {
							    for (int iTemp1 = iSelectedIndex + 1; iTemp1 <= (iSelectedIndex + iDocLen); iTemp1++)
							    {
								    rpoWrenchLinkDocCombo.Items.Add(iTemp1);
								    rpoWrenchCustomLinkDocCombo.Items.Add(iTemp1);
							    }
						    }
					    }
                    }
                    catch (Exception)
                    {
                    }

					oTools.Msg();
					Cursor.Current = Cursors.Default;
				}
			}
			catch (Exception ex)
			{
				// Any failure in loading shows the message, tries to log it, and closes the form.
				System.Windows.Forms.MessageBox.Show(ex.Message, this.oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

				try
				{
					oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "WorkBreakdown");
				}
				catch
				{
				}

				//Close the form
				Close();
			}
		}
		#endregion Functions
		#region TreeView Events

		#region btnAutoLink_Click : To link automatically
		private void btnAutoLink_Click(object sender, EventArgs e)
		{
			int iRetVal = -1;
			DataRow[] oRows;
			DataTable oTable;
			string sErr = string.Empty;

			try
			{
				// Automatic linking needs a start column, because the column tables are built from
				// it.
				if (cboExcelColumns.SelectedIndex < 0)
				{
					MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7767"), 2100000, true), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return;
				}
				oTools.Msg("Mapping links...");
				Cursor.Current = Cursors.WaitCursor;

				if (oWBSTools == null)
					oWBSTools = new WBSTools(ref oTools);
				if (oImportWizardWBSTools == null)
					oImportWizardWBSTools = new WBSTools(ref oTools);

				// AutoLinkFields writes LINK values into oDsExcelClone; a negative result is
				// turned into an error message.
				iRetVal = oImportWizardWBSTools.AutoLinkFields(ref oDsExcelClone, ref sErr);
				if (iRetVal < 0)
					throw new Exception(sErr);
				// Committing the changes leaves the rows unchanged in state. The bound views show
				// the new links without a rebind.
				oDsExcelClone.AcceptChanges();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}

			// The status text and cursor are reset on both the success and error paths.
			oTools.Msg();
			Cursor.Current = Cursors.Default;
		}
		#endregion btnAutoLink_Click : To link automatically

		#region btnSaveLink_Click : To save the selected links

		private void btnSaveLink_Click(object sender, EventArgs e)
		{
			int iRetVal = -1;
			int MaxID = -1;
			String sCurrentDate = String.Empty;
			String sCurrentTime = String.Empty;

			string[] sSQLs;
			string[] sErrRefs = null;

			// Checks run in order: a file is chosen, the saved links are loaded, a start column is
			// chosen, the name is not empty, and the name is new.
			if (txtExcelFilePath.Text.Trim() == string.Empty)
			{
				System.Windows.Forms.MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_3232"), 2100001, true), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			// Saved links are queried again only when oDsLinks is null; if that query fails,
			// saving stops.
			if (oDsLinks == null && !FillLinksCombo())
			{
				System.Windows.Forms.MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1731"), 2100002, true), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			if (cboExcelColumns.SelectedIndex <= -1)
			{
				System.Windows.Forms.MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_3631"), 2100003, true), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				cboExcelColumns.Focus();
				return;
			}

			// The name is checked after CompileSQL and trimming, so a name that becomes empty
			// after that transformation is rejected.
			if (oTools.CompileSQL(txtLinkName.Text).Trim() == string.Empty)
			{
				System.Windows.Forms.MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_3624"), 2100004, true), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				txtLinkName.Focus();
				return;
			}

			// Duplicate names are found against the mappings already in the list. Both the stored
			// name and the typed text are trimmed before comparing.
			foreach (DataRowView oRow in cboLinksSaved.Items)
			{
				if (oRow["LINK_NAME"].ToString().Trim() == txtLinkName.Text.Trim())
				{
					System.Windows.Forms.MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7824"), 2100005, true), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					txtLinkName.Focus();
					return;
				}
			}

			try
			{
				oTools.Msg("Collecting data...");
				Cursor.Current = Cursors.WaitCursor;

				// sCurrentTime becomes CREATED_ON. sCurrentDate is reused below as the error text
				// from ExecuteSQL.
				iRetVal = oTools.GetDate(ref sCurrentTime, ref sCurrentDate);
				if (iRetVal == -1)
				{
					throw new Exception(oTools.GetMessage("Fetching current date failed at server...", 2100006, true));
				}

				// Get a link id
				MaxID = GetMaxID();
				// GetMaxID returns 0 on any failure and otherwise the highest LINK_ID plus 1, so a
				// value of zero or less means no ID was obtained.
				if (MaxID <= 0)
				{
					throw new Exception(oTools.GetMessage("Creating identification for this link failed at server...", 2100007, true));
				}

				// build sqls
				ArrayList oSQLArr = new ArrayList();
				// DOC_START_COL stores the combo index, which btnLinkLoad restores before it
				// applies the detail rows.
				oSQLArr.Add("INSERT INTO WBS_IMPORT_LINK_HDR(LINK_ID,LINK_NAME,CREATED_ON,CREATED_BY,DOC_START_COL)" +
								" VALUES(" + MaxID + ",N'" + oTools.CompileSQL(txtLinkName.Text) +
								"',N'" + sCurrentTime + "',N'" + oTools.CompileSQL(oTools.LoginName) + "'," + cboExcelColumns.SelectedIndex + ")");

				// Get all linked columns
				foreach (DataRow oRow in oDsExcelClone.Tables["WRENCH_TASK_TABLE"].Rows)
				{
					// Only rows with a positive LINK are saved. TYPE 0 marks task fields here and
					// TYPE 1 marks document fields below, and btnLinkLoad filters on those values.
					if (oRow["LINK"] != System.DBNull.Value && int.Parse(oRow["LINK"].ToString()) > 0)
					{
						// insert only linked fields
						oSQLArr.Add("INSERT INTO WBS_IMPORT_LINK_DTL(LINK_ID,WRENCH_FIELD,EXCEL_COLUMN,TYPE)" +
								" VALUES(" + MaxID + ",N'" + oTools.CompileSQL(oRow["FIELD_NAME"].ToString()) + "'," + oRow["LINK"] + ",0)");
					}
				}
				foreach (DataRow oRow in oDsExcelClone.Tables["WRENCH_DOC_TABLE"].Rows)
				{
					if (oRow["LINK"] != System.DBNull.Value && int.Parse(oRow["LINK"].ToString()) > 0)
					{
						// insert only linked fields
						oSQLArr.Add("INSERT INTO WBS_IMPORT_LINK_DTL(LINK_ID,WRENCH_FIELD,EXCEL_COLUMN,TYPE)" +
							" VALUES(" + MaxID + ",N'" + oTools.CompileSQL(oRow["FIELD_NAME"].ToString()) + "'," + oRow["LINK"] + ",1)");
					}
				}

				// The statements are trimmed and sent to ExecuteSQL together in one call.
				sSQLs = new string[oSQLArr.Count];
				for (int iCnt = 0; iCnt < oSQLArr.Count; iCnt++)
					sSQLs[iCnt] = oSQLArr[iCnt].ToString().Trim();

				iRetVal = oTools.ExecuteSQL(oTools.Native, sSQLs, ref sErrRefs, ref sCurrentDate);
				if (iRetVal == -1)
					throw new Exception(oTools.GetMessage("Saving the link information failed.\n\n" + sCurrentDate, 2100008, true));

				// add it to the datasource
				DataRow oNewRow = oDsLinks.Tables[0].NewRow();
				oNewRow["LINK_NAME"] = txtLinkName.Text;
				oNewRow["LINK_ID"] = MaxID;
				oNewRow["DOC_START_COL"] = cboExcelColumns.SelectedIndex;

				oDsLinks.Tables[0].Rows.Add(oNewRow);
				// Update
				oDsLinks.Tables[0].AcceptChanges();
				if (oDsLinks != null && oDsLinks.Tables.Count > 0 && oDsLinks.Tables[0].Rows.Count >= 1)
					EnbleDisableButton();
				// Clearing the name fires txtLinkName_TextChanged, which disables Save until a new
				// name is typed.
				cboLinksSaved.SelectedIndex = -1;
				txtLinkName.Text = "";
			}
			catch (Exception ex)
			{
				// On failure the status is reset before the message, and the return skips the
				// success message.
				oTools.Msg();
				Cursor.Current = Cursors.Default;

				MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			oTools.Msg();
			Cursor.Current = Cursors.Default;
			MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1936"), 2100009, true), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		#endregion btnSaveLink_Click : To save the selected links


		#region RepositaryCombo_Focused : Focus Event for LinkCombo box

		/// <summary>
		/// Opens the drop-down as soon as a link cell editor is entered. A sender that is not a
		/// ComboBoxEdit makes ShowPopup throw, and that exception is logged.
		/// </summary>
		private void RepositaryCombo_Focused(object sender, EventArgs e)
		{
			try
			{
				// Show the drop down box
				DevExpress.XtraEditors.ComboBoxEdit oEditor = sender as DevExpress.XtraEditors.ComboBoxEdit;
				oEditor.ShowPopup();
			}
			catch (Exception except)
			{
				try
				{
					// log the error
					oTools.ErrorLog(except.ToString(), except.Message, "", this.Name, "RepositaryCombo_Focused");
				}
				catch
				{
				}
			}
		}

		#endregion RepositaryCombo_Focused : Focus Event for LinkCombo box


		private void btnLinkLoad_Click(object sender, EventArgs e)
		{
			int iStartCol;

			bool _bOk = false;
			string[] sTable;
			string[] sConstraint;
			string[][] sFields;

			String sErr = String.Empty;
			DataSet oDS = null;

			#region loading of selected mapping fields
			if (cboLinksSaved.SelectedIndex <= -1)
			{
				System.Windows.Forms.MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_3235"), 2100010, true), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			sTable = new string[] { "WBS_IMPORT_LINK_DTL" };
			// Details are fetched only for the LINK_ID of the selected DataRowView.
			sConstraint = new string[] { "LINK_ID=" + ((DataRowView)cboLinksSaved.SelectedItem)["LINK_ID"] };
			sFields = new string[][]{new string[] { "WRENCH_FIELD",
				"EXCEL_COLUMN","TYPE"}};
			// SelectGeneric builds the query from the field list, the table name and the LINK_ID
			// constraint, and returns true only when GetData reports rows.
			_bOk = SelectGeneric(sFields, sTable, sConstraint, ref oDS, ref sErr);
			if (_bOk && oDS.Tables[0] != null)
			{
				try
				{
					iStartCol = int.Parse(((DataRowView)cboLinksSaved.SelectedItem)["DOC_START_COL"].ToString());
					// The saved start column must exist in the current sheet. A saved start of 7
					// needs at least 8 entries in cboExcelColumns, otherwise the load stops.
					if (cboExcelColumns.Items.Count < iStartCol + 1)
					{
						System.Windows.Forms.MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1864"), 2100011, true), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						return;
					}
					oTools.Msg("Mapping links...");
					Cursor.Current = Cursors.WaitCursor;

					//Clear the links
					ClearLinks();
					cboExcelColumns.SelectedIndex = iStartCol;

					// Task links are applied only when the saved column falls within the task
					// column count. With 5 task columns, a saved column 7 is skipped.
					oDS.Tables[0].DefaultView.RowFilter = "TYPE = 0";
					foreach (DataRow oRow in oDS.Tables[0].DefaultView.ToTable().Rows)
					{
						if (oRow["EXCEL_COLUMN"] != System.DBNull.Value &&
							int.Parse(oRow["EXCEL_COLUMN"].ToString()) <= xtlExcelClone.Nodes.Count)
						{
							// Rows are found by the FIELD_NAME primary key. A saved field missing
							// from the table makes Find return null, and the exception ends the
							// load in the catch below.
							oDsExcelClone.Tables["WRENCH_TASK_TABLE"].Rows.Find(oRow["WRENCH_FIELD"])["LINK"] = oRow["EXCEL_COLUMN"];
						}
					}

					// Document links must fall after the task columns and within task plus
					// document columns. With 5 task and 3 document columns, only 6 to 8 are
					// accepted.
					oDS.Tables[0].DefaultView.RowFilter = "TYPE = 1";
					foreach (DataRow oRow in oDS.Tables[0].DefaultView.ToTable().Rows)
					{
						if (oRow["EXCEL_COLUMN"] != System.DBNull.Value &&
							int.Parse(oRow["EXCEL_COLUMN"].ToString()) > xtlExcelClone.Nodes.Count &&
							int.Parse(oRow["EXCEL_COLUMN"].ToString()) <= xtlExcelClone.Nodes.Count + xtlDocExcelClone.Nodes.Count)
						{
							oDsExcelClone.Tables["WRENCH_DOC_TABLE"].Rows.Find(oRow["WRENCH_FIELD"])["LINK"] = oRow["EXCEL_COLUMN"];
						}
					}

					// Commits the applied links so the bound tree lists show them as current
					// values.
					oDsExcelClone.AcceptChanges();
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				oTools.Msg();
				Cursor.Current = Cursors.Default;
			}
		}

		#endregion loading of selected mapping fields

		#region Buttons : All Button Events

		#region Close Button
		private void btnClose_Click(object sender, EventArgs e)
		{
			// Closes without setting bOk or the public fields.
			Close();
		}
		#endregion Close Button

		#region Search Order Type Button
		/// <summary>
		/// Shows the order type dialog modally; its result is not read here.
		/// </summary>
		private void btnSearchOrderType_Click(object sender, EventArgs e)
		{
			Search.frmSelectOrderType oF = new Search.frmSelectOrderType();
			oF.ShowDialog();
		}

		#endregion Search Order Type Button

		#region Select File Button : To select the Excel File

		/// <summary>
		/// Selects the file to be read.
		/// </summary>
		private void btnSelectXLSfile_Click(object sender, EventArgs e)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				string sExcelFileName = sEmptyString;
				string sErr = string.Empty;
				int iRetVal = -1;
				if (oWBSTools == null)
					oWBSTools = new WBSTools(ref oTools);

				// Clears the saved-link selection and the name before the new file replaces the
				// data they referred to.
				cboLinksSaved.SelectedIndex = -1;
				txtLinkName.Text = string.Empty;

				WBSTools oFileTools = new WBSTools(ref oTools);
				// A result of -1 is an error. A result of 0 or an empty name means nothing was
				// chosen, and the method returns quietly while finally still resets the cursor.
				iRetVal = oFileTools.GetFileDetails(ref sExcelFileName, iIsTemplate, ref sErr);
				if (iRetVal == -1)
					throw new Exception(sErr);
				if (iRetVal == 0 || sExcelFileName == string.Empty) return;

				AppLink.Excel_Interface obj = new AppLink.Excel_Interface();

				// read data from selected sheet
				if (obj.ReadExcel(ref oDsExcelClone, sExcelFileName, false, ref sErr) < 1)
					throw new Exception(sErr);

				// Prepares the column tables and fills sExcelColums with captions for the
				// start-column combo.
				if (!oFileTools.InitializeExcelClone(ref oDsExcelClone, ref sExcelColums, ref sErr))
					throw new Exception(sErr);

				// load the mapping screen
				// all fields nulls all columns
				ClearLinks();

				// Assing the cbo datasource
				if (sExcelColums != null && sExcelColums.Length > 0)
				{
					// Passing -1 leaves no start column selected, since Math.Min(-1, n-1) is -1.
					// The user has to choose one, and that choice builds the mapping.
					AssingCboDatasource(sExcelColums, -1);
					sExcelColumsPub = sExcelColums;
				}
				// The path is set only after a successful read. EnbleDisableButton and btnSaveLink
				// check it.
				txtExcelFilePath.Text = sExcelFileName;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			finally
			{
				oTools.Msg();
				Cursor.Current = Cursors.Default;
			}
		}
		#endregion Select File Button

		#region Import Wrench Button
		private void btnImportToWrench_Click(object sender, EventArgs e)
		{
			try
			{
				//Validate
				if (!ValidateTaskFields())
					return;

				// this is required to work with next form
				oDsExcelClonePub = oDsExcelClone.Copy();
				sExcelColumsPub = sExcelColums;
				sFilePathPub = txtExcelFilePath.Text;
				bOk = true;

				Close();
			}
			catch (Exception ex)
			{
				// log the error
				try
				{
					// Any exception is only logged, so the form stays open with bOk unchanged.
					oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "btnImportToWrench_Click");
				}
				catch
				{
				}
			}
		}
		#endregion Import Wrench Button

		#region Delete Link Button

		private void btnLinkDelete_Click(object sender, EventArgs e)
		{
			int iRetVal = -1;
			string sErr = sEmptyString;
			string[] sSQLs;
			string[] sErrRefs = null;

			try
			{
				// A saved link must be selected.
				if (cboLinksSaved.SelectedIndex <= -1)
				{
					MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_3234"), 2100012, true), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return;
				}

				// The confirmation defaults to No through Button2, so pressing Enter does not
				// delete.
				if (System.Windows.Forms.MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_219"), 2100013, false) +
					"\n\n Link Name : " + ((DataRowView)cboLinksSaved.SelectedItem)["LINK_NAME"].ToString().Trim(),
					 this.oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
					 MessageBoxDefaultButton.Button2) == DialogResult.No)
				{
					return;
				}

				// delete with hdr record and details
				sSQLs = new string[] {"DELETE FROM WBS_IMPORT_LINK_DTL WHERE LINK_ID = "+
											((DataRowView)cboLinksSaved.SelectedItem)["LINK_ID"],
									  "DELETE FROM WBS_IMPORT_LINK_HDR WHERE LINK_ID = "+
											((DataRowView)cboLinksSaved.SelectedItem)["LINK_ID"]};

				iRetVal = oTools.ExecuteSQL(oTools.Native, sSQLs, ref sErrRefs, ref sErr);
				// A result below 1 counts as failure and leaves the local list unchanged.
				if (iRetVal < (1))
				{
					MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_698"), 2100014, true) + "\n\n" + sErr, 
						this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					((DataRowView)cboLinksSaved.SelectedItem).Row.Delete();
					// Update
					oDsLinks.AcceptChanges();
					txtLinkName.Text = "";
				}
			}
			catch (Exception ex)
			{
				// log the error
				try
				{
					oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "btnLinkDelete_Click");
				}
				catch
				{
				}
			}
		}

		#endregion Delete Link Button

		private void btnExit_Click(object sender, EventArgs e)
		{
			Close();
		}
		#endregion Buttons

		#region xtlCustProperty_CellValueChanged : Cell Value Change Event

		/// <summary>
		/// Shared by both task tree lists. It keeps one field per spreadsheet column and highlights
		/// the chosen column in the spreadsheet list.
		/// </summary>
		private void xtlCustProperty_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			try
			{
				if (e.Node == null)
					return;

				if (e.Column.FieldName == "LINK")
				{
					// Finds the spreadsheet column whose SL_NO equals the number just chosen; null
					// if there is none.
					TreeListNode oNode = xtlExcelClone.FindNodeByFieldValue("SL_NO", e.Value);

					// Previous mappings must be removed, becoz a column must be linked to only one wrench field
					DataTable oTable = oDsExcelClone.Tables["WRENCH_TASK_TABLE"];
					DataRow oBaseRow = oTable.Rows.Find(e.Node["FIELD_NAME"]);

					// Any other field already holding the same LINK is cleared. If field A is
					// linked to 3 and field B is then set to 3, A's LINK becomes null.
					foreach (DataRow row in oTable.Rows)
					{
						if (row == oBaseRow || row["LINK"] == System.DBNull.Value)
							continue;

						if (row["LINK"].Equals(oBaseRow["LINK"]))
						{
							row["LINK"] = System.DBNull.Value;
						}
					}

					// Commits the cleared links so the bound views refresh.
					oDsExcelClone.AcceptChanges();

					if (oNode != null)
					{
						oNode.Selected = true;
						// Set the focus as select so visible
						xtlExcelClone.FocusedNode = oNode;
						xtlExcelClone.SetFocusedNode(oNode);
					}
				}
			}
			catch (Exception ex)
			{
				try
				{
					oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "xtlCustProperty_CellValueChanged");
				}
				catch
				{
				}
			}
		}

		#endregion xtlCustProperty_CellValueChanged : Cell Value Change Event

		#region xtlDocumentPropeties_CellValueChanged : Cell Value Change Event

		/// <summary>
		/// Same rule as the task handler, applied to WRENCH_DOC_TABLE and the document column list.
		/// </summary>
		private void xtlDocumentPropeties_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			try
			{
				if (e.Node == null)
					return;

				if (e.Column.FieldName == "LINK")
				{
					// WITH EXEL TABLE
					TreeListNode oNode = xtlDocExcelClone.FindNodeByFieldValue("SL_NO", e.Value);

					// Previous mappings must be removed, becoz a column must be linked to only one wrench field
					DataTable oTable = oDsExcelClone.Tables["WRENCH_DOC_TABLE"];
					DataRow oBaseRow = oTable.Rows.Find(e.Node["FIELD_NAME"]);

					foreach (DataRow row in oTable.Rows)
					{
						if (row == oBaseRow || row["LINK"] == System.DBNull.Value)
							continue;

						if (row["LINK"].Equals(oBaseRow["LINK"]))
						{
							row["LINK"] = System.DBNull.Value;
						}
					}

					oDsExcelClone.AcceptChanges();

					if (oNode != null)
					{
						oNode.Selected = true;
						// Set the focus as select so visible
						xtlDocExcelClone.FocusedNode = oNode;
						xtlDocExcelClone.SetFocusedNode(oNode);
					}
				}
			}
			catch (Exception ex)
			{
				try
				{
					oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "xtlDocumentPropeties_CellValueChanged");
				}
				catch
				{
				}
			}
		}

		#endregion xtlDocumentPropeties_CellValueChanged : Cell Value Change Event

		#region Deletion of Linking fields on Delete Keypress : Delete key event

		/// <summary>
		/// Wired to all four field tree lists. Delete clears the LINK of the first selected node
		/// only, even when several are selected.
		/// </summary>
		private void Linkable_TreeList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			DataRowView drSelected;

			DevExpress.XtraTreeList.TreeList oTree = sender as DevExpress.XtraTreeList.TreeList;

			if (e.KeyCode.Equals(Keys.Delete))
			{
				try
				{
					if (oTree == null || !(oTree.Selection.Count > 0))
						return;

					drSelected = oTree.GetDataRecordByNode(oTree.Selection[0]) as DataRowView;
					if (drSelected == null)
						return;

					// The DataSource is cast to DataView because SetTreeListView binds each list
					// to one. The change is committed on that view's table.
					drSelected.Row["LINK"] = System.DBNull.Value;
					((DataView)oTree.DataSource).Table.AcceptChanges();
					oTree.Refresh();
				}
				catch
				{
				}
			}
		}

		#endregion Deletion of Linking fields on Delete Keypress : Delete key event

		#endregion TreeView Events

		#region cboExcelColumns_SelectedIndexChanged : Index Change Event for cbo that holds excel columns
		private void cboExcelColumns_SelectedIndexChanged(object sender, EventArgs e)
		{
			int iRetVal = -1;
			int iLinkEndIndex = -1;
			int iDocEndIndex = -1;
			string sErr = string.Empty;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				oTools.Msg("Processing Columns...");


				// Every change of start column empties the four link drop-downs and clears all
				// links before the tables are rebuilt.
				rpoWrenchLinkTaskCombo.Items.Clear();
				rpoWrenchCustomLinkTaskCombo.Items.Clear();
				rpoWrenchLinkDocCombo.Items.Clear();
				rpoWrenchCustomLinkDocCombo.Items.Clear();

				//Clear the Links
				ClearLinks();

				iLinkEndIndex = cboExcelColumns.SelectedIndex;
				// No selection disables only AutoLink and returns, leaving the column tables and
				// lists as they were.
				if (iLinkEndIndex < 0)
				{
					btnAutoLink.Enabled = false;
					return;
				}
				btnAutoLink.Enabled = true;
				btnImportToWrench.Enabled = true;
				// Save is enabled only when a name is already typed; txtLinkName_TextChanged
				// covers the reverse order.
				if(!txtLinkName.Text.ToString().Trim().Equals(""))
				btnSaveLink.Enabled = true;

				if (oImportWizardWBSTools == null)
					oImportWizardWBSTools = new WBSTools(ref oTools);

				//Initialize the column collecions 
				iRetVal = oImportWizardWBSTools.InitializeFieldMapping(ref oDsExcelClone, iLinkEndIndex, ref iDocEndIndex, ref sErr);
				if (iRetVal < 0)
					throw new Exception(sErr);

				// update tasklinkcombo
				for (int iCount = 0; iCount < iLinkEndIndex; iCount++)
				{
					rpoWrenchLinkTaskCombo.Items.Add(iCount + 1);
					rpoWrenchCustomLinkTaskCombo.Items.Add(iCount + 1);
				}
				// update doclinkcombo
				for (int iCount1 = iLinkEndIndex + 1; iCount1 <= iDocEndIndex; iCount1++)
				{
					rpoWrenchLinkDocCombo.Items.Add(iCount1);
					rpoWrenchCustomLinkDocCombo.Items.Add(iCount1);
				}
				// fill it so that formatting works
				xtlExcelClone.DataSource = oDsExcelClone.Tables["EXCEL_TASK_COLUMNS"].DefaultView;
				xtlExcelClone.KeyFieldName = "SL_No";
				if (xtlExcelClone.Nodes.Count > 0) xtlExcelClone.Nodes.FirstNode.Selected = true;

				xtlDocExcelClone.DataSource = oDsExcelClone.Tables["EXCEL_DOC_COLUMNS"].DefaultView;
				xtlDocExcelClone.KeyFieldName = "SL_No";
				if (xtlDocExcelClone.Nodes.Count > 0) xtlDocExcelClone.Nodes.FirstNode.Selected = true;
			}
			catch (Exception except)
			{
				MessageBox.Show(except.Message, this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}
		#endregion cboExcelColumns_SelectedIndexChanged : Index Change Event for cbo that holds excel columns

		#region Link Name and Saved Links Events

		private void txtExcelFilePath_TextChanged(object sender, EventArgs e)
		{
		}

		private void txtLinkName_TextChanged(object sender, EventArgs e)
		{
			// saving needs both a start column and a link name
			if (!cboExcelColumns.Text.ToString().Trim().Equals("") && !txtLinkName.Text.ToString().Trim().Equals(""))
				btnSaveLink.Enabled = true;
			else
				btnSaveLink.Enabled = false;
		}

		/// <summary>
		/// Refreshes the Load and Delete buttons whenever the saved-link selection changes.
		/// </summary>
		private void cboLinksSaved_SelectedIndexChanged(object sender, EventArgs e)
		{
			EnbleDisableButton();
		}

		#endregion Link Name and Saved Links Events

		#region Methods

		#region GetTemplate : Get the template that is used to import all the properites
		/// <summary>
		/// Returns the local temp path of the first non-mapped template, or an empty string when
		/// the lookup, ID parse or copy fails.
		/// </summary>
		private string GetTemplate()
		{
			bool _bOk;
			Int32 iRetVal = -1;
			Int32 iFileId = -1;
			string sErr = sEmptyString;
			string sFilePath = sEmptyString;
			string sFileName;

			DataSet oDS = null;

			try
			{
				// Get all Non Mapped templates list
				iRetVal = oSearch.Get_NonMappedTemplates(ref oDS, ref sErr);
				if (iRetVal == -1)
					return sEmptyString;

				// Only the first row is used; an empty result throws and is caught, so sFilePath
				// is still empty when returned.
				_bOk = int.TryParse(oDS.Tables[0].Rows[0]["FILE_ID"].ToString(), out iFileId);
				if (!_bOk)
					return sEmptyString;

				//' copy in to temp folder
				sFileName = oDS.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString().Trim();
				// The temp folder, a backslash and the stored file name make the target path
				// passed by reference to Copy_File.
				sFilePath = System.IO.Path.GetTempPath() + @"\" + sFileName;

				// Copy file to client System.
				iRetVal = oDocTools.Copy_File(iFileId, ref sFilePath, ref sErr);
				if (iRetVal == -1)
				{
					MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5539"), 2100015, true), 
						this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return sEmptyString;
				}
			}
			catch
			{
			}
			return sFilePath;
		}
		#endregion GetTemplate : Get the template that is used to import all the properites

		#region SelectGeneric : To fetch table for displaying column names and captions to a linking table.

		/// <summary>
		/// Builds one SELECT per table and runs them in one GetData call. The result goes into
		/// roDs, and failure details into rsErr.
		/// </summary>
		private bool SelectGeneric(string[][] vsFieldNames, string[] vsTableNames, string[] vsConstraints, ref DataSet roDs, ref string rsErr)
		{
			roDs = null;
			rsErr = string.Empty;
			Int32 iRetVal;

			try
			{
				// Tables and field lists are required and must have equal counts, because entry i
				// of one pairs with entry i of the other.
				if (vsTableNames == null || vsTableNames.Length < 1 || vsFieldNames == null)
				{
					rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6285"), 2100016, true);
					return false;
				}

				if (vsFieldNames.Length != vsTableNames.Length)
				{
					rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6337"), 2100017, true);
					return false;
				}

				oTools.Msg("Collecting data...");
				Cursor.Current = Cursors.WaitCursor;

				int iCount;
				string[] sSQLs = new string[vsFieldNames.Length];

				//Build sqls
				for (iCount = 0; iCount < vsFieldNames.Length; iCount++)
				{
					//First member is AllWhere Or AnyWhere i.e "OR" or "AND"
					sSQLs[iCount] = "*,SELECT ";

					//Get the fields to be selected seperated by comma
					foreach (string field in vsFieldNames[iCount])
						sSQLs[iCount] += field + ",";

					// Drops the trailing comma. Fields {"A","B"} with table T and constraint c
					// give "*,SELECT A,B FROM T WHERE c".
					if (sSQLs[iCount].Substring(sSQLs[iCount].Length - 1) == ",")
						sSQLs[iCount] = sSQLs[iCount].Substring(0, sSQLs[iCount].Length - 1);

					//Get The Name of the table to be selected
					sSQLs[iCount] += " FROM " + vsTableNames[iCount];

					//Add Constraints, if any
					if (vsConstraints != null && vsConstraints.Length > iCount && vsConstraints[iCount].Trim() != string.Empty)
						sSQLs[iCount] += " WHERE " + vsConstraints[iCount].Trim();
				}

				// get data to plist view
				iRetVal = oTools.GetData(oTools.Native, sSQLs, ref roDs, ref rsErr);
			}
			catch (Exception except)
			{
				// The exception text is added after any message GetData already put in rsErr.
				rsErr += "\n\nError:" + except.Message;
				iRetVal = -1;
			}

			oTools.Msg();
			Cursor.Current = Cursors.Default;

			// The status is reset first; true only for a positive GetData result.
			return (iRetVal > 0);
		}
		#endregion SelectGeneric : To fetch table for displaying column names and captions to a linking table.


		#region InitializeExcelClone :	Reads from the excel. Fills EXCEL_SHEET with excel data rows. TASK_TABLE acts as the structure of the hashtable used 
		//with cbo that has the field capations in EXCEL_SHEET. Its columns are SL_NO,	EXCEL_COL_TITLE,EXCEL_COL_VALUE

		private bool InitializeExcelClone(string vsExcelFileName)
		{
			// clear prev entries
			cboExcelColumns.Items.Clear();

			// Reads the first sheet with its first row as headers, fills cboExcelColumns with
			// those captions, and makes sure both column tables exist and are empty.
			try
			{
				// clear old entries, This is being refreshed every time we reads an excel. We store our own later.
				if (oDsExcelClone.Tables["EXCEL_SHEET"] != null)
					oDsExcelClone.Tables.Remove(oDsExcelClone.Tables["EXCEL_SHEET"]);

				// builds 2 tables in oDataSet
				//'EXCEL_SHEET' contains the data read from excel, first row being headers.

				oOledbExcelConnection = new OleDbConnection("provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + vsExcelFileName + ";" + "Extended Properties=\"Excel 8.0;HDR=NO;IMEX=1;\"");

				// The provider is chosen from the registry. ACE is used if it is registered;
				// otherwise Jet if its Excel engine key exists, and Jet if the registry read
				// throws. HDR=NO reads the header row as data so it can become captions below.
				try
				{ 
					// Check whether the 2007 Db Engine is installed in the client machine.
					Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Microsoft.ACE.OLEDB.12.0");
					if (key != null)
					{
						oOledbExcelConnection = new OleDbConnection("provider=" + @"Microsoft.ACE.OLEDB.12.0;Data Source=" + vsExcelFileName + ";" + "Extended Properties=\"Excel 8.0;HDR=NO;IMEX=1;\"");
					}
					else //try through registry
					{
						key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\JET\\4.0\\Engines\\Excel");
						if (key != null)
						{
							oOledbExcelConnection = new OleDbConnection("provider=Microsoft.Jet.OLEDB.4.0;" + "Data Source=" + vsExcelFileName + ";" + "Extended Properties=\"Excel 8.0;HDR=NO;IMEX=1;\"");				
						}
					}
				}
				catch (Exception)
				{
					oOledbExcelConnection = new OleDbConnection("provider=Microsoft.Jet.OLEDB.4.0;" + "Data Source=" + vsExcelFileName + ";" + "Extended Properties=\"Excel 8.0;HDR=NO;IMEX=1;\"");				
				}
				
				// An open failure goes to the outer catch, which reports M_1092 and returns false.
				oOledbExcelConnection.Open();

				try
				{
					// Sheet name from the schema at index 0. If that lookup returns empty the
					// query fails, and the catch retries with [Sheet1$].
					CExcelConnectionDetails oExcelConnectionDetails = new CExcelConnectionDetails(ref oOledbExcelConnection);
					oOledbExcelAdapter = new OleDbDataAdapter("SELECT * FROM " + oExcelConnectionDetails.FirstSheetName, oOledbExcelConnection);

					//' read the data into a dataset
					oOledbExcelAdapter.Fill(oDsExcelClone, "EXCEL_SHEET");
				}
				catch
				{
					// For Spreadsheet
					oOledbExcelAdapter = new OleDbDataAdapter("SELECT * FROM " + "[Sheet1$]", oOledbExcelConnection);

					//' read the data into a dataset
					oOledbExcelAdapter.Fill(oDsExcelClone, "EXCEL_SHEET");
				}
																
				// forget about those coloumns which have no headings 
				// Though finally we have exported the sheet values from the 0 index, 
				// but the caption of columns start from 1st index and the 1st index will be return a blank, 
				// This will cause a problem, so discard any columns (with no title), which occur after a 1st non blank colum.
				for (int iCol = 0; iCol < oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Count; iCol++)
				{
					// First-row values become captions, and columns with a blank header are
					// removed. iCol is stepped back so the column shifted into that slot is
					// checked too. Headers "A", "", "C" leave columns A and C.
					if (oDsExcelClone.Tables["EXCEL_SHEET"].Rows[0][iCol].ToString().Trim() != "")
					{
						oDsExcelClone.Tables["EXCEL_SHEET"].Columns[iCol].Caption = oDsExcelClone.Tables["EXCEL_SHEET"].Rows[0][iCol].ToString().Trim();
					}
					else
					{
						oDsExcelClone.Tables["EXCEL_SHEET"].Columns.Remove(oDsExcelClone.Tables["EXCEL_SHEET"].Columns[iCol]);
						iCol--;
					}
				}

				//' since this row becomes caption remove this data
				oDsExcelClone.Tables["EXCEL_SHEET"].AcceptChanges();
				// Removes the header row so only data rows remain. An empty sheet throws at
				// Rows[0] above and ends in the catch.
				oDsExcelClone.Tables["EXCEL_SHEET"].Rows.RemoveAt(0);

				// Task Maping Table that consists of wrench_fields(rows) and connected excel_column values(columns)
				foreach (DataColumn oColumn in oDsExcelClone.Tables["EXCEL_SHEET"].Columns)
				{
					cboExcelColumns.Items.Add(oColumn.Caption);
				}

				//' create mapping tables
				DataTable oTable = oDsExcelClone.Tables["EXCEL_TASK_COLUMNS"];
				// Each column table is created with SL_NO as primary key if absent, otherwise only
				// emptied, so bindings to it stay valid.
				if (oTable == null)
				{
					oTable = oDsExcelClone.Tables.Add();
					oTable.TableName = "EXCEL_TASK_COLUMNS";
					oTable.Columns.Add(new DataColumn("SL_NO", System.Type.GetType("System.Int32")));
					oTable.Columns.Add(new DataColumn("EXCEL_COLUMN_NAME", System.Type.GetType("System.String")));
					oTable.Columns.Add(new DataColumn("EXCEL_COLUMN_CAPTION", System.Type.GetType("System.String")));
					oTable.PrimaryKey = new DataColumn[] { oTable.Columns["SL_NO"] };
				}
				else
				{
					oTable.Rows.Clear();
				}

				DataTable oDocTable = oDsExcelClone.Tables["EXCEL_DOC_COLUMNS"];
				if (oDocTable == null)
				{
					oDocTable = oDsExcelClone.Tables.Add();
					oDocTable.TableName = "EXCEL_DOC_COLUMNS";
					oDocTable.Columns.Add(new DataColumn("SL_NO", System.Type.GetType("System.Int32")));
					oDocTable.Columns.Add(new DataColumn("EXCEL_COLUMN_NAME", System.Type.GetType("System.String")));
					oDocTable.Columns.Add(new DataColumn("EXCEL_COLUMN_CAPTION", System.Type.GetType("System.String")));
					oDocTable.PrimaryKey = new DataColumn[] { oDocTable.Columns["SL_NO"] };
				}
				else
				{
					oDocTable.Rows.Clear();
				}

				// disconnect
				oOledbExcelConnection.Close();
				// Old links are cleared and no start column is selected, so the user has to choose
				// one again.
				ClearLinks();
				cboExcelColumns.SelectedIndex = -1;
			}
			catch (Exception ex)
			{
				// disconnect if error
				try
				{
					// Closes a connection left open by a failure before the error is shown.
					if (oOledbExcelConnection.State != ConnectionState.Closed)
						oOledbExcelConnection.Close();
				}
				catch
				{
				}

				MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1092"), 2100018, true) + "\n\n" + ex.Message, this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}
			return true;
		}
		#endregion InitializeExcelClone Function

		#region ClearLinks : To clear the links settings
		/// <summary>
		/// Sets LINK to null in every row of both field tables; does nothing when the dataset is
		/// null or has no tables.
		/// </summary>
		private void ClearLinks()
		{
			DataTable oTable;
			if (oDsExcelClone == null || oDsExcelClone.Tables.Count <= 0)
				return;

			// Builds WRENCH_TASK_TABLE on the first pass and WRENCH_DOC_TABLE on the second; a
			// missing table is skipped.
			for (int iCnt = 1; iCnt <= 2; iCnt = iCnt + 1)
			{
				//clear the tasks
				oTable = oDsExcelClone.Tables["WRENCH_" + (iCnt == 1 ? "TASK" : "DOC") + "_TABLE"];
				if (oTable != null)
				{
					foreach (DataRow row in oTable.Rows)
					{
						row["LINK"] = System.DBNull.Value;
					}
				}
			}
			// Committing leaves no pending changes behind the bound views.
			oDsExcelClone.AcceptChanges();
		}
		#endregion ClearLinks : To clear the links settings


		#region AssingCboDatasource : Assing Combobox DataSource

		private int AssingCboDatasource(string[] vsExcelColums, int iIndex)
		{
			// assing cbo datasource
			try
			{
				if (vsExcelColums != null && vsExcelColums.Length > 0)
				{
					// Detached so that binding and preselecting do not run
					// cboExcelColumns_SelectedIndexChanged, which would clear links and rebuild
					// tables.
					cboExcelColumns.SelectedIndexChanged -= new EventHandler(cboExcelColumns_SelectedIndexChanged);
					cboExcelColumns.DataSource = vsExcelColums;
					// The wizard hands the column count for a sheet without document columns; its
					// last column gives the same task columns, and is shown, saved and loaded.
					cboExcelColumns.SelectedIndex = Math.Min(iIndex, vsExcelColums.Length - 1);
				}
			}
			catch
			{
			}
			finally
			{
				// safty net
				cboExcelColumns.SelectedIndexChanged -= new EventHandler(cboExcelColumns_SelectedIndexChanged);
				// Removing before adding leaves exactly one subscription whether or not the try
				// block reached its own removal, because removing an absent delegate does nothing.
				cboExcelColumns.SelectedIndexChanged += new EventHandler(cboExcelColumns_SelectedIndexChanged);
			}
			// Always returns 1; exceptions are swallowed.
			return 1;
		}
		#endregion AssingCboDatasource : Assing Combobox DataSource

		#region InitializeFieldMapping : To populate all task and document fields to tables, EXCEL_TASK_COLUMNS and EXCEL_DOC_COLUMNS in the global dataset
		/// <summary>
		/// Splits the EXCEL_SHEET columns at the selected start column. Lower ordinals go to the
		/// task table and the rest to the document table, each numbered ordinal + 1. With start 3
		/// and 6 columns, tasks are 1 to 3 and documents 4 to 6.
		/// </summary>
		private bool InitializeFieldMapping()
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				oTools.Msg("Processing Columns...");
				// clear prev entries
				rpoWrenchLinkTaskCombo.Items.Clear();
				rpoWrenchCustomLinkTaskCombo.Items.Clear();
				rpoWrenchLinkDocCombo.Items.Clear();
				rpoWrenchCustomLinkDocCombo.Items.Clear();

				DataRow newRow;
				DataTable oTableTask = oDsExcelClone.Tables["EXCEL_TASK_COLUMNS"];
				DataTable oTableDoc = oDsExcelClone.Tables["EXCEL_DOC_COLUMNS"];
				// Both column tables must already exist; otherwise the exception ends in the
				// message below and false is returned.
				oTableTask.Rows.Clear();
				oTableDoc.Rows.Clear();
				ClearLinks();

				// No start column is not an error: the tables stay empty and true is returned.
				if (cboExcelColumns.SelectedIndex < 0)
				{
					btnAutoLink.Enabled = false;
					return true;
				}
				btnAutoLink.Enabled = true;
				btnImportToWrench.Enabled = true;
				if(!txtLinkName.Text.ToString().Trim().Equals(""))
				btnSaveLink.Enabled = true;

				// Fill  all fields upto the last column or whichever column is seleted from combobox
				foreach (DataColumn oColumn in oDsExcelClone.Tables["EXCEL_SHEET"].Columns)
				{
					//if current value is greater than selected columns then out!
					if (oColumn.Ordinal >= cboExcelColumns.SelectedIndex)
					{
						// Columns are visited in ordinal order, so the first one at or past the
						// start column ends the task part.
						break;
					}

					newRow = oTableTask.NewRow();

					newRow["SL_NO"] = oColumn.Ordinal + 1;
					rpoWrenchLinkTaskCombo.Items.Add(int.Parse(newRow["SL_NO"].ToString()));
					rpoWrenchCustomLinkTaskCombo.Items.Add(int.Parse(newRow["SL_NO"].ToString()));

					newRow["EXCEL_COLUMN_NAME"] = oColumn.ColumnName;
					newRow["EXCEL_COLUMN_CAPTION"] = oColumn.Caption;

					// Add the row to DataSet
					oTableTask.Rows.Add(newRow);
				}

				// Fill  all fields from the last column or whichever column is seleted from combobox
				foreach (DataColumn oColumn in oDsExcelClone.Tables["EXCEL_SHEET"].Columns)
				{
					//if current value is less than selected columns then out!
					if (oColumn.Ordinal < cboExcelColumns.SelectedIndex)
					{
						continue;
					}

					newRow = oTableDoc.NewRow();

					newRow["SL_NO"] = oColumn.Ordinal + 1;
					rpoWrenchLinkDocCombo.Items.Add(int.Parse(newRow["SL_NO"].ToString()));
					rpoWrenchCustomLinkDocCombo.Items.Add(int.Parse(newRow["SL_NO"].ToString()));

					newRow["EXCEL_COLUMN_NAME"] = oColumn.ColumnName;
					newRow["EXCEL_COLUMN_CAPTION"] = oColumn.Caption;

					// Add the row to DataSet
					oTableDoc.Rows.Add(newRow);

				}

				// Commits both tables before they are bound to the column lists.
				oDsExcelClone.AcceptChanges();

				xtlExcelClone.DataSource = oDsExcelClone.Tables["EXCEL_TASK_COLUMNS"].DefaultView;
				xtlExcelClone.KeyFieldName = "SL_No";
				if (xtlExcelClone.Nodes.Count > 0) xtlExcelClone.Nodes.FirstNode.Selected = true;

				xtlDocExcelClone.DataSource = oDsExcelClone.Tables["EXCEL_DOC_COLUMNS"].DefaultView;
				xtlDocExcelClone.KeyFieldName = "SL_No";
				if (xtlDocExcelClone.Nodes.Count > 0) xtlDocExcelClone.Nodes.FirstNode.Selected = true;
				return true;
			}
			catch (Exception except)
			{
				MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1734") + except.Message, 2100019, true), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}
			finally
			{
				Cursor.Current = Cursors.Default;
				oTools.Msg();
			}
		}
		#endregion InitializeFieldMapping : To populate all task and document fields to tables, EXCEL_TASK_COLUMNS and EXCEL_DOC_COLUMNS in the global dataset

		#region SetTreeListView : To Populate the LinkableWrenchFields, CustomWrenchFields, LinkableDocWrenchFields,
		//CustomDocWrenchFields Treelists and also the LinkableExcelCloneFields(xtlExcelClone), CustomExcelCloneFields(xtlDocExcelClone)
		private bool SetTreeListView()
		{
			try
			{
				//for automaping Wrench Fields are restricted by exluding some fields
				DataView oBasictasks = new DataView(this.oDsExcelClone.Tables["WRENCH_TASK_TABLE"], "TYPE='W' AND FIELD_NAME <> 'IS_LATEST\\W'" +
					"AND FIELD_NAME <> 'Issued_BY\\W'" + "AND FIELD_NAME <> 'Issued_ON\\W'" + "AND FIELD_NAME <> 'COMPLETED_BY\\W'" +
					"AND FIELD_NAME <> 'COMPLETED_ON\\W'" + "AND FIELD_NAME <> 'TASK_STATUS\\W'" + "AND FIELD_NAME <> 'PERCENT_COMPLETED\\W'" +
					"AND FIELD_NAME <> 'WORKSPACE_USER\\W'" + "AND FIELD_NAME <> 'ACT_START_DATE\\W'" + "AND FIELD_NAME <> 'SCHEDULED_BY\\W'" +
					"AND FIELD_NAME <> 'SCHEDULED_ON\\W'",
					"SL_NO", DataViewRowState.CurrentRows);
				DataView oCustomtasks = new DataView(oDsExcelClone.Tables["WRENCH_TASK_TABLE"], "TYPE='C'", "SL_NO", DataViewRowState.CurrentRows);
				DataView oBasicDocs = new DataView(oDsExcelClone.Tables["WRENCH_DOC_TABLE"], "TYPE='W'", "SL_NO", DataViewRowState.CurrentRows);
				DataView oCustomDocs = new DataView(oDsExcelClone.Tables["WRENCH_DOC_TABLE"], "TYPE='C'", "SL_NO", DataViewRowState.CurrentRows);
				// Each tree list gets its own view. Link edits write through to the shared WRENCH
				// table rows.
				xtlCustProperty.DataSource = oBasictasks;
				xtlCustProperty.KeyFieldName = "SL_No";
				xtlTaskCustProperty.DataSource = oCustomtasks;
				xtlTaskCustProperty.KeyFieldName = "SL_No";
				xtlDocumentPropeties.DataSource = oBasicDocs;
				xtlDocumentPropeties.KeyFieldName = "SL_No";
				xtlDocumentCustomPropeties.DataSource = oCustomDocs;
				xtlDocumentCustomPropeties.KeyFieldName = "SL_No";
			}
			catch (Exception)
			{
			}
			// Always returns true; binding errors are swallowed.
			return true;
		}
		#endregion SetTreeListView : SetTreeListView

		#region ValidateTaskFields : Validating whether all task related Compulsory Fields are assinged
		/// <summary>
		/// True only when the three mandatory task fields each have a positive LINK.
		/// </summary>
		private bool ValidateTaskFields()
		{
			DataRow[] oRows;

			try
			{
				DataTable oTable = oDsExcelClone.Tables["WRENCH_TASK_TABLE"];

				// if primary field value exists
				oRows = new DataRow[] { oTable.Rows.Find("TASK_SL_NO\\W"), oTable.Rows.Find("TASK_NAME\\W"), oTable.Rows.Find("TASK_GENEALOGY\\W") };

				foreach (DataRow row in oRows)
				{
					try
					{
						// A null, zero or negative LINK fails; the first failing field shows its
						// caption and stops the check.
						if (row["LINK"] == System.DBNull.Value || !(int.Parse(row["LINK"].ToString()) > 0))
						{
							throw new Exception(this.oTools.GetMessage("Some mandatory fields of task are not linked.", 2100024, true) +
								"\n\nColumn Name : " + row["CAPTION"].ToString());
						}
					}
					catch (Exception e)
					{
						MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_3522"), 2100025, true) + "\n\nProperty : " + e.Message,
							this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						return false;
					}
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_3724"), 2100026, true) + "\n\n" + e.Message, 
					this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}
			return true;
		}
		#endregion ValidateTaskFields

		#region ValidateDocFields : Validating whether all document related Compulsory Fields are assinged for each document
		/// <summary>
		/// Same check as ValidateTaskFields for the four mandatory document fields in
		/// WRENCH_DOC_TABLE.
		/// </summary>
		private bool ValidateDocFields()
		{
			DataRow[] oRows;

			try
			{
				DataTable oTable = oDsExcelClone.Tables["WRENCH_DOC_TABLE"];

				// if primary field value exists
				oRows = new DataRow[] { oTable.Rows.Find("DOCUMENT_NO\\W"), oTable.Rows.Find("P_DOC_REV_NO\\W"),
					oTable.Rows.Find("DOCUMENT_GENEALOGY\\W"), oTable.Rows.Find("DOC_FILE_PATH\\W") };

				foreach (DataRow row in oRows)
				{
					try
					{
						if (row["LINK"] == System.DBNull.Value || !(int.Parse(row["LINK"].ToString()) > 0))
						{
							throw new Exception(this.oTools.GetMessage("Some mandatory fields of document are not linked.", 2100027, true) +
								"\n\nColumn Name : " + row["CAPTION"].ToString());
						}
					}
					catch (Exception e)
					{
						MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_3521"), 2100028, true) + "\n\nProperty : " + e.Message,
							this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						return false;
					}
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_843"), 2100029, true) + "\n\n" + e.Message, 
					this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}
			return true;
		}
		#endregion ValidateDocFields : Validating whether all document related Compulsory Fields are assinged for each document

		#region GetMaxID : To get Next link ID
		/// <summary>
		/// Returns the highest LINK_ID plus 1. ISNULL turns an empty table into 0, giving 1, and a
		/// maximum of 12 gives 13. Any failure returns 0, which btnSaveLink treats as an error.
		/// </summary>
		private int GetMaxID()
		{
			string sTable = "WBS_IMPORT_LINK_HDR";
			string sField = "LINK_ID";
			string[] sSQL = new string[] { "*,SELECT ISNULL(MAX(" + sField + "),0) as MaxValue FROM " + sTable + string.Empty };

			string sErrOut = string.Empty;
			DataSet oDsMax = null;

			try
			{
				if (oTools.GetData(oTools.Native, sSQL, ref oDsMax, ref sErrOut) == -1)
					return 0;

				try
				{
                    // An empty MaxValue also yields 1.
                    if (oDsMax.Tables[0].Rows[0]["MaxValue"].ToString().Equals(String.Empty))
                        return 1;
                    else
                        return (1 + System.Convert.ToInt32(oDsMax.Tables[0].Rows[0][0].ToString()));
				}
				catch (Exception)
				{
					return 0;
				}
			}
			catch
			{
				return 0;
			}
		}
		#endregion GetMaxID : To get Next link ID

		#region EventHandler
		/// <summary>
		/// Hide imImport() - base form
		/// </summary>
		private void EventHandler_EventValidImport(object sender, EventArgumentForExcelImport e)
		{
			// The form hides before forwarding the event and closes after it.
			this.Hide();
			//Raise Valid Import Event
			if (EventValidImport != null)
				EventValidImport(sender, e);

			Close();
		}
		#endregion EventHandler

		#region FillLinksCombo()

		// To Fill all the saved links
		private bool FillLinksCombo()
		{
			bool vbRetVal = false;
			String sErr = String.Empty;

			// clear combobox
			cboLinksSaved.Items.Clear();
			cboLinksSaved.DataSource = null;

			// delete previous entries
			if (oDsLinks != null)
			{
				// The old dataset is cleared and dropped before the new query replaces it.
				oDsLinks.Clear();
				oDsLinks = null;
			}

			string[] saTable = new string[] { "WBS_IMPORT_LINK_HDR" };
			string[][] saFields = new string[][]{new string[] { "LINK_ID", "LINK_NAME", "DOC_START_COL" }};

			vbRetVal = SelectGeneric(saFields, saTable, null, ref oDsLinks, ref sErr);
			if (vbRetVal)
			{

				// Shows LINK_NAME, and the rows keep LINK_ID and DOC_START_COL for Load and
				// Delete.
				cboLinksSaved.DataSource = oDsLinks.Tables[0].DefaultView;
				cboLinksSaved.DisplayMember = "LINK_NAME";
				cboLinksSaved.ValueMember = "LINK_ID";
			}
			cboLinksSaved.SelectedIndex = -1;

			return vbRetVal;
		}

		#endregion FillLinksCombo()

		#region EnbleDisableButton : Enables the load and delete buttons for a selected link

		/// <summary>
		/// Delete needs only a selected saved link, while Load also needs a chosen file. With no
		/// selection, both are disabled.
		/// </summary>
		private void EnbleDisableButton()
		{
			try
			{
				if (cboLinksSaved.Text.ToString().Trim().Equals("") || cboLinksSaved.SelectedIndex < 0)
				{
					btnLinkLoad.Enabled = false;
					btnLinkDelete.Enabled = false;
				}
				else
				{
					btnLinkDelete.Enabled = true;
					// a link can only be loaded once a file is selected
					if (!txtExcelFilePath.Text.ToString().Trim().Equals(""))
						btnLinkLoad.Enabled = true;
				}
			}
			catch
			{
			}
		}

		#endregion EnbleDisableButton
		#endregion Methods

		#region Class : Extended for internal use

		#region CExcelConnectionDetails : Class for connecting excel sheet

		/// <summary>
		/// Reads sheet names from the OleDb schema of the connection it was given.
		/// </summary>
		private class CExcelConnectionDetails
		{
			private OleDbConnection oOledbConnectionToExcel;

			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="roOledbConnectionToExcel"></param>
			public CExcelConnectionDetails(ref OleDbConnection roOledbConnectionToExcel)
			{
				oOledbConnectionToExcel = roOledbConnectionToExcel;
			}

			/// <summary>
			/// Opens the connection if needed and restricts the schema to TABLE rows. It returns
			/// the name at that index in brackets, so Sheet1$ becomes [Sheet1$]. An out-of-range
			/// index or any error returns an empty string.
			/// </summary>
			public string this[Int32 viTableIndex]
			{
				// given an index this returns 0th table name or 1st or 2nd
				get
				{
					try
					{
						if (oOledbConnectionToExcel.State != ConnectionState.Open)
						{
							oOledbConnectionToExcel.Open();
						}
						object[] saRestrictions = { null, null, null, "TABLE" };
						DataTable oDataTable = oOledbConnectionToExcel.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, saRestrictions);
						return "[" + oDataTable.Rows[viTableIndex]["TABLE_NAME"].ToString().Trim() + "]";
					}
					catch
					{
						return string.Empty;
					}
				}
			}

			public string FirstSheetName
			{
				get
				{
					// The sheet in the first schema row; which sheet that is depends on the
					// provider's row order.
					return this[0];
				}
			}
		}
		#endregion CExcelConnectionDetails : Class for connecting excel sheet

		#endregion Class
	}
}
