using System.ComponentModel;

namespace Mirilix.Revu.Model.Core.Interfaces
{
	/// <summary>
	/// Represents a user-defined or default comparison preset for the Compare Engine.
	/// </summary>
	public interface IComparisonSettingsModel : INotifyPropertyChanged
	{
		/// <summary>
		/// Gets or sets the display name of the comparison preset.
		/// </summary>
		string Name { get; set; }

		/// <summary>
		/// Sets the grid size used for comparison overlap blending (in PDF points).
		/// </summary>
		float GridSize { get; set; }

		/// <summary>
		/// Sets the pixel difference threshold used if detecting differences after grid comparison.
		/// </summary>
		int Sensitivity { get; set; }

		/// <summary>
		/// Sets the threshold for using grid compare (1-100).
		/// </summary>
		int DensityThreshold { get; set; }

		/// <summary>
		/// Allow the engine to detect a small offset between the two
		/// documents and correct for it.
		/// </summary>
		bool CompareAutoAlign { get; set; }

		/// <summary>
		/// Adjust the Offset Delta to shift pages horizontally after
		/// an align.
		/// </summary>
		float CompareOffsetX { get; set; }

		/// <summary>
		/// Adjust the Offset Delta to shift pages vertically after
		/// an align.
		/// </summary>
		float CompareOffsetY { get; set; }

		/// <summary>
		/// Proximity setting used by the compare engine when deciding which differences to report.
		/// </summary>
		int ProxDetect { get; set; }

		/// <summary>
		/// Sets the DPI at which the engine should re-render the document to perform the comparison.
		/// </summary>
		int Dpi { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the current markups and text edits in the document should be rendered prior to
		/// comparison.
		/// </summary>
		bool RenderMarkups { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the flattened set of all markups including the ones from other users
		/// should be rendered prior to comparison.
		/// </summary>
		bool IncludeFlattenedMarkups { get; set; }

		/// <summary>
		/// Sets the margin to ignore in the document when comparing in points.
		/// </summary>
		float MarginIgnore { get; set; }

		/// <summary>
		/// Gets or sets the diffrence cloud markup color as an integer.
		/// </summary>
		int MarkupColorInt { get; set; }

		/// <summary>
		/// Gets or sets the difference cloud markup fill color as an integer.
		/// </summary>
		int MarkupFillColorInt { get; set; }

		/// <summary>
		/// Gets or sets the difference cloud markup opacity as an integer.
		/// </summary>
		int MarkupLineOpacity { get; set; }
		/// <summary>
		/// Gets or sets the difference cloud markup fill opacity as an integer.
		/// </summary>
		int MarkupFillOpacity { get; set; }

		/// <summary>
		/// Gets or sets the difference cloud markup width as a float.
		/// </summary>
		float MarkupWidth { get; set; }

		/// <summary>
		/// Gets or sets whether the difference cloud markup should have a cloud shape.
		/// </summary>
		bool MarkupCloud { get; set; }
		/// <summary>
		/// Gets or sets whether the difference cloud markup should be locked.
		/// </summary>
		bool MarkupLock { get; set; }

		/// <summary>
		/// Gets or sets the difference cloud markup subject.
		/// </summary>
		string MarkupSubject { get; set; }
		/// <summary>
		/// Gets or sets the markup apply target.
		/// </summary>
		MarkupApplyEnu MarkupApply { get; set; }

		/// <summary>
		/// Gets or sets the markup apply target for batch operations.
		/// </summary>
		MarkupApplyEnu BatchMarkupApply { get; set; }

		/// <summary>
		/// Gets or sets whether to use a custom save path for the compare results instead of the default location.
		/// </summary>
		bool UseCustomSavePath { get; set; }

		/// <summary>
		/// Gets or sets the file path result of the compare engine when <see cref="UseCustomSavePath"/> is enabled.
		/// </summary>
		string CustomSavePath { get; set; }

		/// <summary>
		/// Gets or sets the suffix appended to the original filename when saving the compare document result.
		/// </summary>
		string FileSuffix { get; set; }

		/// <summary>
		/// Gets a value indicating if the preset is either the default hardcoded or Hardcoded High Production preset.
		/// </summary>
		bool IsHardcoded { get; }

		/// <summary>
		/// Generates a new deep copy of this preset instance.
		/// </summary>
		/// <returns>A deep copy of the preset.</returns>
		IComparisonSettingsModel Clone();

		/// <summary>
		/// Updates whether this preset differ compared to another preset.
		/// </summary>
		/// <param name="pOtherSettings">The other preset to compare against.</param>
		/// <returns>True if this preset is different than the other preset.</returns>
		bool UpdateModifiedStatus(IComparisonSettingsModel pOtherSettings);

		/// <summary>
		/// Gets the display name for the UI, including a modification indicator if unsaved changes exist.
		/// </summary>
		/// <returns>The display name as a string.</returns>
		string DisplayText { get; }
		/// <summary>
		/// Indicates if the prest is currently selected in the UI.
		/// </summary>
		bool IsActive { get; set; }
	}
}
