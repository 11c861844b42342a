/*
 * Defines five public string constants; instances carry no state, as the only constructor is
 * empty.
 */
namespace Mirilix.Revu.Model.Core.Keys
{
	public class AutoCompleteManagerKeys
	{
		public const string KEY_SUBJECT = "Subject";
		public const string KEY_AUTHOR = "Author";
		public const string KEY_LABEL = "Label";
		public const string KEY_SEARCH = "Search";
		public const string KEY_EMAIL = "Email";

		public AutoCompleteManagerKeys() { }
	}
}
