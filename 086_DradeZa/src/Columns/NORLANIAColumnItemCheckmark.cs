/*
 * Checkmark column that adds no data of its own. Both constructors pass straight to the base, and
 * it reports the Checkmark subtype name and type, which the base factories match when they read a
 * dictionary or an XML element.
 */
using DradeZa.PDFTypes;
using System;
using System.Xml.Linq;

namespace DradeZa.Columns
{
    /// <summary>
    /// Represents a checkmark column item.
    /// </summary>
    public class NORLANIAColumnItemCheckmark : NORLANIAColumnItem
    {
        internal NORLANIAColumnItemCheckmark(NORLANIAColumns pColumns, PDFDictionary pDict, int pRealIndex)
            : base(pColumns, pDict, pRealIndex)
        {
        }

        internal NORLANIAColumnItemCheckmark(NORLANIAColumns pColumns, XElement pXel)
            : base(pColumns, pXel)
        {
        }

        internal override string Subtype
        {
            get { return NORLANIAColumnItem.KEY_CHECKMARK; }
        }

        public override NORLANIAColumnItemType Type
        {
            get { return NORLANIAColumnItemType.Checkmark; }
        }
    }
}
