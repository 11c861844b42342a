namespace Mirilix.Revu.Model.Core.Interfaces
{
	/// <summary>
	/// Spell checking used by rich text editing.
	/// </summary>
	public interface ISpellCheckerForRichTextBox
	{
		void CheckSpelling();
		void CheckSpelling(int pSkipPosition);	//this position, in RichText coordinates, will not be spell checked.
		void ClearSpellingWords();
	}
}
