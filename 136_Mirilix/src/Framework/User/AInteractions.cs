using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;

namespace Mirilix.Framework.User
{
    /// <summary>
    /// Base class for user interactions
    /// 
    /// This class holds the names of all
    /// the possible user interactions.
    /// </summary>
    public class AInteractions
    {
        /// <summary>
        /// Let user pan and zoom graphs
        /// </summary>
        public const string PanZoom = "PanZoom";

        /// <summary>
        /// Zoom operations
        /// </summary>
        public const string ZoomRectangle = "ZoomRectangle";

        /// <summary>
        /// Edit Form Text Field Content 
        /// </summary>
        public const string EditFormTextFieldContent = "EditTextFieldContent";

        /// <summary>
        /// Edit Form ComboBox Content 
        /// </summary>
        public const string EditFormComboBoxContent = "EditComboBoxContent";

        /// <summary>
        /// Edit Form ListBox Content 
        /// </summary>
        public const string EditFormListBoxContent = "EditListBoxContent";

        /// <summary>
        /// Prompts user to pick a color
        /// </summary>
        public const string GetColor = "GetColor";

        /// <summary>
        /// Prompts user to select a specific set of points.
        /// </summary>
        public const string GetPoints = "GetPoints";

        /// <summary>
        /// Prompts user to select a single rectangular area
        /// </summary>
        public const string GetRectangle = "GetRectangle";

        /// <summary>
        /// Prompts user to select a multiple annotations
        /// </summary>
        public const string MultiSelect = "MultiSelect";

        /// <summary>
        /// Prompts user to select a single annotation
        /// </summary>
        public const string Select = "Select";

        /// <summary>
        /// Prompts user to select with a rectangle
        /// </summary>
        public const string SelectRectangle = "SelectRectangle";

        /// <summary>
        /// Prompts user to select a region of contiguous text
        /// </summary>
        public const string SelectRegion = "SelectRegion";

        /// <summary>
        /// Prompt to take a snapshot
        /// </summary>
        public const string SelectSnapshot = "SelectSnapshot";

        /// <summary>
        /// Prompts user to select text
        /// </summary>
        public const string SelectText = "SelectText";

        /// <summary>
        /// Prompts user to select a 3D view control
        /// </summary>
        public const string SelectView3DControl = "SelectView3DControl";

        /// <summary>
        /// Zoom for Tablets
        /// </summary>
        public const string ZoomTablet = "ZoomTablet";

        /// <summary>
        /// The constructor is protected, so this class is only a holder of names and a base for
        /// derived types. The string values, not the constant names, are the interaction names. For
        /// the three form edit entries they differ: EditFormTextFieldContent holds
        /// "EditTextFieldContent". Renaming a constant leaves its value alone, but changing a value
        /// changes the interaction name.
        /// </summary>
        protected AInteractions()
        {
        }
    }
}
