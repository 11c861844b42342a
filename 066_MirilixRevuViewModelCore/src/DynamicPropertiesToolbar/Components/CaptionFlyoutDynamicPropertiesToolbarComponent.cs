/*
 * Describes a caption flyout for the properties toolbar. It has no single binding path; instead it
 * stores one path for whether a caption is shown, one path for the caption types, and a
 * CaptionOptionsDataSource object.
 */
using Mirilix.Revu.ViewModel.Core.Measurements.Captions;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class CaptionFlyoutDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        /// <summary>
        /// The base call fixes bindingPath to null, so code that reads BindingPath gets null for
        /// this component.
        /// </summary>
        public CaptionFlyoutDynamicPropertiesToolbarComponent(object sourceObject,
                                                              string canEditPath,
                                                              string tooltipText,
                                                              string showCaptionPath,
                                                              CaptionOptionsDataSource captionOptionsDataSource,
                                                              string captionTypesPath) : 
            base(sourceObject, null, canEditPath, tooltipText)
        {
            ShowCaptionPath = showCaptionPath;
            CaptionTypesPath = captionTypesPath;
            CaptionDataSource = captionOptionsDataSource;
        }

        public string ShowCaptionPath { get; }

        public string CaptionTypesPath { get; }

        public CaptionOptionsDataSource CaptionDataSource { get; }
            
    }
}
