/*
 * A numeric up/down component for line thickness. Its maximum depends on whether the
 * "Collaboration.MarkupProperties" feature is enabled, and it follows later entitlement changes by
 * resetting MaximumValue.
 */
using System;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class LineThicknessDynamicProperitesToolbarComponent : NumUpDownDynamicPropertiesToolbarComponent
    {
        private static IEntitlementService EntitlementService
        {
            get { return UtilitiesFactory.Worker.GetEntitlementService(); }
        }        
        
        /// <summary>
        /// Read again on each access: 100.0m when the feature is enabled, otherwise 1.0m.
        /// </summary>
        private static decimal _maxValue
        {
            get { return EntitlementService.IsFeatureEnabled("Collaboration.MarkupProperties") ? 100.0m : 1.0m; }
        }

        /// <summary>
        /// The maximum passed to the base is whatever _maxValue returns at construction time. The
        /// doubled braces produce the literal "{0}", followed by a space and the regional StrPt
        /// text.
        /// </summary>
        public LineThicknessDynamicProperitesToolbarComponent(object sourceObject, string bindingPath, string canEditPath, string tooltipText, ITransactionManager transactionManager)
            : base(sourceObject, bindingPath, canEditPath, tooltipText, 
                   0m, _maxValue, .25, false, 2, transactionManager, 
                   $"{{0}} {CoreLoc.Regional.StrPt}", 1)
        {
            EntitlementService.EntitlementChanged += EntitlementServiceOnEntitlementChanged;
        }

        /// <summary>
        /// Runs on each EntitlementChanged event, so enabling the feature later raises the maximum
        /// from 1.0 to 100.0.
        /// </summary>
        private void EntitlementServiceOnEntitlementChanged(object sender, System.EventArgs e)
        {
            MaximumValue = _maxValue;
        }
    }
}
