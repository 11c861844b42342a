/*
 * Number symbol names Decimal, Grouping, Percent, Minus and Zero, numbered 0 to 4.
 */
using System;

namespace Mirilix.Core.XFA.DOMLocaleSet
{
	public enum NumberSymbolName{Decimal, Grouping, Percent, Minus, Zero}
}
