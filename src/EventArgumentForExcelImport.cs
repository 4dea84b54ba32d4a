/*
 * Wraps an imported DataSet as event data, so handlers can read it through a get-only property.
 */
using System;

namespace ImportWizard
{
    public class EventArgumentForExcelImport : System.EventArgs
    {
        private System.Data.DataSet oImportedDataSet = null;

        public EventArgumentForExcelImport( ref System.Data.DataSet roDataSetToImport )
        {
            // Keeps the caller's own DataSet reference, so handlers see and can change that same
            // object.
            oImportedDataSet = roDataSetToImport;
        }

        public System.Data.DataSet ImportedDataSet
        {
            get
            {
                return oImportedDataSet;
            }
        }
    }
}
