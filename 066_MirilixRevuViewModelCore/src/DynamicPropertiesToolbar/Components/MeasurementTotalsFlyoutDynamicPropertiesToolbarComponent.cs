/*
 * A flyout component for measurement totals. It stores the totals view model and passes the
 * remaining arguments to the base.
 */
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class MeasurementTotalsFlyoutDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public MeasurementTotalsFlyoutDynamicPropertiesToolbarComponent(object sourceObject, string canEditPath, IMeasurementTotalsViewModel measureTotals, string tooltipText) : base(sourceObject, canEditPath: canEditPath, tooltipText: tooltipText)
        {
            // Stored as given, with no null check; the composite totals component supplies it.
            MeasurementTotals = measureTotals;
        }

        public IMeasurementTotalsViewModel MeasurementTotals { get; }
    }
}
