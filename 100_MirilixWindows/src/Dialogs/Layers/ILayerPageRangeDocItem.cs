/*
 * Extends an aligned page-range item with the properties a layer needs: type, name, background
 * color, blend mode and opacity.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa;
using Mirilix.Windows.Dialogs.PagesManagement.InsertFiles;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.Dialogs.Layers
{
    public interface ILayerPageRangeDocItem : IPageRangeAlignedDocItem
    {
        DocumentLayerItem.LayerTypeEnum LayerType { get; }
        string LayerName { get; }
        BBColor BackgroundColor { get; }
        GraphicsUtil.BlendModeEnum BlendMode { get; }
        float Opacity { get; }
        /// <summary>
        /// Takes the base item, the source document and both a base and a target page index, so the
        /// matrix is built relative to the base item's page rather than in isolation.
        /// </summary>
        BBMatrix BuildTransform(ILayerPageRangeDocItem pBaseDLI, Document pSourceDocument, int pBasePageIndex, int pPageIndex, bool pAddToActivePage, bool pPreview);
    }
}
