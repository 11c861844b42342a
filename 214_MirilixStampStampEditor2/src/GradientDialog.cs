using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Mirilix.Stamp.StampElements;
using Mirilix.Stamp.StampEditor2.Controls;

namespace Mirilix.Stamp.StampEditor2
{
    /// <summary>
    /// Sets a two-colour linear gradient (left to right) as the background of the stamp's
    /// selected element. The colours are picked with the colour drop-down buttons; OK keeps the
    /// gradient, Cancel leaves the element for the caller to restore.
    /// </summary>
    public class GradientDialog : Window
    {
        private readonly StampControl m_oStampControl;
        private readonly Button m_oStartColor = new Button { Content = "Start", Width = 75, Margin = new Thickness(2) };
        private readonly Button m_oEndColor = new Button { Content = "End", Width = 75, Margin = new Thickness(2) };

        public GradientDialog(StampControl pStampControl)
        {
            m_oStampControl = pStampControl;
            Title = "Gradient";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;

            m_oStartColor.Background = new SolidColorBrush(Colors.White);
            m_oEndColor.Background = new SolidColorBrush(Colors.Black);
            WPFColorDropDown.AttachButton(m_oStartColor, false, true, true, c => m_oStartColor.Background = new SolidColorBrush(c));
            WPFColorDropDown.AttachButton(m_oEndColor, false, true, true, c => m_oEndColor.Background = new SolidColorBrush(c));

            Button oOK = new Button { Content = "OK", Width = 75, Margin = new Thickness(2), IsDefault = true };
            oOK.Click += (s, e) => { ApplyGradient(); DialogResult = true; };
            Button oCancel = new Button { Content = "Cancel", Width = 75, Margin = new Thickness(2), IsCancel = true };

            StackPanel oPanel = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(8) };
            oPanel.Children.Add(m_oStartColor);
            oPanel.Children.Add(m_oEndColor);
            oPanel.Children.Add(oOK);
            oPanel.Children.Add(oCancel);
            Content = oPanel;
        }

        /// <summary>
        /// Writes the gradient from the two buttons' colours to the selected element.
        /// </summary>
        public void ApplyGradient()
        {
            StampElementData oElement = m_oStampControl.SelectedItem as StampElementData;
            if (oElement == null)
                return;
            Color oStart = ((SolidColorBrush)m_oStartColor.Background).Color;
            Color oEnd = ((SolidColorBrush)m_oEndColor.Background).Color;
            oElement.Background = new LinearGradientBrush(oStart, oEnd, 0.0);
        }
    }
}
