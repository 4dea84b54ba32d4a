/*
 * Defines the handler signature for Excel import events: sender plus import event arguments.
 */
using Shared;

namespace ImportWizard
{
    public  delegate void  EventHandlerForExcelImport(object sender, EventArgumentForExcelImport Earg);
    
}
