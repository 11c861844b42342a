using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using System.ComponentModel;

namespace Mirilix.Revu.Model.Core.Interfaces
{
	/// <summary>
	/// Holds parameters used in the creation of measurements.
	/// </summary>
	public interface IMeasurementCreationContextModel : INotifyPropertyChanged
	{
		/// <summary>
		/// Gets or sets a value indicating whether [show measurement tools].
		/// </summary>
		/// <value>
		///   <c>true</c> if [show measurement tools]; otherwise, <c>false</c>.
		/// </value>
		bool ShowMeasurementTools { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [snap orthogonal].
		/// </summary>
		/// <value>
		///   <c>true</c> if [snap orthogonal]; otherwise, <c>false</c>.
		/// </value>
		bool SnapOrthogonal { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [snap to content].
		/// </summary>
		/// <value>
		///   <c>true</c> if [snap to content]; otherwise, <c>false</c>.
		/// </value>
		bool SnapToContent { get; set; }

		/// <summary>
		/// Gets a value indicating whether [snap to content editable].
		/// </summary>
		/// <value>
		/// <c>true</c> if [snap to content editable]; otherwise, <c>false</c>.
		/// </value>
		bool SnapToContentEditable { get; }

		/// <summary>
		/// Gets or sets a value indicating whether [highlight viewports].
		/// </summary>
		/// <value>
		///   <c>true</c> if [highlight viewports]; otherwise, <c>false</c>.
		/// </value>
		bool HighlightViewports { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [user wants annotation].
		/// </summary>
		/// <value>
		///   <c>true</c> if [user wants annotation]; otherwise, <c>false</c>.
		/// </value>
		bool UserWantsAnnotation { get; set; }

		/// <summary>
		/// Gets a value indicating whether [make annotation].
		/// </summary>
		/// <value>
		///   <c>true</c> if [make annotation]; otherwise, <c>false</c>.
		/// </value>
		bool MakeAnnotation { get; }

		/// <summary>
		/// Gets a value indicating whether [allow make annotation].
		/// </summary>
		/// <value>
		/// <c>true</c> if [allow make annotation]; otherwise, <c>false</c>.
		/// </value>
		bool AllowMakeAnnotation { get; }

		/// <summary>
		/// Gets or sets the type of the radius.
		/// </summary>
		/// <value>
		/// The type of the radius.
		/// </value>
		RadiusTypeEnum RadiusType { get; set; }

		/// <summary>
		/// Gets or sets the subject.
		/// </summary>
		/// <value>
		/// The subject.
		/// </value>
		string Subject { get; set; }

		/// <summary>
		/// Gets or sets the label.
		/// </summary>
		/// <value>
		/// The label.
		/// </value>
		string Label { get; set; }

		/// <summary>
		/// Gets or sets the last used measurement key.
		/// </summary>
		/// <value>
		/// The last used measurement key.
		/// </value>
		string LastUsedMeasurementKey { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [use subject].
		/// </summary>
		/// <value>
		///   <c>true</c> if [use subject]; otherwise, <c>false</c>.
		/// </value>
		bool UseSubject { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [use label].
		/// </summary>
		/// <value>
		///   <c>true</c> if [use label]; otherwise, <c>false</c>.
		/// </value>
		bool UseLabel { get; set; }

		/// <summary>
		/// Registers this instance with the supplied <see cref="IPreferenceManagerBase"/>.
		/// </summary>
		/// <param name="preferenceManager">The preference manager.</param>
		void RegisterPreferences(IPreferenceManagerBase preferenceManager);
	}
}
