/*
 * Categories are bit flags, each a separate power of two, so they combine with OR; date with time
 * gives 17.
 */
using System;
namespace Mirilix.Core.XFA.Localization
{
	[Flags]
	enum PictureClauseCategories
	{
		date=1,
		null_category=2,
		num=4 ,
		text=8 ,
		time=16,
		zero=32
	}
}
