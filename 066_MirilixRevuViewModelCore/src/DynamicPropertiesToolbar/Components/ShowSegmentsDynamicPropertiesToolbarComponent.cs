namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// Toggle for showing a measurement's segment lengths. With a slope path (area measurements)
    /// the toggle is enabled through the slope as well as the edit right.
    /// </summary>
    public class ShowSegmentsDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public ShowSegmentsDynamicPropertiesToolbarComponent(object subject, string showSegmentsButtonBindingPath, string isEditableBindingPath, string slopePickerBindingPath, string tooltipText = null)
            : base(subject, showSegmentsButtonBindingPath, isEditableBindingPath, tooltipText)
        {
            SlopePath = slopePickerBindingPath;
        }

        public string SlopePath { get; }
    }
}
