/*
 * Wraps a SheetVersionsDataSource in a toolbar component titled with the translated open-version
 * string. The data source is both passed to the base and kept in a typed property, alongside the
 * caller-supplied items path and opened-item display path.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class StudioProjectDrawingVersionsDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public StudioProjectDrawingVersionsDynamicPropertiesToolbarComponent(SheetVersionsDataSource dataSource, string itemsPath, string openedItemPath)
            : base(dataSource, null, null, CoreLoc.Translated.StrOpenVersion)
        {
            SheetVersionsDataSource = dataSource;
            ItemsPath = itemsPath;
            OpenedItemDisplayPath = openedItemPath;
        }

        public SheetVersionsDataSource SheetVersionsDataSource { get; }
        public string ItemsPath { get; }
        public string OpenedItemDisplayPath { get; }
    }
}
