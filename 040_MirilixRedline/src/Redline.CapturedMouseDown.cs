/*
 * Sends mouse presses on the outer panels of the tool strip container to onKeyFocusMainRedline, so
 * that a click on empty toolbar or status bar space reaches that handler. InitializeComponent
 * attaches CapturedMouseDown to the MouseDown event of the top, bottom, left and right tool strip
 * panels.
 */
#pragma warning disable 1591

using System;
using System.Windows.Forms;

using Mirilix.Advanced;
using Mirilix.Annotate;
using Mirilix.Band;
using Mirilix.Bookmark;
using Mirilix.Crop;
using Mirilix.Dock;
using Mirilix.DockingSystem;
using Mirilix.Draw;
using Mirilix.Header;
using Mirilix.InkHandle;
using Mirilix.Insert;
using Mirilix.IntelligentMarkup;
using Mirilix.MRU;
using Mirilix.Navigation;
using Mirilix.Numbering;
using ZenneTra;
using DradeZa;
using Mirilix.PDFRepair;
using Mirilix.Preference;
using Mirilix.Preference.Color;
using Mirilix.Properties;
using Mirilix.Redline.Dialog;
using Mirilix.RedlineBatch;
using Mirilix.Redline.Dialog.PreferenceMarkup;
using Mirilix.Redline.Dialog.PreferenceTool;
using Mirilix.Redline.Dialog.PreferenceView;
using Mirilix.Redline.Dialog.Security;
using Mirilix.Redline.Properties;
using Mirilix.Redline.RegisterProduct;
using Mirilix.Redline.Support.GUI;
using Mirilix.Redline.Support.GUI.Zoom;
using Mirilix.Redline.Tabs;
using Mirilix.Redline.Tabs.StartPageTab;
using Mirilix.Redline.TTS;
using Mirilix.Search;
using Mirilix.Selection;
using Mirilix.Sign;
using Mirilix.Stamp;
using Mirilix.Stamp.Dialog;
using Mirilix.Toolbar;
using Mirilix.Trigger;
using Mirilix.Undo;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support.ColorUtil;
using Mirilix.Utilities.GUI.Support.CrossThreadUtil;
using Mirilix.ViewIO;
using Mirilix.CMap;
namespace Mirilix.Redline
{
    /// <summary>
    /// Redline interface
    /// </summary>
    public partial class Redline : UserControl, IRedlineControl
    {
        /// <summary>
        /// InitializeComponent subscribes this to all four ToolStripPanel MouseDown events, so the
        /// sender is always one of those panels.
        /// </summary>
        private void CapturedMouseDown(
        Object sender,
        System.Windows.Forms.MouseEventArgs e
        )
        {
            // The panel sender is dropped and null passed instead, so onKeyFocusMainRedline cannot
            // tell which panel was pressed; only the mouse arguments pass through.
            onKeyFocusMainRedline(null, e);
        }
    }
}

#pragma warning restore 1591
