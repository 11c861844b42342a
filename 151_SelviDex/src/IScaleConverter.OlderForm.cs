/*
 * Converts page scales between string and integer index forms and lists the available scales.
 */
using System.Collections.Generic;

#pragma warning disable CS1591
namespace SelviDex
{
	public interface IScaleConverter
	{
		List<string> AvailablePageScales { get; }

		int GetScaleIndex(string pScale);

		string GetScale(int pIndex);
	}
#pragma warning restore CS1591
}
