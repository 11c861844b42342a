/*
 * A dictionary type that inherits all its behaviour unchanged from PSDictionary.
 */
using Mirilix.PostScript.PSTypes;

namespace Mirilix.PostScript.Dictionaries
{
	internal class UserDict : PSDictionary
	{
		public UserDict() : base()
		{
		}
	}
}
