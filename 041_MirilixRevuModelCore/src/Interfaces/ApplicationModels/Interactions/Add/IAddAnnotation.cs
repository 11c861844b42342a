namespace Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add
{
	/// <summary>
	/// Builds the temporary annotation that is shown while the user is adding one.
	/// </summary>
	public interface IAddAnnotation
	{
		void BuildTempAnnotation();

		/// <summary>
		/// Indicate to the UI whether PDProperties should be shown when this is the active interaction.
		/// </summary>
		bool ShowTempAnnotationInProperties { get; }
	}
}
