/*
 * Defines the object the parser returns for the word null.
 */
namespace Mirilix.PostScript.PSTypes
{
	internal class PSNull : PSObject
	{
		public PSNull()
		{
		}
	}
}
