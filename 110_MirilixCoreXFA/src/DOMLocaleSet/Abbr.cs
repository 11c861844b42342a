/*
 * Abbr has two members, Zero and One, whose underlying values are also 0 and 1.
 */
namespace Mirilix.Core.XFA.DOMLocaleSet
{
	public enum Abbr{ Zero, One }
}
