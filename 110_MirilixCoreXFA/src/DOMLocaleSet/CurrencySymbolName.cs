/*
 * Currency symbol naming; the underscore in _decimal is needed because decimal is a C# keyword.
 */
namespace Mirilix.Core.XFA.DOMLocaleSet
{
	public enum CurrencySymbolName { symbol, isoname, _decimal }
}
