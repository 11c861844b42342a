using System;
using System.Drawing;
using Mirilix.Core.Graphics;
using Mirilix.Framework.DocComponents;
using Mirilix.Framework.Support.Annotations.RichText;
using DradeZa.Fonts.RichText;

namespace Mirilix.Framework.Support.Annotations.RichText
{
	/// <summary>
	/// Informs the RichTextEditor of the operational behavior of its container during editing.
	/// This methods act as call backs for the RichTextEditor.
	/// </summary>
	public interface IRichTextEditorContainer
	{
		/// <summary>
		/// Raised by the container, and the editor subscribes to it. Unsubscribe when editing ends,
		/// so that the container does not keep the editor alive.
		/// </summary>
		event RichTextEditor.RichTextHandler OnResize;

		BBRectangleF RectangleF
		{
			get;
		}

		Rectangle ScreenBounds
		{
			get;
		}

		void InvalidateRichText(bool pForCursor);
		void FocusJump();
		Point GetScreenPoint(Point pPoint);

		bool Locked
		{
			get;
		}

		bool ShowContextMenuProperties
		{
			get;
		}

		void ShowProperties();

		bool SupportCopy
		{
			get;
		}

		/// <summary>
		/// The text, rich-text copy and selection bounds are passed by ref, so the container may
		/// replace any of them. The bool result is returned alongside these changes.
		/// </summary>
		bool TransformText(bool pShift, bool pCtrl, ref string pText, ref IRichTextCopyItem pRichText, ref int pSelStart, ref int pSelEnd);

		/// <summary>
		/// The member name is kept with its spelling as declared. Implementers must match it
		/// exactly.
		/// </summary>
		bool SupporRichTextTransform
		{
			get;
		}

		void PostTransformText();
		BBColor SpellCheckColor
		{
			get;
		}

		IntPtr Handle
		{
			get;
		}

		bool Focused
		{
			get;
		}
	}
}
