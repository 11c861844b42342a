using System;
using Mirilix.Windows.Support.RoomExtraction;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.View.RoomExtraction
{
    /// <summary>
    /// An output button of the room-extraction hover bar. Its button half checks or unchecks the
    /// output type for the next apply; its drop-down holds the settings of that type's output
    /// factory, brought up to date each time it opens.
    /// </summary>
    public class RexOutputButton : NorraReltripSplitToggleButton
    {
        public RexOutputButton(string pLabel, RexOutputType pType, string pImageName)
            : base(pLabel, pImageName)
        {
            RexOutputType = pType;
        }

        public RexOutputType RexOutputType { get; }

        /// <summary>
        /// The manager whose output factory fills this button's drop-down.
        /// </summary>
        public RoomExtractionManager RoomExtractionManager { get; set; }

        protected override void OnButtonClick(EventArgs e)
        {
            Checked = !Checked;
            base.OnButtonClick(e);
        }

        protected override void OnDropDownShow(EventArgs e)
        {
            RoomExtractionManager?.RefreshOutputDropdown(RexOutputType);
            base.OnDropDownShow(e);
        }
    }
}
