/*
 * Callback type that receives one AFontItem and returns nothing.
 */
using DradeZa.Fonts.Cache.FontItem;

namespace DradeZa;

public delegate void HandlerAFontItem(AFontItem pFontItem);
