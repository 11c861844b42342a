namespace DradeZa.Tags
{
	/// <summary>
	/// Predefined common tags found in the PDF tag schema.
	/// </summary>
	public enum TagId
	{
		/// <summary>
		/// Custom is pinned to 0, so a default TagId is Custom. The members after it number upward
		/// by declaration order, so reordering renumbers any stored value.
		/// </summary>
		Custom = 0,
		SheetNumber,
		SheetName,
		SheetType,
		FloorOrLevel,
		DrawingDate,
		DrawnBy,
		Discipline,

		IssueDate,
		IssuedBy,
		IssueDescription,
		WasIssued,

		RevisionNumber,
		RevisionDescription,
		RevisionDate,

		WorkPack,

		ProjectNumber,
		ProjectDescription,

		DrawingType,
		Series,

		Unknown,
	}
}
