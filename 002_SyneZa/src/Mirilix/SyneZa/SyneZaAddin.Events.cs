using Microsoft.Office.Interop.Excel;

namespace Mirilix.SyneZa
{
    public partial class SyneZaAddin
    {
        /// <summary>
        /// Hooks OnDocBeforePrint to Excel's WorkbookBeforePrint; the delegate is kept so that
        /// UnsubsribeFromBeforePrintEvent removes the same instance.
        /// </summary>
        private void SubscribeToBeforePrintEvent()
        {
            if (_beforePrintEventHandler == null)
            {
                _beforePrintEventHandler = new AppEvents_WorkbookBeforePrintEventHandler(OnDocBeforePrint);
                m_oExcelApp.WorkbookBeforePrint += _beforePrintEventHandler;
            }
        }

        /// <summary>
        /// Hooks OnWorkbookActivate to Excel's WorkbookActivate; the delegate is kept so that
        /// UnsubsribeWorkbookActivateEvent removes the same instance.
        /// </summary>
        private void SubscribeOnWorkbookActivateEvent()
        {
            if (_workbookActivateEventHandler == null)
            {
                _workbookActivateEventHandler = new AppEvents_WorkbookActivateEventHandler(OnWorkbookActivate);
                m_oExcelApp.WorkbookActivate += _workbookActivateEventHandler;
            }
        }
    }
}
