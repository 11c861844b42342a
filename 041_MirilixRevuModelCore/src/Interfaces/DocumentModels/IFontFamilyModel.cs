/*
 * Groups one family's font items, indexed, enumerable and comparable for sorting; Lookup picks an
 * item by italic and bold flags, and CheckSupportedStyles reports available style combinations.
 */
using Mirilix.Fonts;
using System;
using System.Collections.Generic;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
	public interface IFontFamilyModel : IComparable<IFontFamilyModel>, IEnumerable<IFontItem>
    {
		IFontItem this[int pIndex] { get; }
		string FamilyName { get; }
		int Count { get; }

		void CheckSupportedStyles(out bool pItalic, out bool pBold, out bool pBoldItalic);

		void Add(IFontItem pFontItem);
		bool Contains(IFontItem pFontItem);

		bool Equals(object obj);

		int GetHashCode();

		IFontItem Lookup(bool pItalic, bool pBold);
		string ToString();
    }
}
