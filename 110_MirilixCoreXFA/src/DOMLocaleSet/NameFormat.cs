/*
 * Four name lengths, Med, Full, Long and Short, numbered 0 to 3 in that order.
 */
namespace Mirilix.Core.XFA.DOMLocaleSet
{
	public enum NameFormat { Med, Full, Long, Short }
}
