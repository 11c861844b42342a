namespace DradeZa.Tags
{
	/// <summary>
	/// Describes the type of tag value that will be stored in a <see cref="Tag"/>.
	/// </summary>
	public enum TagType
	{
		/// <summary>
		/// Text value.
		/// </summary>
		Text,
		/// <summary>
		/// Date/Time value.
		/// </summary>
		Date,
		/// <summary>
		/// Numeric value, supports ranges if <see cref="Tag.MaxValue"/> is set.
		/// </summary>
		Number,
		/// <summary>
		/// Represents an unknown or unsupported value type.
		/// </summary>
		Unknown,
	}
}
