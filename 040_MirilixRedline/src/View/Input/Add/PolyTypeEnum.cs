/*
 * Picks the kind of multi-point shape being added: line, polygon or cloud.
 */
using DradeZa;
using DradeZa.Annotations;
using static DradeZa.Pages;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;


namespace Mirilix.Redline.View.Input.Add {
    public enum PolyTypeEnum {
        Line,
        Polygon,
        Cloud,
    }
}
