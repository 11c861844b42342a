/*
 * Builds a two-page wizard dialog, a column page followed by an options page, for editing one
 * drawing log options object. Both pages are given the wizard itself, so they reach the options
 * through Options; the options page also gets the message, input and DMS services passed to the
 * constructor. The wizard doubles as a report tracker that ignores progress and never reports
 * cancellation.
 */
namespace Mirilix.Windows.Tabs.PageSet.DrawingLog
{
    #region Using

    using System.Windows.Forms;
    using Mirilix.Core.Localization;
    using Mirilix.Windows.DMS;
    using Mirilix.Windows.View.Input;
    using Mirilix.Windows.Dialogs.Wizard;
    using DradeZa.Util.Report;
    #endregion

    public class DrawingLogWizard : IReportTracker
    {
        private WizardFrame _frame;
        private PageSetDrawingLogOptions _options;
        private readonly IShowMessage _messageManager;
        private readonly InputManager _inputManager;
        private readonly IWinDMSManager _dmsManager;

        public DrawingLogWizard(PageSetDrawingLogOptions pOptions, IShowMessage messageManager, InputManager inputManager, IWinDMSManager dmsManager)
        {
            _dmsManager = dmsManager;
            _options = pOptions;
            _messageManager = messageManager;
            _inputManager = inputManager;
        }

        public PageSetDrawingLogOptions Options
        {
            get { return _options; }
        }

        public DialogResult Show(IWin32Window pParent)
        {
            // A fresh frame is built on each call and disposed in the finally block once the
            // dialog closes, so _frame is not usable after Show returns.
            _frame = new WizardFrame();
            _frame.Text = CoreLoc.Translated.StrExportDrawingLog;

            _frame.AddPage(new DrawingLogColumnsPage(this));
            _frame.AddPage(new DrawingLogOptionsPage(this, _messageManager, _inputManager, _dmsManager));

            try
            {
                return _frame.ShowDialog(pParent);
            }
            finally
            {
                _frame.Dispose();
            }
        }

        #region IReportTracker Members

        /// <summary>
        /// Canceled is always false and the progress members do nothing, so work reporting through
        /// this tracker runs to completion.
        /// </summary>
        public bool Canceled
        {
            get { return false; }
        }

        public void UpdateProgress() { }

        public void ResetProgress(float pFactor) { }

        public void SetProgressText(string pText) { }

        #endregion
    }
}
