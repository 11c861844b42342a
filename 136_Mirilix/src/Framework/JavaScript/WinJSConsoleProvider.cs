using System;
using System.Windows.Forms;
using Mirilix.Framework.Tabs;
using DradeZa.Util;
using DradeZa.JavaScript;

namespace Mirilix.Framework.JavaScript
{
    /// <summary>
    /// This is the Windows implementation of JSConsoleProviderBase.
    /// </summary>
    public class WinJSConsoleProvider : JSConsoleProviderBase
    {
        #region Member Variables
        private DockTabJavaScriptConsole _dockingConsole;
        #endregion

        #region Constructor
        /// <summary>
        /// The constructor
        /// </summary>
        public WinJSConsoleProvider()
        {
            _dockingConsole = (Redline.Core.DockTabs["JavaScript Console"] as DockTabJavaScriptConsole);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Shows the console if not already shown
        /// </summary>
        public override void Show()
        {
            _dockingConsole.ShowConsole();
        }

        /// <summary>
        /// Hides the console if not already hidden
        /// </summary>
        public override void Hide()
        {
            _dockingConsole.HideConsole();
        }

        /// <summary>
        /// Clears the contents of the console
        /// </summary>
        public override void Clear()
        {
            _dockingConsole.Clear();
        }

        /// <summary>
        /// Prints a line to the console
        /// </summary>
        public override void PrintLine(string pText)
        {
            if (_dockingConsole.InvokeRequired)
            {
                _dockingConsole.BeginInvoke(new Action<string>(PrintLine), pText);
                return;
            }
            _dockingConsole.PrintLine(pText);
        }
        #endregion
    }
}
