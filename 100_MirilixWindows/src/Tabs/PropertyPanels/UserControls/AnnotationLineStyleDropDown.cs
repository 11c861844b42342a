/*
 * Combo box of line styles for the panel's active annotation, filled and refreshed by the
 * application's LineSetManager. A picked entry is handled by kind: the manage entry opens the
 * line-set dialog, other text entries move the selection on, and a missing-set entry redraws the
 * panel. A real style is tracked, announced through OnLineStyleChosen and pushed with
 * PropertyPanel.UpdateAnnotation. The load-state field is threaded through each RefreshLineStyles
 * call and reset by ResetLineState. RefreshSizeDisplay shows the cloud size and invert controls
 * only while the built-in Cloud style is selected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Line;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Helpers;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Mirilix.Windows.Tabs.PropertyPanels.Line;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.Tabs.PropertyPanels.UserControls
{
    using AnnotationPropertyPanel = Mirilix.Redline.DockTabs.PropertyPanels.AnnotationPropertyPanel;
    using Dependencies = Mirilix.Core.Utilities.Dependencies;
    using Redline = Mirilix.Framework.Redline;

    public class AnnotationLineStyleDropDown : ComboBoxTallItems, ILineStyleContainer
    {
        /// <summary>
        /// Load state kept for LineSetManager; it starts at None and is updated by reference on
        /// each refresh.
        /// </summary>
        private LineSetManager.LineSetLoadState m_eLineState;
        protected readonly IEntitlementService _entitlementService;

        #region Public Properties
        public IAnnotationPropertyPanel PropertyPanel { get; set; }
        #endregion

        #region Public Events
        public event Action<ILineStyle> OnLineStyleChosen;
        #endregion

        #region Constructors

        public AnnotationLineStyleDropDown()
        {
            m_eLineState = LineSetManager.LineSetLoadState.None;
            DropDownStyle = ComboBoxStyle.DropDownList;
            FormattingEnabled = true;
            ItemSizeFactor = 1;
            SelectedIndexChanged += new EventHandler(comboBoxLineStyle_SelectedIndexChanged);
            LineSetManager.InitializeCombo(this);
            _entitlementService = Dependencies.UtilitiesFactory.Worker.GetEntitlementService();
        }

        #endregion

        #region Public Functions

        public void ResetLineState()
        {
            m_eLineState = LineSetManager.LineSetLoadState.None;
        }

        /// <summary>
        /// True only when the selected item wraps a built-in style whose key is Cloud. Custom
        /// styles, other items and no selection all give false.
        /// </summary>
        public bool CloudSizeVisible
        {
            get
            {
                {
                    if (SelectedItem is LineStyleItem2 eItem)
                    {
                        if (eItem.LineStyle is LineStyleBuiltIn eStyle)
                        {
                            return eStyle.Key == "Cloud";
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Returns null when the selected style is not a built-in one.
        /// </summary>
        public LineStyleBuiltIn SelectedLineStyle
        {
            get { return (SelectedItem as LineStyleItem2).LineStyle as LineStyleBuiltIn; }
        }

        /// <summary>
        /// With no selection, the annotation's line style is left as it is.
        /// </summary>
        public void UpdateAnnotationData(AnnotationMarkup ann)
        {
            if (SelectedItem != null)
                ann.SetLineStyle((SelectedItem as LineStyleItem2).LineStyle);
        }

        /// <summary>
        /// The single annotation is wrapped in a one-item list, and m_eLineState is passed by
        /// reference so the manager can carry its load state between calls.
        /// </summary>
        public void RefreshDisplay(BBLabel labelLineStyle, Annotation annShape, AnnotationPropertyPanel.RefreshEnabledStatusEnu enabledStatus)
        {
            Revu.Application.LineSetManager.RefreshLineStyles(this, labelLineStyle, new List<Annotation> { annShape }, annShape.SupportedProperties, ref m_eLineState, enabledStatus, string.Empty);
        }
        
        public void RefreshSizeDisplay(BBLabel labelCloudSize, AnnotationCloudSizeNumericUpDown cloudSize, AnnotationCloudInvertCheckbox cloudInvert, AnnotationMarkup annShape)
        {
            bool isVisible = CloudSizeVisible;
            labelCloudSize.Visible = isVisible;
            cloudSize.Visible = isVisible;
            cloudInvert.Visible = isVisible;
            // Values are loaded only when the controls are visible. The size box, the invert box
            // and the label are each enabled only while the Collaboration.MarkupProperties feature
            // is on, with the feature checked separately for each one.
            if (isVisible)
            {
                cloudSize.ActiveLineStyle = (SelectedItem as LineStyleItem2);
                cloudSize.Value = (decimal)(annShape.BorderEffectIntensity);
                cloudSize.Enabled = _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
                cloudInvert.ActiveLineStyle = (SelectedItem as LineStyleItem2);
                cloudInvert.Checked = annShape.BorderEffectInverted;
                cloudInvert.Enabled = _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
                labelCloudSize.Enabled = _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
            }
        }
        #endregion

        #region Event Handlers

        private void comboBoxLineStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Guard against wiping out a lineset with the empty 
            //set from the loading display.
            if (PropertyPanel.IsLoading)
                return;

            var item = SelectedItem as LineStyleItem2;
            //Rather than storing a global list of index, simply dig up the item from the current collection.
            var index = Items.IndexOf(item);
            var obj = item.LineStyleObj;
            // Text entries never reach UpdateAnnotation, because every branch here returns.
            if (obj is String)
            {
                //"Manage Line Sets..." option
                if (item.Type == LineStyleItem2.StringTypeEnu.Manage)
                {
                    // The panel is refreshed before the dialog opens. After the dialog closes, the
                    // manager refreshes the combo whether or not the dialog was shown.
                    PropertyPanel.RefreshDisplay();

                    if (item.IsEnabled)
                    {
                        using (DialogManageLineSets dlg = new DialogManageLineSets(Revu.Application.LineSetManager, Redline.Core))
                            dlg.ShowDialog(Redline.Core.ParentWindow);
                    }
                    //Refresh the combo-box
                    Revu.Application.LineSetManager.RefreshDisplay();
                }
                else
                {
                    // Any other text entry moves the selection to the next item, which raises this
                    // handler again for that item.
                    SelectedIndex = SelectedIndex + 1;
                }
                return;
            }
            // A missing line-set entry only refreshes the panel and changes no annotation data.
            if (obj is ALineSet.LineSetMissingItem)
            {
                PropertyPanel.RefreshDisplay();
                return;
            }
            // Analytics records only built-in or custom styles; other objects still go on to the
            // event and the update.
            if (obj is LineStyleBuiltIn || obj is LineStyleCustom)
            {
                AnalyticsHelpers.TrackLineStyle(item, PropertyPanel.ActiveAnnotation, "ChangedMarkupLineStyle");
            }

            // Listeners get null when the object is not an ILineStyle, and they run before the
            // panel updates the annotation.
            OnLineStyleChosen?.Invoke(obj as ILineStyle);

            PropertyPanel.UpdateAnnotation();
        }

        #endregion

    }
}
