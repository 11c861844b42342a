/*
 * Holds string constants that name user interaction modes, on a class that only derived classes
 * can construct.
 */
namespace Mirilix.Framework.User
{
	public class AInteractions
	{
		public const string PanZoom = "PanZoom";
		public const string ZoomRectangle = "ZoomRectangle";
		/// <summary>
		/// The three EditForm constants have values without the word Form, so stored or compared
		/// strings must match the values, not the field names.
		/// </summary>
		public const string EditFormTextFieldContent = "EditTextFieldContent";
		public const string EditFormComboBoxContent = "EditComboBoxContent";
		public const string EditFormListBoxContent = "EditListBoxContent";
		public const string GetColor = "GetColor";
		public const string GetPoints = "GetPoints";
		public const string GetRectangle = "GetRectangle";
		public const string MultiSelect = "MultiSelect";
		public const string Select = "Select";
		public const string SelectRectangle = "SelectRectangle";
		public const string SelectRegion = "SelectRegion";
		public const string SelectSnapshot = "SelectSnapshot";
		public const string SelectText = "SelectText";
		public const string SelectView3DControl = "SelectView3DControl";
		public const string ZoomTablet = "ZoomTablet";

		/// <summary>
		/// Protected, so only subclasses can create instances; the constants are read through the
		/// type name.
		/// </summary>
		protected AInteractions()
		{
		}
	}
}
