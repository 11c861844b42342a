/*
 * Holds only a choice of image set for the view; no source object, binding path, edit flag or
 * tooltip is passed to the base.
 */
namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class ImageDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        /// <summary>
        /// Picks which image set the view shows.
        /// </summary>
        public enum ImageType
        {
            Callout,
            Cloud,
        }

        public ImageDynamicPropertiesToolbarComponent(ImageType type)
            :base()
        {
            // Set once here and fixed for the life of the component.
            Type = type;
        }

        public ImageType Type { get; }
    }
}
