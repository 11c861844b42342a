/*
 * Number pattern kinds numeric, currency and percent, numbered 0 to 2.
 */
namespace Mirilix.Core.XFA.DOMLocaleSet
{
	public enum NumberNameFormat { numeric, currency, percent }
}
