namespace DradeZa.OptionalContent
{
	/// <summary>
	/// Represents an action the user is taking in UI.
	/// Representation of the raw values in JS
	/// </summary>
	public enum OCEventTypeEnum
	{
		/// <summary>
		/// User clicks View or Markups tab
		/// </summary>
		View,

		/// <summary>
		/// User invokes Print API
		/// </summary>
		Print,

		/// <summary>
		/// User clicks save a copy as, or publish copy as
		/// 
		/// </summary>
		Export,
	}
}
