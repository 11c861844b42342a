using Mirilix.Core.Graphics;
using DradeZa.Comments.RichText;
using DradeZa.Fonts.Type1.Standard14;
using Mirilix.Types.Core.Enums;
using System.Collections.Generic;

namespace DradeZa.Fonts.RichText
{
	/// <summary>
	/// This interface represents the copy item used for copying RTF.
	/// Reference the documentation of <see cref="RichTextCopyData.cs"/>
	/// </summary>
	public interface IRichTextCopyItem
	{
		/// <summary>
		/// The text is split into groups, and each group carries its own styling.
		/// </summary>
		int TextLength { get; }
		List<IRichTextCopyItemItem> Groups { get; }
		bool IsSpaceChar { get; }

		void AddGroup(IRichTextCopyItemItem group);
		string GetText();
		string GetRTF();
		/// <summary>
		/// Called to add additional RTF copy data to this object.
		/// </summary>
		void AddRTF(string rtf);
	}

	/// <summary>
	/// Represents a single copy item in the RTF editor
	/// </summary>
	public interface IRichTextCopyItemItem
	{
		string Text { get; set; }
		/// <summary>
		/// Style names map to their values as strings, kept beside the typed properties.
		/// </summary>
		Dictionary<string, string> Styles { get; set; }
		HorizontalAlignmentEnum Alignment { get; set; }
		string FontFamily { get; set; }
		string FontStretch { get; set; }
		Standard14.FontStyleEnu FontStyle { get; set; }
		bool Strikethrough { get; set; }
		bool Superscript { get; set; }
		bool Subscript { get; set; }
		bool Underline { get; set; }
		BBColor TextColor { get; set; }
		float TextSize { get; set; }

		string AlignmentToString(HorizontalAlignmentEnum pAlignment);
		/// <summary>
		/// Turns an alignment string back into an enum value, as the reverse of AlignmentToString.
		/// </summary>
		bool TryParseAlignment(string pValue, out HorizontalAlignmentEnum pAlignment);
	}
}
