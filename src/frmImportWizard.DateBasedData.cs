/*
 * Rewrites an export DataTable in place so that its date columns hold one fixed text format, and
 * adds text columns beside several numeric code columns. ManageDateBasedData first asks oTools for
 * the server date and gives up with an error if that call fails. It then adds any missing text
 * columns and walks every row once. For each row it reformats each of fifteen named date columns
 * that exists and holds a value, then fills the text columns from their code columns. The only
 * result reported back is an error message in rsErr, set when an exception is caught and logged.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Linq;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using DevExpress.XtraTreeList;
using Microsoft.Win32;
using DevExpress.XtraWizard;
using DevExpress.XtraGrid;
using Shared;

namespace ImportWizard
{
	public partial class frmImportWizard : System.Windows.Forms.Form
	{
		/// <summary>
		/// Changes rows and columns on the caller's table directly. rsErr is assigned only in the
		/// catch block, so on success it keeps whatever value the caller passed in. A caller that
		/// tests rsErr afterwards should pass it in empty.
		/// </summary>
		void ManageDateBasedData(ref DataTable oDtExportData, ref string rsErr)
		{
			string sTmpDate = string.Empty;
			// Seeded with the local clock, but replaced by the server date before it is first
			// used.
			DateTime dtServDate = DateTime.Now;
			string nRes = string.Empty;
			// Holds each int.TryParse result below. TryParse sets it to 0 when parsing fails, so
			// every mapping below treats a non-numeric code as code 0.
			int nFlag = 0;

			// One formatter instance is reused for every date cell of every row.
			CDateTimeFormatter oDTManager = new CDateTimeFormatter();

			// Date Formatting:
			try
			{
				// get the server date
				string dt =  string.Empty;
				// GetDate fills dt and reports success with a return value of 1. Any other value
				// throws, and the catch turns that into rsErr, so no column or row is touched when
				// the server date can't be read.
				if (oTools.GetDate(ref dt, ref nRes) != 1) throw new Exception("Failed to get server date.");

				// Convert.ToDateTime parses with the current culture and throws FormatException on
				// text it can't read. That also ends the method through the catch before any
				// column is added.
				dtServDate = System.Convert.ToDateTime(dt);

				// A null table or one with no rows skips all remaining work, so no text columns
				// are added to an empty table. The server date is still fetched before this check.
				if (oDtExportData != null && oDtExportData.Rows.Count > 0)
				{
					// Each column is added only when absent, so running the method twice on the
					// same table does not raise a duplicate-column error. The caption is set only
					// on a column created here, so an existing column keeps its own type and
					// caption.
					if(!oDtExportData.Columns.Contains("UOM_STRING"))
					{
						oDtExportData.Columns.Add("UOM_STRING", typeof(String));
						oDtExportData.Columns["UOM_STRING"].Caption = "Task UOM";
					}
					if(!oDtExportData.Columns.Contains("CONTRIBUTION_TOWARDS_STRING"))
					{
						oDtExportData.Columns.Add("CONTRIBUTION_TOWARDS_STRING", typeof(String));
						oDtExportData.Columns["CONTRIBUTION_TOWARDS_STRING"].Caption = "Progress Contribution Towards";
					}
					if(!oDtExportData.Columns.Contains("PROGRESS_VALUE_TYPE_STRING"))
					{
						oDtExportData.Columns.Add("PROGRESS_VALUE_TYPE_STRING", typeof(String));
						oDtExportData.Columns["PROGRESS_VALUE_TYPE_STRING"].Caption = "Progress Captured As";
					}
					// ALPHA_VALUE and BETA_VALUE are typed decimal, unlike the other added
					// columns, which hold strings.
					if(!oDtExportData.Columns.Contains("ALPHA_VALUE"))
					{
						oDtExportData.Columns.Add("ALPHA_VALUE", typeof(decimal));
						oDtExportData.Columns["ALPHA_VALUE"].Caption = "Alpha";
					}
					if(!oDtExportData.Columns.Contains("BETA_VALUE"))
					{
						oDtExportData.Columns.Add("BETA_VALUE", typeof(decimal));
						oDtExportData.Columns["BETA_VALUE"].Caption = "Beta";
					}
					if(!oDtExportData.Columns.Contains("BETA_INTERVAL_STRING"))
					{
						oDtExportData.Columns.Add("BETA_INTERVAL_STRING", typeof(String));
						oDtExportData.Columns["BETA_INTERVAL_STRING"].Caption = "Interval";
					}
					if(!oDtExportData.Columns.Contains("BETA_DISTRIBUTION_TYPE_STRING"))
					{
						oDtExportData.Columns.Add("BETA_DISTRIBUTION_TYPE_STRING", typeof(String));
						oDtExportData.Columns["BETA_DISTRIBUTION_TYPE_STRING"].Caption = "Distribution Type";
					}

					// Each row gets its date cells first, then the code-to-text columns. An
					// exception in any row jumps to the catch, leaving earlier rows already
					// rewritten and later rows untouched.
					for(int i = 0; i < oDtExportData.Rows.Count; i++)
					{
						// Columns.Contains guards each block, so the table may lack any of these
						// date columns. A DBNull cell gives an empty ToString and is skipped, as
						// is an empty string.
						if(oDtExportData.Columns.Contains("FORECAST_START_DATE") && oDtExportData.Rows[i]["FORECAST_START_DATE"].ToString().Length > 0)
						{
							sTmpDate = string.Empty;
							sTmpDate = oDtExportData.Rows[i]["FORECAST_START_DATE"].ToString();
							if(sTmpDate.Length>0)
							{
								// dtServDate is passed by reference, so whatever ForceFormat
								// leaves in it carries into the next call for the next cell; only
								// the first call sees the server date. The cell is rewritten only
								// when ForceFormat returns true; otherwise its original text
								// stays.
								if(oDTManager.ForceFormat(sTmpDate, ref dtServDate, ref nRes))
								{
									// The en-US culture fixes the month as an English three-letter
									// abbreviation whatever the machine's culture. HH gives
									// 24-hour time, so 2:07 in the afternoon appears as 14:07, and
									// seconds are dropped.
									oDtExportData.Rows[i]["FORECAST_START_DATE"] = dtServDate.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
								}
							}
						}
						if(oDtExportData.Columns.Contains("FORECAST_FINISH_DATE") && oDtExportData.Rows[i]["FORECAST_FINISH_DATE"].ToString().Length > 0)
						{
							sTmpDate = string.Empty;
							sTmpDate = oDtExportData.Rows[i]["FORECAST_FINISH_DATE"].ToString();
							if(sTmpDate.Length>0)
							{
								if(oDTManager.ForceFormat(sTmpDate, ref dtServDate, ref nRes))
								{
									oDtExportData.Rows[i]["FORECAST_FINISH_DATE"] = dtServDate.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
								}
							}
						}
						if(oDtExportData.Columns.Contains("PLAN_START_DATE") && oDtExportData.Rows[i]["PLAN_START_DATE"].ToString().Length > 0)
						{
							sTmpDate = string.Empty;
							sTmpDate = oDtExportData.Rows[i]["PLAN_START_DATE"].ToString();
							if(sTmpDate.Length>0)
							{
								if(oDTManager.ForceFormat(sTmpDate, ref dtServDate, ref nRes))
								{
									oDtExportData.Rows[i]["PLAN_START_DATE"] = dtServDate.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
								}
							}
						}
						if(oDtExportData.Columns.Contains("PLAN_FINISH_DATE") && oDtExportData.Rows[i]["PLAN_FINISH_DATE"].ToString().Length > 0)
						{
							sTmpDate = string.Empty;
							sTmpDate = oDtExportData.Rows[i]["PLAN_FINISH_DATE"].ToString();
							if(sTmpDate.Length>0)
							{
								if(oDTManager.ForceFormat(sTmpDate, ref dtServDate, ref nRes))
								{
									oDtExportData.Rows[i]["PLAN_FINISH_DATE"] = dtServDate.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
								}
							}
						}
						if(oDtExportData.Columns.Contains("ACT_START_DATE") && oDtExportData.Rows[i]["ACT_START_DATE"].ToString().Length > 0)
						{
							sTmpDate = string.Empty;
							sTmpDate = oDtExportData.Rows[i]["ACT_START_DATE"].ToString();
							if(sTmpDate.Length>0)
							{
								if(oDTManager.ForceFormat(sTmpDate, ref dtServDate, ref nRes))
								{
									oDtExportData.Rows[i]["ACT_START_DATE"] = dtServDate.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
								}
							}
						}
						if(oDtExportData.Columns.Contains("ACT_FINISH_DATE") && oDtExportData.Rows[i]["ACT_FINISH_DATE"].ToString().Length > 0)
						{
							sTmpDate = string.Empty;
							sTmpDate = oDtExportData.Rows[i]["ACT_FINISH_DATE"].ToString();
							if(sTmpDate.Length>0)
							{
								if(oDTManager.ForceFormat(sTmpDate, ref dtServDate, ref nRes))
								{
									oDtExportData.Rows[i]["ACT_FINISH_DATE"] = dtServDate.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
								}
							}
						}
						if(oDtExportData.Columns.Contains("EARLY_START_DATE") && oDtExportData.Rows[i]["EARLY_START_DATE"].ToString().Length > 0)
						{
							sTmpDate = string.Empty;
							sTmpDate = oDtExportData.Rows[i]["EARLY_START_DATE"].ToString();
							if(sTmpDate.Length>0)
							{
								if(oDTManager.ForceFormat(sTmpDate, ref dtServDate, ref nRes))
								{
									oDtExportData.Rows[i]["EARLY_START_DATE"] = dtServDate.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
								}
							}
						}
						if(oDtExportData.Columns.Contains("EARLY_FINISH_DATE") && oDtExportData.Rows[i]["EARLY_FINISH_DATE"].ToString().Length > 0)
						{
							sTmpDate = string.Empty;
							sTmpDate = oDtExportData.Rows[i]["EARLY_FINISH_DATE"].ToString();
							if(sTmpDate.Length>0)
							{
								if(oDTManager.ForceFormat(sTmpDate, ref dtServDate, ref nRes))
								{
									oDtExportData.Rows[i]["EARLY_FINISH_DATE"] = dtServDate.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
								}
							}
						}
						if(oDtExportData.Columns.Contains("LATE_START_DATE") && oDtExportData.Rows[i]["LATE_START_DATE"].ToString().Length > 0)
						{
							sTmpDate = string.Empty;
							sTmpDate = oDtExportData.Rows[i]["LATE_START_DATE"].ToString();
							if(sTmpDate.Length>0)
							{
								if(oDTManager.ForceFormat(sTmpDate, ref dtServDate, ref nRes))
								{
									oDtExportData.Rows[i]["LATE_START_DATE"] = dtServDate.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
								}
							}
						}
						if(oDtExportData.Columns.Contains("LATE_FINISH_DATE") && oDtExportData.Rows[i]["LATE_FINISH_DATE"].ToString().Length > 0)
						{
							sTmpDate = string.Empty;
							sTmpDate = oDtExportData.Rows[i]["LATE_FINISH_DATE"].ToString();
							if(sTmpDate.Length>0)
							{
								if(oDTManager.ForceFormat(sTmpDate, ref dtServDate, ref nRes))
								{
									oDtExportData.Rows[i]["LATE_FINISH_DATE"] = dtServDate.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
								}
							}
						}
						// DOC_CREATED_ON goes through the same check, parse and rewrite step as
						// the schedule date columns above it.
						if(oDtExportData.Columns.Contains("DOC_CREATED_ON") && oDtExportData.Rows[i]["DOC_CREATED_ON"].ToString().Length > 0)
						{
							sTmpDate = string.Empty;
							sTmpDate = oDtExportData.Rows[i]["DOC_CREATED_ON"].ToString();
							if(sTmpDate.Length>0)
							{
								if(oDTManager.ForceFormat(sTmpDate, ref dtServDate, ref nRes))
								{
									oDtExportData.Rows[i]["DOC_CREATED_ON"] = dtServDate.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
								}
							}
						}
						if(oDtExportData.Columns.Contains("INTR_START_DATE") && oDtExportData.Rows[i]["INTR_START_DATE"].ToString().Length > 0)
						{
							sTmpDate = string.Empty;
							sTmpDate = oDtExportData.Rows[i]["INTR_START_DATE"].ToString();
							if(sTmpDate.Length>0)
							{
								if(oDTManager.ForceFormat(sTmpDate, ref dtServDate, ref nRes))
								{
									oDtExportData.Rows[i]["INTR_START_DATE"] = dtServDate.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
								}
							}
						}
						if(oDtExportData.Columns.Contains("INTR_FINISH_DATE") && oDtExportData.Rows[i]["INTR_FINISH_DATE"].ToString().Length > 0)
						{
							sTmpDate = string.Empty;
							sTmpDate = oDtExportData.Rows[i]["INTR_FINISH_DATE"].ToString();
							if(sTmpDate.Length>0)
							{
								if(oDTManager.ForceFormat(sTmpDate, ref dtServDate, ref nRes))
								{
									oDtExportData.Rows[i]["INTR_FINISH_DATE"] = dtServDate.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
								}
							}
						}
						if(oDtExportData.Columns.Contains("CONSTRAINT_FINISH") && oDtExportData.Rows[i]["CONSTRAINT_FINISH"].ToString().Length > 0)
						{
							sTmpDate = string.Empty;
							sTmpDate = oDtExportData.Rows[i]["CONSTRAINT_FINISH"].ToString();
							if(sTmpDate.Length>0)
							{
								if(oDTManager.ForceFormat(sTmpDate, ref dtServDate, ref nRes))
								{
									oDtExportData.Rows[i]["CONSTRAINT_FINISH"] = dtServDate.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
								}
							}
						}
						if(oDtExportData.Columns.Contains("CONSTRAINT_START") && oDtExportData.Rows[i]["CONSTRAINT_START"].ToString().Length > 0)
						{
							sTmpDate = string.Empty;
							sTmpDate = oDtExportData.Rows[i]["CONSTRAINT_START"].ToString();
							if(sTmpDate.Length>0)
							{
								if(oDTManager.ForceFormat(sTmpDate, ref dtServDate, ref nRes))
								{
									oDtExportData.Rows[i]["CONSTRAINT_START"] = dtServDate.ToString("dd-MMM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
								}
							}
						}
						// The unit text is copied unchanged, with no code lookup. An empty
						// TASK_UOM leaves UOM_STRING as it was, which is DBNull for a column just
						// added.
						if(oDtExportData.Columns.Contains("TASK_UOM") && oDtExportData.Columns.Contains("UOM_STRING") && oDtExportData.Rows[i]["TASK_UOM"].ToString().Length > 0)
							oDtExportData.Rows[i]["UOM_STRING"] = oDtExportData.Rows[i]["TASK_UOM"];
						if(oDtExportData.Columns.Contains("CONTRIBUTION_TOWARDS") && oDtExportData.Columns.Contains("CONTRIBUTION_TOWARDS_STRING") && oDtExportData.Rows[i]["CONTRIBUTION_TOWARDS"].ToString().Length > 0)
						{
							// Code 2 maps to Actual, 1 to Planned and 0 to Planned And Actual. Any
							// other number, such as 5, leaves the text cell unchanged, while a
							// non-numeric value parses to 0 and shows as Planned And Actual.
							int.TryParse(oDtExportData.Rows[i]["CONTRIBUTION_TOWARDS"].ToString(), out nFlag) ;
							if(nFlag == 2) oDtExportData.Rows[i]["CONTRIBUTION_TOWARDS_STRING"] = "Actual";
							if(nFlag == 1) oDtExportData.Rows[i]["CONTRIBUTION_TOWARDS_STRING"] = "Planned";
							if(nFlag == 0) oDtExportData.Rows[i]["CONTRIBUTION_TOWARDS_STRING"] = "Planned And Actual";													
						}
						if(oDtExportData.Columns.Contains("PROGRESS_VALUE_TYPE") && oDtExportData.Columns.Contains("PROGRESS_VALUE_TYPE_STRING") && oDtExportData.Rows[i]["PROGRESS_VALUE_TYPE"].ToString().Length > 0)
						{
							// Codes 0 to 3 map in order to Date, Percentage, Quantity and Hybrid.
							// A code of 4 leaves the text unchanged, and text such as "abc" fails
							// to parse and shows as Date.
							int.TryParse(oDtExportData.Rows[i]["PROGRESS_VALUE_TYPE"].ToString(), out nFlag) ;
							if(nFlag == 0) oDtExportData.Rows[i]["PROGRESS_VALUE_TYPE_STRING"] = "Date";
							if(nFlag == 1) oDtExportData.Rows[i]["PROGRESS_VALUE_TYPE_STRING"] = "Percentage";
							if(nFlag == 2) oDtExportData.Rows[i]["PROGRESS_VALUE_TYPE_STRING"] = "Quantity";
							if(nFlag == 3) oDtExportData.Rows[i]["PROGRESS_VALUE_TYPE_STRING"] = "Hybrid";
						}

						if(oDtExportData.Columns.Contains("BETA_INTERVAL") && oDtExportData.Columns.Contains("BETA_INTERVAL_STRING") && oDtExportData.Rows[i]["BETA_INTERVAL"].ToString().Length > 0)
						{
							// Only 0 (Weekly) and 1 (Monthly) are mapped. An unparseable value
							// becomes 0 and shows as Weekly, and any other number leaves the text
							// cell unchanged.
							int.TryParse(oDtExportData.Rows[i]["BETA_INTERVAL"].ToString(), out nFlag) ;
							if(nFlag == 0) oDtExportData.Rows[i]["BETA_INTERVAL_STRING"] = "Weekly";
							if(nFlag == 1) oDtExportData.Rows[i]["BETA_INTERVAL_STRING"] = "Monthly";
						}

						if(oDtExportData.Columns.Contains("BETA_DISTRIBUTION_TYPE") && oDtExportData.Columns.Contains("BETA_DISTRIBUTION_TYPE_STRING") && oDtExportData.Rows[i]["BETA_DISTRIBUTION_TYPE"].ToString().Length > 0)
						{
							// Here 1 means Cumulative and 0 means Periodic, so an unparseable
							// value shows as Periodic. A code such as 2 leaves the text cell
							// unchanged.
							int.TryParse(oDtExportData.Rows[i]["BETA_DISTRIBUTION_TYPE"].ToString(), out nFlag) ;
							if(nFlag == 1) oDtExportData.Rows[i]["BETA_DISTRIBUTION_TYPE_STRING"] = "Cumulative";
							if(nFlag == 0) oDtExportData.Rows[i]["BETA_DISTRIBUTION_TYPE_STRING"] = "Periodic";
						}
					}
				}
			}
			catch(Exception err)
			{
				rsErr = "";
				// The caller receives only the exception message. The full exception text from
				// err.ToString, including the stack trace, goes to the log instead.
				rsErr = err.Message;
				// The empty inner catch stops a logging failure from escaping, so the caller still
				// gets rsErr and no exception. this.Name passes the form's name to the log.
				try{oTools.ErrorLog(err.ToString(), err.Message, "MakeDataTableReadyToexport" ,this.Name, "ImportWizard");}catch{}
			}
			finally
			{

			}
		}
	}
}
