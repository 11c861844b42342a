/*
 * Describes one comparison between an A and a B page-range item, with a separate list of manual
 * alignment points for each side. The settable AbortedCompare, TotalMarkups, DifferenceDoc and
 * DocsToAnnotate members let the comparison write its outcome back onto the item.
 */
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa;

namespace Mirilix.Windows.Dialogs.CompareDocuments
{
    public interface ICompareDocsItem
    {
        System.Collections.Generic.List<Mirilix.Core.Graphics.BBPointF> ManualAlignPointsA { get; set; }
        System.Collections.Generic.List<Mirilix.Core.Graphics.BBPointF> ManualAlignPointsB { get; set; }
        DradeZa.IPageRangeDocItem SubDocItemA { get; set; }
        DradeZa.IPageRangeDocItem SubDocItemB { get; set; }
        bool AbortedCompare { get; set; }
        int TotalMarkups { get; set; }
        DradeZa.Document DifferenceDoc { get; set; }
        System.Collections.Generic.List<Document> DocsToAnnotate { get; set; }
    }
    /// <summary>
    /// Four compass directions in clockwise order from North, with values 0 to 3.
    /// </summary>
    public enum DirectionsEnu
    {
        North,
        East,
        South,
        West
    }
}
