using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DradeZa.Annotations;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.WinForms.Controls.Utilities;

namespace Mirilix.Windows.Support.RoomExtraction
{
    /// <summary>
    /// Makes one kind of room-extraction output (spaces, polygons, measurements) from the found
    /// rooms. Each factory owns the drop-down of its output button on the hover bar, which holds
    /// the output's settings, and draws that drop-down.
    /// </summary>
    [CLSCompliant(false)]
    internal abstract class RexOutputFactory : NorraReltripRenderer
    {
        /// <summary>
        /// The room-extraction manager the output is made for.
        /// </summary>
        protected readonly RoomExtractionManager _rex;

        /// <summary>
        /// The kind of output this factory makes.
        /// </summary>
        protected readonly RexOutputType _type;

        /// <summary>
        /// The output button whose drop-down holds this factory's settings.
        /// </summary>
        protected readonly ToolStripDropDownItem _item;

        /// <summary>
        /// The output's name as the user reads it.
        /// </summary>
        protected readonly string _name;

        protected RexOutputFactory(RoomExtractionManager pManager, RexOutputType pType, ToolStripDropDownItem pItem, string pName)
            : base(BBTheme.Theme)
        {
            _rex = pManager;
            _type = pType;
            _item = pItem;
            _name = pName;
        }

        /// <summary>
        /// The factory of an output type, its drop-down built into the given button. Only the
        /// space output has a factory: the polygon and measurement outputs have none, and throw.
        /// </summary>
        public static RexOutputFactory CreateFactory(RoomExtractionManager pManager, RexOutputType pType, ToolStripDropDownItem pItem)
        {
            switch (pType)
            {
                case RexOutputType.Space:
                    return new SpaceFactory(pManager, pItem);

                default:
                    throw new ArgumentOutOfRangeException(nameof(pType), pType, "No room-extraction output factory makes this type");
            }
        }

        /// <summary>
        /// Sets up the drop-down and the output's default settings.
        /// </summary>
        public abstract void Initialize();

        /// <summary>
        /// Builds the drop-down of the output button.
        /// </summary>
        public abstract void BuildToolStripDropDown();

        /// <summary>
        /// Brings the drop-down's controls in line with the current settings.
        /// </summary>
        public abstract void RefreshDropDown();

        /// <summary>
        /// The output's default item for the drop-down, or null when it has none.
        /// </summary>
        public abstract ToolStripItem CreateDefaults();

        /// <summary>
        /// Handles a click on one of the drop-down's items.
        /// </summary>
        public abstract void HandleItemClick(object sender, EventArgs args);

        /// <summary>
        /// Whether a tool chest item can serve as the output's settings.
        /// </summary>
        protected abstract bool IsValidToolChestItemAux(ToolChestItem item);

        /// <summary>
        /// Makes the output from the found rooms, given as closed paths in PDF space.
        /// </summary>
        /// <returns>An error message when some output could not be made, else null.</returns>
        public abstract string Create(List<List<PolyPointItem>> rooms);
    }
}
