/*
 * Exposes a text note annotation's color, opacity and icon as editable properties. Each setter
 * skips a value equal to the current one; otherwise it wraps the single write in StartEdit and
 * EndEdit, so the change runs inside one edit batch of the document. The icon is stored on the
 * annotation as a name string and is translated to and from NoteIconEnum by two private lookup
 * methods.
 */
using System;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
	public class PDFAnnotationNoteModel : PDFAnnotationMarkupModel, IAnnotationNoteModel
	{
		public PDFAnnotationNoteModel(AnnotationText pAnnotationText) : base(pAnnotationText)
		{
			this._annotation = pAnnotationText;
		}

		/// <summary>
		/// Typed view of the shared _annotation field; it re-reads the field on every access, so it
		/// follows a rebind made by ReSyncModel.
		/// </summary>
		private AnnotationText Annotation => _annotation as AnnotationText;

		public BBColor Color
		{
			get { return Annotation.Color; }
			set
			{
				// Assigning the current color opens no edit batch and raises no change
				// notification.
				if (!Equals(value, Color))
				{
					StartEdit();
					Annotation.Color = value;
					EndEdit();
				}
			}
		}

		public float Opacity
		{
			get { return Annotation.Opacity; }
			set
			{
				// Comparison is exact, so setting 0.5 when the opacity is already 0.5 does
				// nothing, while 0.5 to 0.51 starts a full edit.
				if (!Equals(value, Opacity))
				{
					StartEdit();
					Annotation.Opacity = value;
					EndEdit();
				}
			}
		}

		public NoteIconEnum Icon
		{
			// A name missing from the lookup, including a null name, reads back as Unknown.
			get => IconStringToEnum(Annotation.Name);
			set
			{
				var icon = IconEnumToString(value);
				// An enum value with no icon name, such as Unknown, leaves the annotation
				// untouched.
				if (icon == null) return;
				// This comparison is ordinal and case-sensitive, so a stored "check" is replaced
				// by "Check".
				if (!string.Equals(Annotation.Name, icon))
				{
					StartEdit();
					Annotation.Name = icon;
					EndEdit();
				}
			}
		}

		/// <summary>
		/// Matching is exact and case-sensitive: "Check" gives Checkmark, but "check" gives
		/// Unknown.
		/// </summary>
		private NoteIconEnum IconStringToEnum(string icon)
		{
			if (string.Equals(icon, "Check")) return NoteIconEnum.Checkmark;
			if (string.Equals(icon, "Circle")) return NoteIconEnum.Circle;
			if (string.Equals(icon, "Comment")) return NoteIconEnum.Comment;
			if (string.Equals(icon, "Cross")) return NoteIconEnum.Cross;
			if (string.Equals(icon, "Help")) return NoteIconEnum.Help;
			if (string.Equals(icon, "Insert")) return NoteIconEnum.Insert;
			if (string.Equals(icon, "Key")) return NoteIconEnum.Key;
			if (string.Equals(icon, "NewParagraph")) return NoteIconEnum.NewParagraph;
			if (string.Equals(icon, "Note")) return NoteIconEnum.Note;
			if (string.Equals(icon, "Paragraph")) return NoteIconEnum.Paragraph;
			if (string.Equals(icon, "RightArrow")) return NoteIconEnum.RightArrow;
			if (string.Equals(icon, "RightPointer")) return NoteIconEnum.RightPointer;
			if (string.Equals(icon, "Star")) return NoteIconEnum.Star;
			if (string.Equals(icon, "UpArrow")) return NoteIconEnum.UpArrow;
			if (string.Equals(icon, "UpLeftArrow")) return NoteIconEnum.UpLeftArrow;
			return NoteIconEnum.Unknown;
		}

		/// <summary>
		/// This is the inverse of IconStringToEnum for the fifteen named icons, so writing an icon
		/// and then reading it returns the same enum value.
		/// </summary>
		private string IconEnumToString(NoteIconEnum enu)
		{
			switch (enu)
			{
				case NoteIconEnum.Checkmark:
					return "Check";
				case NoteIconEnum.Circle:
					return "Circle";
				case NoteIconEnum.Comment:
					return "Comment";
				case NoteIconEnum.Cross:
					return "Cross";
				case NoteIconEnum.Help:
					return "Help";
				case NoteIconEnum.Insert:
					return "Insert";
				case NoteIconEnum.Key:
					return "Key";
				case NoteIconEnum.NewParagraph:
					return "NewParagraph";
				case NoteIconEnum.Note:
					return "Note";
				case NoteIconEnum.Paragraph:
					return "Paragraph";
				case NoteIconEnum.RightArrow:
					return "RightArrow";
				case NoteIconEnum.RightPointer:
					return "RightPointer";
				case NoteIconEnum.Star:
					return "Star";
				case NoteIconEnum.UpArrow:
					return "UpArrow";
				case NoteIconEnum.UpLeftArrow:
					return "UpLeftArrow";
				default:
					return null;
			}
		}

		public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Note;
	}
}
