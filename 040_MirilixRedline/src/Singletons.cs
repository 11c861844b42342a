/*
 * Declares IRedlineControl, the contract for controls shown in the Tool Settings, and
 * InteractionModeEnu, the list of interaction modes.
 */
using System.Windows.Forms;
using System.Xml;

namespace Mirilix.Redline
{
	using Redline = Mirilix.Framework.Redline;

	/// <summary>
	/// The interface which controls that will appear in the Tool Settings are required to implement
	/// </summary>
	internal interface IRedlineControl
	{
		/// <summary>
		/// Gives the control the Redline it works with.
		/// </summary>
		void	SetRedline(Redline pRedline);
		/// <summary>
		/// This method and SaveUserSettings form a pair: settings are read from an XmlNode and
		/// written with an XmlTextWriter.
		/// </summary>
		void	LoadUserSettings(XmlNode pXmlNode);
		void	SaveUserSettings(XmlTextWriter pXmlTextWriter);
	}

	/// <summary>
	/// The interaction mode
	/// </summary>
	public enum InteractionModeEnu
	{
		/// <summary>
		/// The members take implicit values from 0 upward in declaration order, so inserting or
		/// moving a member changes the numeric value of every later one for any code that stores or
		/// compares them as integers.
		/// </summary>
		PanZoom,
		Select,
		SelectRectangle,
		ZoomRectangle,
		MultiSelect,
		ZoomTablet,
		LassoSelect,
		GetRectangle,
		GetPoints,
		GetLine,
		GetColor,
		SelectText,
		SelectSnapshot,
		SelectCropBox,
		EditText,
		
		AddInk,
		AddInkHighlight,
		ReviewText,
		AddUnderline,
		AddSquiggly,
		AddStrikeOut,
		AddCaret,
		AddFreeText,
		AddTypewriter,
		AddText,
		AddFlag,

		AddLine,
		AddArrow,
		AddCallout,
		
		AddLeaderLine,
		AddRectangle,
		AddCircle,
		AddArc,
		AddPolyLine,
		AddPolygon,
		AddCloud,
		
		AddLink,
		AddImage,
		AddImageFromScanner,
		AddStamp,
		AddFileAttachment,
		AddWatermark,
		AddRedact,
		AddDigitalSignature,
		SignDocument,

		EditMarkup,
		EditLine,
		EditLeaderLineText,
		EditRectangle,
		EditEllipse,
		EditArc,
		EditPoly,
		EditInk,
		EditImage,

		EditLink,
		EditRedact,
		EditStamp,
		EditDigitalSignature,
		EditFreeTextBox,
		EditFreeTextContent,

		EditPopupBox,
		EditPopupContent,

		EditTextFieldContent,
		EditComboBoxContent,
		EditListBoxContent,
		
		EraseInk,

		MeasureAngle,
		MeasureArea,
		MeasureDiameter,
		MeasureLength,
		MeasurePerimeter,
		MeasureVolume,
		MeasureCount,

		EditMeasureArea,
		EditMeasureCount,

		Calibrate,

		AddViewport,
		EditViewport,
		MyToolChest,

		//Control Pt
		AddControlPoint,		// insert control point
		/// <summary>
		/// Grouped with AddControlPoint under the control point heading.
		/// </summary>
		SubtractControlPoint,
		ConvertControlPoint,

	}
}
