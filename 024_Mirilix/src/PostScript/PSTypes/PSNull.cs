/*
 * Represents the PostScript null object; all of its behaviour comes from PSObject.
 */
using Mirilix.PostScript;
using Mirilix.PostScript.Dictionaries;
using Mirilix.Fonts;

namespace Mirilix.PostScript.PSTypes
{
	public class PSNull : PSObject
	{
	}
}
