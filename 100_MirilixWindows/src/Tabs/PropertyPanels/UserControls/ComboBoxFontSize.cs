using System;
using System.Globalization;
using System.Windows.Forms;
using Mirilix.Core.Entitlement;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.Tabs.PropertyPanels.UserControls
{
    using Redline = Mirilix.Framework.Redline;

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
