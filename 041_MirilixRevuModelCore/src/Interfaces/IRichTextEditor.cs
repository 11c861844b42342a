/*
 * A spell-checked rich text editor exposing lock state, bounds, and refresh, wrap and cursor
 * callbacks.
 */
using Mirilix.Core.Graphics;

namespace Mirilix.Revu.Model.Core.Interfaces
{
	public interface IRichTextEditor : ISpellCheckerForRichTextBox
	{
		bool Locked { get; }
		BBRectangleF Bounds { get; }

		void RefreshRequest();
		void DoTextChanged(object args);
		void ForceWordWrap();
		void DoCursorUpdated(bool pFromUserInteraction = true);
	}
}
