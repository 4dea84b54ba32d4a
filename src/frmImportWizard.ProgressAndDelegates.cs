/*
 * Drives the wizard's validation progress panel, which holds a checklist of steps, a progress bar
 * and a percentage label. Callers run SetLevel once per step. SetLevel completes the previous
 * step's checkbox, sets the bar's maximum and starts a worker thread. Each later Increment call
 * only raises a shared counter, and the worker drains that counter, moving the bar one unit per
 * call through UpdateControls on the form's thread. ClearAll stops the worker and resets the
 * panel. The file also declares the wizard's import file types and its delegates.
 */
using System;
using System.Data;
using System.Drawing;
using System.Threading;

using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraWizard;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;

using Shared;
using Windows = System.Windows;
using TreeListNode = DevExpress.XtraTreeList.Nodes.TreeListNode;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ImportWizard
{
	public partial class frmImportWizard : System.Windows.Forms.Form
	{
		#region Class CProgressBarManager
		/// <summary>
		/// Owns at most one worker thread at a time, held in oThread. SetLevel and ClearAll stop
		/// the current one through KillThread before changing the panel.
		/// </summary>
		public class CProgressBarManager
		{
			/// <summary>
			/// The steps SetLevel takes, named after the checklist of the progress panel: Parent is
			/// the initialization, Level1 the levels, Level2 the tasks, Level3 the documents,
			/// Level4 and Level5 the task and document custom properties (one step, 4), Level6
			/// the population of errors, the last step (5).
			/// </summary>
			public static class ELevels
			{
				/// <summary>
				/// No constant is given for 3, but SetLevel still accepts it and UpdateControls
				/// treats it as the documents step.
				/// </summary>
				public const int Parent = 0, Level1 = 1, Level2 = 2, Level4 = 4, Level6 = 5;
			}
			/// <summary>
			/// Keeps the form whose panel controls are updated and the Tools instance used for
			/// error logging. No thread starts until SetLevel is called.
			/// </summary>
			public CProgressBarManager(frmImportWizard roTaskEditDlg, Shared.Tools roTools)
			{
				this.oTaskEditDlg = roTaskEditDlg;
				this.oTools = roTools;
			}
			public void ClearAll()
			{
				try
				{
					// The worker is stopped first so it cannot push another increment after the
					// panel has been reset.
					this.KillThread();
					// Code 0 unticks every checkbox, restores their texts, zeroes the bar and
					// hides the panel. Invoke runs it on the form's thread.
					this.oTaskEditDlg.Invoke(new CProgressBarManager.DelegateUpdateControls(this.UpdateControls), new object[]
					{
						0,
						0,
						0
					});
					// -1 marks that no step is active, so a later Increment falls back to
					// ClearAll.
					this.iLevel = -1;
				}
				catch (System.Exception arg_36_0)
				{
					try
					{
						// Failures are only logged, and the inner empty catch keeps a failing
						// logger from throwing out of ClearAll.
						this.oTools.ErrorLog(arg_36_0.ToString(), arg_36_0.Message, "ClearAll", "CprogressBarManager", "ImportWizard");
					}
					catch
					{
					}
				}
				finally
				{
				}
			}
			private void KillThread()
			{
				try
				{
					// Clearing the flag ends the worker's outer loop.
					this.bContinue = false;
					if (this.oThread != null && this.oThread.IsAlive)
					{
						// Zeroing the pending count also ends the worker's inner loop, so Join
						// returns without waiting for queued increments.
						lock (this.oCallCounter)
						{
							this.oCallCounter.Reset();
						}
						this.oThread.Join();
						this.oThread = null;
					}
				}
				catch
				{
				}
			}
			/// <summary>
			/// Stops a still-running worker when the manager is finalized.
			/// </summary>
			~CProgressBarManager()
			{
				this.KillThread();
			}
			public void SetLevel(int viLevel, int viMaxValue)
			{
				try
				{
					// Levels outside 0 to 5 are ignored and change nothing.
					if (viLevel >= 0 && viLevel <= 5)
					{
						this.KillThread();
						// Briefly setting the previous level lets Increment(true) fill the bar and
						// tick that step's checkbox. For level 0 this value is -1, so
						// Increment(true) calls ClearAll instead and the panel starts blank.
						this.iLevel = viLevel - 1;
						this.Increment(true);
						this.iLevel = viLevel;
						// Code 1 sets the bar's maximum and bolds the step's checkbox.
						// UpdateControls moves itself to the form's thread when needed.
						this.UpdateControls(1, this.iLevel, viMaxValue);
						this.oTaskEditDlg.Invoke(new CProgressBarManager.DelegateUpdateControls(this.UpdateControls), new object[]
						{
							1,
							this.iLevel,
							viMaxValue
						});
						// Increments counted before this point belong to the previous step and are
						// dropped.
						this.oCallCounter.Reset();
						this.oThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.InternalIncrement));
						// The flag is set before Start so that the new worker's loop does not exit
						// at once.
						this.bContinue = true;
						this.oThread.Start();
					}
				}
				catch (System.Exception arg_B6_0)
				{
					try
					{
						this.oTools.ErrorLog(arg_B6_0.ToString(), arg_B6_0.Message, "SetLevel", "CprogressBarManager", "ImportWizard");
					}
					catch
					{
					}
				}
				finally
				{
				}
			}
			/// <summary>
			/// Only records the call under the lock, and the bar moves later when the worker drains
			/// the count. Callers on any thread therefore do not wait for the form.
			/// </summary>
			public void Increment()
			{
				lock (this.oCallCounter)
				{
					this.oCallCounter++;
				}
			}
			/// <summary>
			/// Worker body: each pending call becomes one Increment(false), so N calls to
			/// Increment() move the bar N units. It exits when KillThread clears bContinue or when
			/// the last step completes.
			/// </summary>
			private void InternalIncrement()
			{
				try
				{
					while (this.bContinue)
					{
						while (this.oCallCounter > 0)
						{
							this.Increment(false);
							lock (this.oCallCounter)
							{
								this.oCallCounter--;
							}
							// Yields the rest of the time slice between updates.
							System.Threading.Thread.Sleep(0);
						}
					}
					this.oThread = null;
				}
				catch (System.Exception arg_6E_0)
				{
					try
					{
						this.oTools.ErrorLog(arg_6E_0.ToString(), arg_6E_0.Message, "InternalIncrement", "CProgrssBarManager", "ImportWizard");
					}
					catch
					{
					}
				}
				finally
				{
				}
			}
			/// <summary>
			/// With true, fills the bar to its maximum, which makes UpdateControls mark the current
			/// step done. With false, adds one, capped at the maximum. Example: with Maximum 8 and
			/// Value 8, the sum 9 is capped to 8, so extra calls leave the step finished.
			/// </summary>
			public void Increment(bool vbIsComplete)
			{
				try
				{
					// When no step is active, the panel is reset instead of the bar being moved.
					if (this.iLevel < 0)
					{
						this.ClearAll();
					}
					else
					{
						int maximum;
						if (vbIsComplete)
						{
							maximum = this.oTaskEditDlg.pbrProgressBar.Maximum;
						}
						else
						{
							maximum = this.oTaskEditDlg.pbrProgressBar.Value + 1;
							if (maximum > this.oTaskEditDlg.pbrProgressBar.Maximum)
							{
								maximum = this.oTaskEditDlg.pbrProgressBar.Maximum;
							}
						}
						this.oTaskEditDlg.Invoke(new CProgressBarManager.DelegateUpdateControls(this.UpdateControls), new object[]
						{
							2,
							this.iLevel,
							maximum
						});
					}
				}
				catch (System.Exception arg_84_0)
				{
					try
					{
						this.oTools.ErrorLog(arg_84_0.ToString(), arg_84_0.Message, "Increment", "CProgrssBarManager", "ImportWizard");
					}
					catch
					{
					}
				}
				finally
				{
				}
			}
			/// <summary>
			/// Code 0 resets, code 1 starts a step and code 2 sets the bar value; any other code
			/// does nothing. It may be called from any thread.
			/// </summary>
			private void UpdateControls(int viCode, int viLevel, int viValue)
			{
				try
				{
					if (this.oTaskEditDlg.InvokeRequired)
					{
						// JobCompleted has the same signature, so this call re-enters the method
						// on the form's thread.
						this.oTaskEditDlg.Invoke(new frmImportWizard.JobCompleted(this.UpdateControls), new object[]
						{
							viCode,
							viLevel,
							viValue
						});
					}
					else
					{
						switch (viCode)
						{
						case 0:
						{
							System.Drawing.Font font;
							try
							{
								// If the Tahoma font cannot be created, a copy of the form's font
								// is used instead.
								font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular);
							}
							catch
							{
								font = (this.oTaskEditDlg.Font.Clone() as System.Drawing.Font);
							}
							this.oTaskEditDlg.lblTotalProgress.Text = "Completed 0%";
							this.oTaskEditDlg.chkInitial.Text = "Initialization";
							this.oTaskEditDlg.chkInitial.Checked = false;
							this.oTaskEditDlg.chkInitial.Font = font;
							this.oTaskEditDlg.chkLevel.Text = "Validation of levels";
							this.oTaskEditDlg.chkLevel.Checked = false;
							this.oTaskEditDlg.chkLevel.Font = font;
							this.oTaskEditDlg.chkTasks.Text = "Validation of tasks";
							this.oTaskEditDlg.chkTasks.Checked = false;
							this.oTaskEditDlg.chkTasks.Font = font;
							this.oTaskEditDlg.chkDocuments.Text = "Validation of documents";
							this.oTaskEditDlg.chkDocuments.Checked = false;
							this.oTaskEditDlg.chkDocuments.Font = font;
							this.oTaskEditDlg.chkTaskCustom.Text = "Validation of task custom properties";
							this.oTaskEditDlg.chkTaskCustom.Checked = false;
							this.oTaskEditDlg.chkTaskCustom.Font = font;
							this.oTaskEditDlg.chkDocumentsCustom.Text = "Validation of document custom properties";
							this.oTaskEditDlg.chkDocumentsCustom.Checked = false;
							this.oTaskEditDlg.chkDocumentsCustom.Font = font;
							this.oTaskEditDlg.chkConclude.Text = "Population of errors";
							this.oTaskEditDlg.chkConclude.Checked = false;
							this.oTaskEditDlg.chkConclude.Font = font;
							this.oTaskEditDlg.pbrProgressBar.Value = this.oTaskEditDlg.pbrProgressBar.Minimum;
							this.oTaskEditDlg.pnlProgress.Visible = false;
							this.oTaskEditDlg.pbrProgressBar.Minimum = 0;
							break;
						}
						case 1:
						{
							System.Drawing.Font font;
							try
							{
								font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Bold);
							}
							catch
							{
								font = (this.oTaskEditDlg.Font.Clone() as System.Drawing.Font);
							}
							this.oTaskEditDlg.pnlProgress.Visible = true;
							this.oTaskEditDlg.pnlProgress.BringToFront();
							this.oTaskEditDlg.lblTotalProgress.Text = "Completed 0%";
							// A maximum of at least 1 keeps the percentage division in code 2 from
							// dividing by zero.
							this.oTaskEditDlg.pbrProgressBar.Maximum = ((viValue > 0) ? viValue : 1);
							this.oTaskEditDlg.pbrProgressBar.Value = 0;
							switch (viLevel)
							{
							case 0:
								this.oTaskEditDlg.chkInitial.Text = "Initializing...";
								this.oTaskEditDlg.chkInitial.Font = font;
								break;
							case 1:
								this.oTaskEditDlg.chkLevel.Text = "Validating Levels...";
								this.oTaskEditDlg.chkLevel.Font = font;
								break;
							case 2:
								this.oTaskEditDlg.chkTasks.Text = "Validating Tasks...";
								this.oTaskEditDlg.chkTasks.Font = font;
								break;
							case 3:
								this.oTaskEditDlg.chkDocuments.Text = "Validating Documents...";
								this.oTaskEditDlg.chkDocuments.Font = font;
								break;
							// Level 4 covers both the task and the document custom property rows.
							case 4:
								this.oTaskEditDlg.chkTaskCustom.Text = "Task's custom properties validating...";
								this.oTaskEditDlg.chkDocumentsCustom.Text = "Document's custom properties validating...";
								this.oTaskEditDlg.chkTaskCustom.Font = font;
								this.oTaskEditDlg.chkDocumentsCustom.Font = font;
								break;
							// Level 5, and any level above 4, counts as the error population step.
							default:
								this.oTaskEditDlg.chkConclude.Text = "Populating errors...";
								this.oTaskEditDlg.chkConclude.Font = font;
								break;
							}
							if (this.oTaskEditDlg.pnlProgress.Visible)
							{
								this.oTaskEditDlg.pnlProgress.Refresh();
							}
							break;
						}
						case 2:
						{
							System.Drawing.Font font;
							try
							{
								font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular);
							}
							catch
							{
								font = (this.oTaskEditDlg.Font.Clone() as System.Drawing.Font);
							}
							this.oTaskEditDlg.pnlProgress.Visible = true;
							this.oTaskEditDlg.pnlProgress.BringToFront();
							this.oTaskEditDlg.pbrProgressBar.Value = viValue;
							// The percent is an integer, rounded down: Value 3 of Maximum 8 gives
							// 300 / 8 = 37, shown as "Completed 37%".
							this.oTaskEditDlg.lblTotalProgress.Text = "Completed " + (this.oTaskEditDlg.pbrProgressBar.Value * 100 / this.oTaskEditDlg.pbrProgressBar.Maximum).ToString() + "%";
							// Only a full bar ticks a checkbox, which happens through
							// Increment(true) or through enough Increment calls.
							if (this.oTaskEditDlg.pbrProgressBar.Value == this.oTaskEditDlg.pbrProgressBar.Maximum)
							{
								switch (viLevel)
								{
								case 0:
									this.oTaskEditDlg.chkInitial.Text = "Initialized";
									this.oTaskEditDlg.chkInitial.Checked = true;
									this.oTaskEditDlg.chkInitial.Font = font;
									break;
								case 1:
									this.oTaskEditDlg.chkLevel.Text = "Levels validated";
									this.oTaskEditDlg.chkLevel.Checked = true;
									this.oTaskEditDlg.chkLevel.Font = font;
									break;
								case 2:
									this.oTaskEditDlg.chkTasks.Text = "Tasks validated";
									this.oTaskEditDlg.chkTasks.Checked = true;
									this.oTaskEditDlg.chkTasks.Font = font;
									break;
								case 3:
									this.oTaskEditDlg.chkDocuments.Text = "Documents validated";
									this.oTaskEditDlg.chkDocuments.Checked = true;
									this.oTaskEditDlg.chkDocuments.Font = font;
									break;
								case 4:
									this.oTaskEditDlg.chkTaskCustom.Text = "Tasks custom properties validated";
									this.oTaskEditDlg.chkTaskCustom.Checked = true;
									this.oTaskEditDlg.chkTaskCustom.Font = font;
									this.oTaskEditDlg.chkDocumentsCustom.Text = "Documents custom properties validated";
									this.oTaskEditDlg.chkDocumentsCustom.Checked = true;
									this.oTaskEditDlg.chkDocumentsCustom.Font = font;
									break;
								default:
									this.oTaskEditDlg.chkConclude.Text = "Errors populated";
									this.oTaskEditDlg.chkConclude.Checked = true;
									this.oTaskEditDlg.pnlProgress.Visible = false;
									this.oTaskEditDlg.chkConclude.Font = font;
									// Completing the last step hides the panel and stops the
									// worker's loop.
									this.bContinue = false;
									break;
								}
							}
							else
							{
								// The font is only assigned when a step completes, so otherwise it
								// is disposed here.
								font.Dispose();
							}
							if (this.oTaskEditDlg.pnlProgress.Visible)
							{
								this.oTaskEditDlg.pnlProgress.Refresh();
							}
							break;
						}
						}
					}
				}
				catch (System.Exception arg_4CE_0)
				{
					try
					{
						this.oTools.ErrorLog(arg_4CE_0.ToString(), arg_4CE_0.Message, "UpdateControls", "CprogressBarManager", "ImportWizard");
					}
					catch
					{
					}
				}
				finally
				{
				}
			}
			public delegate void DelegateUpdateControls(int viCode, int viLevel, int viValue);
			/// <summary>
			/// A mutable counter that serves both as the pending count and as the object the
			/// threads lock on.
			/// </summary>
			private class CCallCounter
			{
				public CCallCounter()
				{
					this.Reset();
				}
				public void Reset()
				{
					this.iCallCounter = 0;
				}
				public static bool operator >(CProgressBarManager.CCallCounter roCallCounter, int iValue)
				{
					return roCallCounter.iCallCounter > iValue;
				}
				public static bool operator <(CProgressBarManager.CCallCounter roCallCounter, int iValue)
				{
					return roCallCounter.iCallCounter < iValue;
				}
				/// <summary>
				/// Changes and returns the same instance, so oCallCounter++ keeps the field
				/// pointing at the object being locked.
				/// </summary>
				public static CProgressBarManager.CCallCounter operator ++(CProgressBarManager.CCallCounter roCallCounter)
				{
					roCallCounter.iCallCounter++;
					return roCallCounter;
				}
				public static CProgressBarManager.CCallCounter operator --(CProgressBarManager.CCallCounter roCallCounter)
				{
					roCallCounter.iCallCounter--;
					return roCallCounter;
				}
				private int iCallCounter;
			}
			private bool bContinue;
			/// <summary>
			/// Shared by caller threads and the worker; increments, decrements and resets happen
			/// under a lock on this instance.
			/// </summary>
			private CProgressBarManager.CCallCounter oCallCounter = new CProgressBarManager.CCallCounter();
			/// <summary>
			/// The current step, from 0 to 5, or -1 when no step is active.
			/// </summary>
			private int iLevel;
			private Shared.Tools oTools;
			private System.Threading.Thread oThread;
			private frmImportWizard oTaskEditDlg;
			private string sCallFrom = string.Empty;
		}
		#endregion

		#region Enums
		public enum ImportFileTypes
		{
			MsExcel,
			MsProject
		}
		#endregion

		#region Delegates
		public delegate void DelegateProcessImportResult(bool vbErrorFreeValidation, long vlErrorCount, int iWarnCount);
		private delegate bool DelegateCanSkipColumn(DataColumn voCol, ref DataRow roRow);
		public delegate void delProgressChange(int iProgCount);
		/// <summary>
		/// Same signature as DelegateUpdateControls; UpdateControls uses it to re-invoke itself on
		/// the form's thread.
		/// </summary>
		public delegate void JobCompleted(int viCode, int viLevel, int viValue);
		public delegate void delValidating(int iWarnCount);
		public delegate void DelSelectedPageMainFailBulkImport(bool bFailure);
		public delegate void DelSelectedPageMainSucessBulkImport();
		public delegate void DelSelectedPageMainFailBulkImportFinally();
		public delegate void DelSelectedPageMainSuccessBulkImportFinally();
		#endregion
	}
}
