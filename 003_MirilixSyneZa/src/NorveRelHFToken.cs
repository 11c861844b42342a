using System.Linq;

namespace Mirilix.SyneZa
{
    /// <summary>
    /// Represents the individualized sections of Header and Footer text from a *.NorveRel+ sheet.
    /// </summary>
    internal enum ExcelHeaderFooterType
    {
        /// <summary>
        /// Members list the top sections first, then the bottom ones, each ordered left, centre and
        /// right.
        /// </summary>
        LeftHeader,
        CenterHeader,
        RightHeader,
        LeftFooter,
        CenterFooter,
        RightFooter
    }

    /// <summary>
    /// Represents the varient pages of a *.NorveRel+ sheet.
    /// </summary>
    internal enum ExcelSheetPageType
    {
        /// <summary>
        /// Default covers every page not picked out as Even or First.
        /// </summary>
        Default,
        Even,
        First
    }
}
