using System;

namespace ImportWizard
{
	public partial class frmImportWizard
	{
		private void UpdateParentTaskDetails(ref System.Data.DataTable oDtExpo)
		{
			int lstat = 0;
			decimal lnTotWeight, lnPendingW, lnPerComp;
			lnTotWeight = lnPendingW = lnPerComp = 0;
            string sDate=string.Empty;
			System.Data.DataRow dr;
			System.Data.DataRow[] drChild, drChild1;
			System.Data.DataTable dt = new System.Data.DataTable();
			System.Data.DataTable dtRollUpWithChild = new System.Data.DataTable();
			System.Data.DataRow[] drsrtRollUpTasks;
			string serrorDescription = string.Empty;
			try
			{
				if (oTools.GetDate(ref sDate, ref serrorDescription) != 1) throw new Exception(serrorDescription);
				if (oDtExpo != null)
				{
					oDtExpo.PrimaryKey = new System.Data.DataColumn[] { oDtExpo.Columns["TASK_ID"] };
					dtRollUpWithChild = oDtExpo.Clone();
					foreach (System.Data.DataRow drRow in oDtExpo.Rows)
					{
						drChild = oDtExpo.Select("PARENT_ID=" + drRow["TASK_ID"]);
						if (drChild.Length > 0)
						{
							if (drRow["IS_SUMMARY"].ToString() != "1")
							{
								drRow["IS_SUMMARY"] = 1;
								if (drRow["ROW_STATUS"].ToString() != "A") drRow["ROW_STATUS"] = "U";
							}
							dtRollUpWithChild.ImportRow(drRow);
						}
						else
						{
							if (drRow["IS_SUMMARY"].ToString() != "0")
							{
								drRow["IS_SUMMARY"] = 0;
								if (drRow["ROW_STATUS"].ToString() != "A") drRow["ROW_STATUS"] = "U";
							}
						}
					}
					dtRollUpWithChild.AcceptChanges();
					oDtExpo.AcceptChanges();
					drsrtRollUpTasks = dtRollUpWithChild.Select("", " TASK_LEVEL DESC");

					for (int i = 0; i <= drsrtRollUpTasks.Length - 1; i++)
					{
						dr = oDtExpo.Rows.Find(drsrtRollUpTasks[i]["TASK_ID"]);
						drChild = oDtExpo.Select("PARENT_ID=" + drsrtRollUpTasks[i]["TASK_ID"]);
						dt = new System.Data.DataTable();
						dt = oDtExpo.Clone();

						lnTotWeight = lnPerComp = 0;

						for (int j = 0; j <= drChild.Length - 1; j++)
						{
							dt.ImportRow(drChild[j]);
							if (drChild[j]["PERCENT_COMPLETED"].ToString() != "" && drChild[j]["CUST_WEIGHTAGE"].ToString() != "")
							{
								lnPerComp = lnPerComp + Convert.ToDecimal(drChild[j]["PERCENT_COMPLETED"].ToString()) * Convert.ToDecimal(drChild[j]["CUST_WEIGHTAGE"].ToString());
								lnTotWeight = lnTotWeight + Convert.ToDecimal(drChild[j]["CUST_WEIGHTAGE"].ToString());
							}
						}
						dt.AcceptChanges();
						if (Convert.ToInt32(dr["STAT"]) != 4)
						{
							dr["FORECAST_START_DATE"] = dt.Compute("MIN(FORECAST_START_DATE)", "");
							dr["FORECAST_FINISH_DATE"] = dt.Compute("MAX(FORECAST_FINISH_DATE)", "");

							dr["INTR_START_DATE"] = dt.Compute("MIN(INTR_START_DATE)", "");
							dr["INTR_FINISH_DATE"] = dt.Compute("MAX(INTR_FINISH_DATE)", "");
                            if (dr["ROW_STATUS"].ToString() != "A") dr["ROW_STATUS"] = "U";

						}
						//To Get Status
						try
						{
							lstat = 0;
							drChild1 = null;
							drChild1 = dt.Select("STAT=3");
							if ((drChild1.Length > 0) && (dt.Rows.Count == drChild1.Length))
							{
								lstat = 2;
							}
							else
							{
								drChild1 = dt.Select("STAT>=2");
                                lstat = drChild1.Length > 0 ? 2 : Convert.ToInt32(dt.Compute("MIN(STAT)", ""));
							}
						}
						catch
						{
						}
						if (lnTotWeight > 0)
						{
							lnPendingW = lnPerComp / lnTotWeight;
							if (lnPendingW < 100)
							{
								dr["PERCENT_COMPLETED"] = lnPendingW;
								dr["STAT"] = lstat;
								if (dr["ROW_STATUS"].ToString() != "A") dr["ROW_STATUS"] = "U";
							}
							else if (lnPendingW == 100)
							{
								if (dr["PERCENT_COMPLETED"].ToString().Length == 0 || Convert.ToDecimal(dr["PERCENT_COMPLETED"]) != 100 || Convert.ToInt32(dr["STAT"]) != 4)
								{
									dr["PERCENT_COMPLETED"] = 100;
									dr["STAT"] = 4;
									dr["CLOSED_ON"] = sDate;
                                    dr["CLOSED_BY"] = this.oTools.LoginName;
                                    if (dr["ROW_STATUS"].ToString() != "A") dr["ROW_STATUS"] = "U";
								}
							}
						}

						if (Convert.ToInt32(dr["STAT"]) != 4)
						{
							//if not completed then Act Start Date to be the first ACT_START_DATE
							if (dt.Compute("MIN(ACT_START_DATE)", "").ToString().Length > 0)
								dr["ACT_START_DATE"] = dt.Compute("MIN(ACT_START_DATE)", "");
							else
								dr["ACT_START_DATE"] = System.DBNull.Value;
							dr["ACT_FINISH_DATE"] = System.DBNull.Value;
                            if (dr["ROW_STATUS"].ToString() != "A") dr["ROW_STATUS"] = "U";
						}
						else
						{
							dr["ACT_START_DATE"] = dt.Compute("MIN(ACT_START_DATE)", "");
							dr["ACT_FINISH_DATE"] = dt.Compute("MAX(ACT_FINISH_DATE)", "");
                            if (dr["ROW_STATUS"].ToString() != "A") dr["ROW_STATUS"] = "U";
						}
						dr.AcceptChanges();
					}
				}
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				try
				{
					oTools.ErrorLog(ex.ToString(), ex.Message, "UpdateSummaryDetails", this.Name, "ImportWizard");
				}
				catch { }
			}
			finally
			{
				dr = null;
				drChild = null;
				drChild1 = null;
				dt = null;
				dtRollUpWithChild = null;
				drsrtRollUpTasks = null;
			}
		}

		private void UpdateParentTaskDetails(ref System.Data.DataSet oDsSelTasksNew)
		{
			int lstat = 0;
			decimal lnTotWeight, lnPendingW, lnPerComp;
			lnTotWeight = lnPendingW = lnPerComp = 0;
			string sDate = string.Empty;
			System.Data.DataRow dr, drGOrg = null;
			System.Data.DataRow[] drChild, drChild1;
			System.Data.DataTable dt = new System.Data.DataTable();
			System.Data.DataTable dtRollUpWithChild = new System.Data.DataTable();
			System.Data.DataRow[] drsrtRollUpTasks;
			string sErrorDescription = string.Empty;
			try
			{
				if (oTools.GetDate(ref sDate, ref sErrorDescription) != 1) throw new Exception(sErrorDescription);
				if (oDsSelTasksNew != null && oDsSelTasksNew.Tables.Count > 0)
				{
					oDsSelTasksNew.Tables[0].PrimaryKey = new System.Data.DataColumn[] { oDsSelTasksNew.Tables[0].Columns["TASK_ID"] };
					dtRollUpWithChild = oDsSelTasksNew.Tables[0].Clone();
					for (int i = 0; i <= oDsSelTasksNew.Tables[0].Rows.Count - 1; i++)
					{
						drGOrg = (System.Data.DataRow)oDsSelTasksNew.Tables[0].Rows[i];
						drChild = oDsSelTasksNew.Tables[0].Select("PARENT_ID=" + drGOrg["TASK_ID"]);
						if (drChild.Length > 0)
						{
							if (drGOrg["IS_SUMMARY"].ToString() != "1")
							{
								drGOrg["IS_SUMMARY"] = 1;
								if (drGOrg["ROW_STATUS"].ToString() != "A") drGOrg["ROW_STATUS"] = "U";
							}
							dtRollUpWithChild.ImportRow(drGOrg);
						}
						else
						{
							if (drGOrg["IS_SUMMARY"].ToString() != "0")
							{
								drGOrg["IS_SUMMARY"] = 0;
								if (drGOrg["ROW_STATUS"].ToString() != "A") drGOrg["ROW_STATUS"] = "U";
							}
						}
					}
					dtRollUpWithChild.AcceptChanges();
					oDsSelTasksNew.AcceptChanges();
					drsrtRollUpTasks = dtRollUpWithChild.Select("", " TASK_LEVEL DESC");

					for (int i = 0; i <= drsrtRollUpTasks.Length - 1; i++)
					{
						dr = oDsSelTasksNew.Tables[0].Rows.Find(drsrtRollUpTasks[i]["TASK_ID"]);
						drChild = oDsSelTasksNew.Tables[0].Select("PARENT_ID=" + drsrtRollUpTasks[i]["TASK_ID"]);
						dt = new System.Data.DataTable();
						dt = oDsSelTasksNew.Tables[0].Clone();

						lnTotWeight = lnPerComp = 0;

						for (int j = 0; j <= drChild.Length - 1; j++)
						{
							dt.ImportRow(drChild[j]);
							if (drChild[j]["PERCENT_COMPLETED"].ToString() != "" && drChild[j]["CUST_WEIGHTAGE"].ToString() != "")
							{
								lnPerComp = lnPerComp + Convert.ToDecimal(drChild[j]["PERCENT_COMPLETED"].ToString()) * Convert.ToDecimal(drChild[j]["CUST_WEIGHTAGE"].ToString());
								lnTotWeight = lnTotWeight + Convert.ToDecimal(drChild[j]["CUST_WEIGHTAGE"].ToString());
							}
						}
						dt.AcceptChanges();
						if (Convert.ToInt32(dr["STATUS"]) != 4)
						{
							dr["SCH_START_DATE"] = dt.Compute("MIN(SCH_START_DATE)", "");
							dr["SCH_FINISH_DATE"] = dt.Compute("MAX(SCH_FINISH_DATE)", "");

							dr["INTR_START_DATE"] = dt.Compute("MIN(INTR_START_DATE)", "");
							dr["INTR_FINISH_DATE"] = dt.Compute("MAX(INTR_FINISH_DATE)", "");
							if (dr["ROW_STATUS"].ToString() != "A") dr["ROW_STATUS"] = "U";
						}
						//To Get Status
						try
						{
							lstat = 0;
							drChild1 = null;
							drChild1 = dt.Select("STATUS=3");
							if ((drChild1.Length > 0) && (dt.Rows.Count == drChild1.Length))
							{
								lstat = 2;
							}
							else
							{
								drChild1 = dt.Select("STATUS>=2");
								lstat = drChild1.Length > 0 ? 2 : Convert.ToInt32(dt.Compute("MIN(STATUS)", ""));
							}
						}
						catch
						{
						}
						if (lnTotWeight > 0)
						{
							lnPendingW = lnPerComp / lnTotWeight;
							if (lnPendingW < 100)
							{
								dr["PERCENT_COMPLETED"] = lnPendingW;
								dr["STATUS"] = lstat;
								if (dr["ROW_STATUS"].ToString() != "A") dr["ROW_STATUS"] = "U";
							}
							else if (lnPendingW == 100)
							{
								if (dr["PERCENT_COMPLETED"].ToString().Length == 0 || Convert.ToDecimal(dr["PERCENT_COMPLETED"]) != 100 || Convert.ToInt32(dr["STATUS"]) != 4)
								{
									dr["PERCENT_COMPLETED"] = 100;
									dr["STATUS"] = 4;
									dr["CLOSED_ON"] = sDate;
									dr["CLOSED_BY"] = oTools.LoginName;
									if (dr["ROW_STATUS"].ToString() != "A") dr["ROW_STATUS"] = "U";
								}
							}
						}

						if (Convert.ToInt32(dr["STATUS"]) != 4)
						{
							//if not completed then Act Start Date to be the first ACT_START_DATE
							if (dt.Compute("MIN(ACT_START_DATE)", "").ToString().Length > 0)
								dr["ACT_START_DATE"] = dt.Compute("MIN(ACT_START_DATE)", "");
							else
								dr["ACT_START_DATE"] = System.DBNull.Value;
							dr["ACT_FINISH_DATE"] = System.DBNull.Value;
							if (dr["ROW_STATUS"].ToString() != "A") dr["ROW_STATUS"] = "U";
						}
						else
						{
							dr["ACT_START_DATE"] = dt.Compute("MIN(ACT_START_DATE)", "");
							dr["ACT_FINISH_DATE"] = dt.Compute("MAX(ACT_FINISH_DATE)", "");
							if (dr["ROW_STATUS"].ToString() != "A") dr["ROW_STATUS"] = "U";
						}
						dr.AcceptChanges();
					}
				}
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				try
				{
					oTools.ErrorLog(ex.ToString(), ex.Message, "UpdateSummaryDetails", this.Name, "ImportWizard");
				}
				catch { }
			}
			finally
			{
				dr = null;
				drGOrg = null;
				drChild = null;
				drChild1 = null;
				dt = null;
				dtRollUpWithChild = null;
				drsrtRollUpTasks = null;
			}
		}

        private void MakeDataTableReadyToexport(ref System.Data.DataTable oDtExportData, ref System.Data.DataSet oDsMasters)
        {
            try
            {
                if (oDtExportData != null)
                {
                    oDtExportData.Columns["IS_CUST_SCH"].ColumnName = "CUST_SCH";
                    oDtExportData.Columns["PRIORITY"].ColumnName = "PRIORTY";
                    oDtExportData.Columns["IS_MILESTONE"].ColumnName = "MILESTONE";
                    oDtExportData.Columns["STATUS"].ColumnName = "STAT";

                    oDtExportData.Columns.Add("IS_CUST_SCH", typeof(string), "IIF((CUST_SCH = 1),'YES','NO')");
                    oDtExportData.Columns.Add("PRIORITY", typeof(string), "IIF((PRIORTY = 1),'Medium',IIF((PRIORTY = 0),'Low','High'))");
                    oDtExportData.Columns.Add("STATUS", typeof(string), "IIF((STAT = 0),'UnScheduled',IIF((STAT = 1),'Scheduled',IIF((STAT = 2),'Work In Progress',IIF((STAT = 3),'Issued','Completed'))))");
                    oDtExportData.Columns.Add("IS_MILESTONE", typeof(string), "IIF((MILESTONE = 1),'YES','NO')");
                    oDtExportData.Columns.Add("ORIGIN_TYPE", typeof(string));
                    oDtExportData.Columns.Add("TASK_RES", typeof(string));
                    oDtExportData.Columns.Add("RES_NAME", typeof(string));
                    oDtExportData.Columns.Add("Intermin_Percentage", typeof(decimal)).Caption = "Interim Percentage";

                    oDtExportData.Columns.Add("Intermin_Date", typeof(DateTime)).Caption = "Interim Date";
                    oDtExportData.Columns.Add("PR_TASK", typeof(string));

                    oDtExportData.Columns.Add("SUC_TASK", typeof(string));

                    int iProgressValue = 0;

                    if (oDsMasters.Tables["RULE_NAMES"] != null && oDsMasters.Tables["RULE_NAMES"].Rows.Count > 0)
                    {
                        foreach (System.Data.DataRow drRule in oDsMasters.Tables["RULE_NAMES"].Rows)
                        {
                            try
                            {
                                oDtExportData.Columns.Add(drRule["DESCRIPTION"].ToString() + "(Planned)", typeof(DateTime)).Caption = drRule["DESCRIPTION"].ToString() + "(Planned)";
                                oDtExportData.Columns.Add(drRule["DESCRIPTION"].ToString() + "(Forecasted)", typeof(DateTime)).Caption = drRule["DESCRIPTION"].ToString() + "(Forecasted)";
                                oDtExportData.Columns.Add(drRule["DESCRIPTION"].ToString() + "(Actual)", typeof(DateTime)).Caption = drRule["DESCRIPTION"].ToString() + "(Actual)";
                                oDtExportData.Columns.Add(drRule["DESCRIPTION"].ToString() + "(Late)", typeof(DateTime)).Caption = drRule["DESCRIPTION"].ToString() + "(Late)";
                                oDtExportData.Columns.Add(drRule["DESCRIPTION"].ToString() + "(Early)", typeof(DateTime)).Caption = drRule["DESCRIPTION"].ToString() + "(Early)";

                                oDtExportData.Columns.Add(drRule["DESCRIPTION"].ToString() + "(Schedule_Code)", typeof(string)).Caption = drRule["DESCRIPTION"].ToString() + "(Schedule Code)";
                                if (oDsMasters.Tables["RULE_NAMES"].Columns.Contains("PROGRESS_VALUE_TYPE"))
                                {
                                    if (int.TryParse(drRule["PROGRESS_VALUE_TYPE"].ToString(), out iProgressValue))
                                    {

                                        if (iProgressValue == 0)
                                        {
                                            oDtExportData.Columns.Add(drRule["DESCRIPTION"].ToString() + "(Percentage)", typeof(decimal)).Caption = drRule["DESCRIPTION"].ToString() + "(Percentage)";
                                        }
                                        else if (iProgressValue == 1)
                                        {
                                            oDtExportData.Columns.Add(drRule["DESCRIPTION"].ToString() + "(Weightage)", typeof(decimal)).Caption = drRule["DESCRIPTION"].ToString() + "(Weightage)";
                                        }
                                        else if (iProgressValue == 2)
                                        {
                                            oDtExportData.Columns.Add(drRule["DESCRIPTION"].ToString() + "(Estimated_Quantity)", typeof(decimal)).Caption = drRule["DESCRIPTION"].ToString()+"(Estimated Quantity)";
                                            oDtExportData.Columns.Add(drRule["DESCRIPTION"].ToString() + "(New_Quantity)", typeof(decimal)).Caption = drRule["DESCRIPTION"].ToString()+"(New Quantity)";
                                        }
                                        else if (iProgressValue == 3)
                                        {
                                            oDtExportData.Columns.Add(drRule["DESCRIPTION"].ToString() + "(Percentage)", typeof(decimal)).Caption = drRule["DESCRIPTION"].ToString()+"(Percentage)";
                                            oDtExportData.Columns.Add(drRule["DESCRIPTION"].ToString() + "(New_Quantity)", typeof(decimal)).Caption = drRule["DESCRIPTION"].ToString()+"(New Quantity)";
                                        }
                                    }
                                }

                            }
                            catch { }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message.ToString(), oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
        }
    }
}
