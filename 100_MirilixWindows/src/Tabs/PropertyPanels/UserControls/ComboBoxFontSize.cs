using System;
using System.Globalization;
using System.Windows.Forms;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Support.Annotations.RichText;
using Mirilix.Windows.UI.WinForms.Controls;
using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Elements;

namespace Mirilix.Windows.Tabs.PropertyPanels.UserControls
{
    using Redline = Mirilix.Framework.Redline;
    using AnnotationPropertyPanel = Mirilix.Redline.DockTabs.PropertyPanels.AnnotationPropertyPanel;

    /// <summary>
    /// The font size box of the property panels: one of the supported sizes is picked, or a size is
    /// typed (numbers only) and taken with Enter or on leaving the box. A size below 1 becomes 8
    /// and one above 144 becomes 144. The size taken is reported through FontSizeUpdated, except
    /// while the panel fills its controls or when markup properties are not licensed.
    /// </summary>
    public class ComboBoxFontSize : BBDropDown
    {
        private const float MIN_FONT_SIZE = 1f;
        private const float MAX_FONT_SIZE = 144f;
        private const float SMALL_FONT_SIZE_REPLACEMENT = 8f;

        private bool m_bTakingOnEnter;

        public IAnnotationPropertyPanel PropertyPanel { get; set; }

        public IEntitlementService EntitlementService { get; set; }

        /// <summary>
        /// Raised with the size taken; the box's text is then that size.
        /// </summary>
        public event Action<float> FontSizeUpdated;

        public ComboBoxFontSize()
        {
            Items.AddRange(Mirilix.Framework.Constants.SUPPORTED_FONT_SIZES);
        }

        /// <summary>
        /// Shows the size of the editor's selection (a queued size first), or the markup's default
        /// size when no editor is active; mixed sizes and auto-sized text show a blank box. The box
        /// is enabled only when the panel is (status None), the markup has a font size and its text
        /// is not auto-sized; the optional auto-size check box shows and, outside editing, offers
        /// the markup's auto-size.
        /// </summary>
        public void RefreshFontSize(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, CheckBox pCheckBoxAutoSize, AnnotationPropertyPanel.RefreshEnabledStatusEnu pRefreshEnabled)
        {
            bool active = false;
            float selectedFontSize = 0;
            bool autoSize = false;

            if (pAnnMarkup.SupportedProperties.HasFlag(AnnotationPropertyEnu.AutoFontSize))
            {
                if (pCheckBoxAutoSize != null)
                    pCheckBoxAutoSize.Enabled = pRefreshEnabled == AnnotationPropertyPanel.RefreshEnabledStatusEnu.None && pRichTextEditor == null;

                autoSize = (pAnnMarkup as AnnotationFreeText)?.AutosizeText ?? false;
            }
            else if (pCheckBoxAutoSize != null)
            {
                pCheckBoxAutoSize.Enabled = false;
            }

            if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.FontSize) == AnnotationPropertyEnu.FontSize)
            {
                Enabled = pRefreshEnabled == AnnotationPropertyPanel.RefreshEnabledStatusEnu.None && !autoSize;

                if (pRichTextEditor != null)
                {
                    object val;
                    if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.FontSize, out val))
                    {
                        selectedFontSize = (float)val;
                    }
                    else
                    {
                        foreach (AElement element in pRichTextEditor.ActiveElements)
                        {
                            float fontSize = element.FontSize;
                            if (!active)
                            {
                                selectedFontSize = fontSize;
                                active = true;
                            }
                            else if (fontSize != selectedFontSize)
                            {
                                selectedFontSize = 0;
                                break;
                            }
                        }
                    }

                    if (!pRichTextEditor.RichText.SupportRichText)
                        Enabled = false;
                }
                else
                {
                    selectedFontSize = autoSize ? 0 : pAnnMarkup.RichText.DefaultFontSize;
                }

                if (pCheckBoxAutoSize != null)
                    pCheckBoxAutoSize.Checked = autoSize;
            }
            else
            {
                if (pCheckBoxAutoSize != null)
                    pCheckBoxAutoSize.Checked = false;
                Enabled = false;
                selectedFontSize = 12;
            }

            if (selectedFontSize < 1)
                Text = "";
            else if (BBMath.IsZero(selectedFontSize - (float)Math.Round(selectedFontSize)))
                Text = selectedFontSize.ToString("0");
            else
                Text = selectedFontSize.ToString("0.0");
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            TakeFontSize();
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            Redline.Core.ProcessComboBoxNumberEntryKeyPress(Text, e);
            base.OnKeyPress(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.KeyCode != Keys.Enter)
                return;
            try
            {
                m_bTakingOnEnter = true;
                TakeFontSize();
            }
            finally
            {
                m_bTakingOnEnter = false;
            }
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            if (!m_bTakingOnEnter)
                TakeFontSize();
        }

        /// <summary>
        /// Brings the typed or picked size into range and reports it; a Leave raised while Enter
        /// is handled reports nothing. Text that is no number leaves the size as it was.
        /// </summary>
        private void TakeFontSize()
        {
            if (PropertyPanel != null && PropertyPanel.IsLoading)
                return;

            if (EntitlementService != null && !EntitlementService.IsFeatureEnabled("Collaboration.MarkupProperties"))
                return;

            float fFontSize;
            if (!float.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out fFontSize))
                return;

            if (fFontSize < MIN_FONT_SIZE)
                fFontSize = SMALL_FONT_SIZE_REPLACEMENT;
            if (fFontSize > MAX_FONT_SIZE)
                fFontSize = MAX_FONT_SIZE;

            string sText = fFontSize.ToString(CultureInfo.CurrentCulture);
            if (Text != sText)
                Text = sText;

            FontSizeUpdated?.Invoke(fFontSize);
        }
    }
}
