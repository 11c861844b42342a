using System.Collections.Generic;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The subject and layer flyout of a legend, which also picks the pages the legend reads its
    /// markups from: all pages, the current page or custom pages.
    /// </summary>
    public class SubjectSourcePagesLayerDynamicPropertiesToolbarComonent : SubjectLayerFlyoutDynamicPropertiesToolbarComponent
    {
        public SubjectSourcePagesLayerDynamicPropertiesToolbarComonent(object sourceObject, string canEditPath, string tooltipText,
            LayersDataSource layersDataSourceObject, ICreateNewLayerDialogViewModel createNewLayerDialogViewModel, FlyoutImageType imageType,
            string subjectPath, string pageRangeTypePath, string customPagesPath, string layerPath, string layersDataSourcePath,
            bool canAddToToolChest, bool canSelectLayer, bool canAddNewLayer)
            : base(sourceObject, canEditPath, tooltipText, layersDataSourceObject, createNewLayerDialogViewModel, imageType, subjectPath, layerPath,
                   layersDataSourcePath, canAddToToolChest, canSelectLayer, canAddNewLayer)
        {
            PageRangeTypePath = pageRangeTypePath;
            CustomPagesPath = customPagesPath;
        }

        public string PageRangeTypePath { get; }

        public string CustomPagesPath { get; }

        /// <summary>
        /// The page ranges offered, in the order they appear in the picker.
        /// </summary>
        public IEnumerable<PageRangeFlags> PageRangeItemsSource { get; } = new[] { PageRangeFlags.All, PageRangeFlags.Current, PageRangeFlags.Custom };
    }
}
