using Autodesk.AutoCAD.DatabaseServices;

namespace Mirilix.AcadAddin.Common
{
	/// <summary>
	/// Gives text extraction one view of text properties whatever the entity type; Rotation is in
	/// degrees.
	/// </summary>
	internal interface ITextHandler
	{
		#region Public Properties
		/// <summary>
		/// Text Style name
		/// </summary>
		string TextStyleName { get; }
		/// <summary>
		/// Text
		/// </summary>
		string Text { get; }
		/// <summary>
		/// Text Height
		/// </summary>
		float TextHeight { get; }
		/// <summary>
		/// AutoCAD object
		/// </summary>
		Entity AcadEntity { get; }
		/// <summary>
		/// Rotation of the text in degree
		/// </summary>
		float Rotation { get; }
		#endregion
	}
}
