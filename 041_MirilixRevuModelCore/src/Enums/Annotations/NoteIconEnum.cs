/*
 * Names note icons; Checkmark, Check, Checked and CheckMark are four separate members with
 * distinct values.
 */
namespace Mirilix.Revu.Model.Core.Enums.Annotations
{
	public enum NoteIconEnum
	{
		Checkmark,
		Circle,
		Comment,
		Cross,
		Help,
		Insert,
		Key,
		NewParagraph,
		Note,
		Paragraph,
		RightArrow,
		RightPointer,
		Star,
		UpArrow,
		UpLeftArrow,
		Unknown,
		Check,
		Checked,
		CheckMark,
		CrossHairs,
		Expansion
	}
}
