/*
 * Builds a popup palette: a grid of clickable colour swatches, plus an optional extra row holding
 * an eyedropper cell, a transparent cell, a Custom label and custom colour swatches.
 * ConfigureLayout builds the whole visual tree once, from the constructor, so the three flag
 * properties only affect layout as they stand before that call. Clicking a palette swatch or the
 * transparent cell closes the popup, stores SelectedColor and raises OnColorSelected. Hover
 * handlers only swap border or background brushes. Custom colours are read as packed integers from
 * the static OnCustomColorGet event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.Generic;
using System;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;

namespace Mirilix.Windows.UI.Controls
{
    public class ColorPickerDropDown : Popup
    {
        /// <summary>
        /// Side length, in device-independent units, of every swatch, of the eyedropper and
        /// transparent cells, and of the diagonal line's extent.
        /// </summary>
        private const Double COLOR_FIELD_SIZE = 15;
        /// <summary>
        /// Palette used by the parameterless constructor: 40 entries, which fill an 8-column grid
        /// in 5 full rows.
        /// </summary>
        private static Color[] STANDARD_COLORS = new Color[] { Color.FromArgb(255, 0, 0, 0), Color.FromArgb(255, 153, 51, 0), Color.FromArgb(255, 51, 51, 0), Color.FromArgb(255, 0, 51, 0),
        Color.FromArgb(255, 0, 51, 102), Color.FromArgb(255, 0, 0, 128), Color.FromArgb(255, 51, 51, 153), Color.FromArgb(255, 51, 51, 51), Color.FromArgb(255, 128, 0, 0), Color.FromArgb(255, 255, 102, 0),
        Color.FromArgb(255, 128, 128, 0), Color.FromArgb(255, 0, 128, 0), Color.FromArgb(255, 0, 128, 128), Color.FromArgb(255, 0, 0, 255), Color.FromArgb(255, 102, 102, 153), Color.FromArgb(255, 128, 128, 128),
        Color.FromArgb(255, 255, 0, 0), Color.FromArgb(255, 255, 153, 0), Color.FromArgb(255, 153, 204, 0), Color.FromArgb(255, 51, 153, 102), Color.FromArgb(255, 51, 204, 204), Color.FromArgb(255, 51, 102, 255),
        Color.FromArgb(255, 128, 0, 128), Color.FromArgb(255, 153, 153, 153), Color.FromArgb(255, 255, 0, 255), Color.FromArgb(255, 255, 204, 0), Color.FromArgb(255, 255, 255, 0), Color.FromArgb(255, 0, 255, 0),
        Color.FromArgb(255, 0, 255, 255), Color.FromArgb(255, 0, 204, 255), Color.FromArgb(255, 153, 51, 102), Color.FromArgb(255, 192, 192, 192), Color.FromArgb(255, 255, 153, 204), Color.FromArgb(255, 255, 204, 153),
        Color.FromArgb(255, 255, 255, 153), Color.FromArgb(255, 204, 255, 204), Color.FromArgb(255, 204, 255, 255), Color.FromArgb(255, 153, 204, 255), Color.FromArgb(255, 204, 153, 255), Color.FromArgb(255, 255, 255, 255)};

        public delegate void ColorSelected(Color pColor);
        /// <summary>
        /// Raised after a palette swatch or the transparent cell is clicked, carrying the colour
        /// just stored in SelectedColor.
        /// </summary>
        public event ColorSelected OnColorSelected;

        public delegate int[] CustomColorGetHandler();
        /// <summary>
        /// Static, so one subscriber supplies custom colours to every drop-down; it is called once
        /// per instance, in ConfigureLayout.
        /// </summary>
        public static event CustomColorGetHandler OnCustomColorGet;

        public delegate void CustomColorSetHandler(int[] pColors);
        
        /// <summary>
        /// Custom colour swatches in creation order, one for each column left free after the Custom
        /// label.
        /// </summary>
        private List<Border> m_CustomColorFields = new List<Border>();

        private Color[] m_oColors;
        /// <summary>
        /// Packed custom colours, either returned by OnCustomColorGet or six -1 values, each of
        /// which unpacks to opaque white.
        /// </summary>
        private int[] m_oColorsCustom;

        /// <summary>
        /// Keeps the default Color value until a cell sets it, so a closed handler can tell that
        /// nothing was picked.
        /// </summary>
        public Color SelectedColor { get; set; }

        public bool CustomAllowed { get; set; }

        public bool EyeDropperAllowed { get; set; }

        public bool TransparentAllowed { get; set; }

        /// <summary>
        /// Default palette, with all three extra cells enabled.
        /// </summary>
        public ColorPickerDropDown()
        {
            m_oColors = STANDARD_COLORS;
            CustomAllowed = true;
            EyeDropperAllowed = true;
            TransparentAllowed = true;
            ConfigureLayout();
        }

        /// <summary>
        /// Caller's palette, with no extra row at all.
        /// </summary>
        public ColorPickerDropDown(Color[] pColors)
        {
            m_oColors = pColors;
            CustomAllowed = false;
            EyeDropperAllowed = false;
            TransparentAllowed = false;
            ConfigureLayout();
        }

        public ColorPickerDropDown(Color[] pColors, bool pCustomAllowed, bool pEyeDropperAllowed, bool pTransparentAllowed)
        {
            m_oColors = pColors;
            CustomAllowed = pCustomAllowed;
            EyeDropperAllowed = pEyeDropperAllowed;
            TransparentAllowed = pTransparentAllowed;
            ConfigureLayout();
        }

        public void SetActiveColor(Color pColor)
        {

        }

        private void ConfigureLayout()
        {
            // With StaysOpen false, the popup closes itself when the mouse is pressed outside it.
            this.StaysOpen = false;

            if (ColorPickerDropDown.OnCustomColorGet != null)
            {
                // With several subscribers, only the array returned by the last one is kept, as
                // with any multicast delegate that returns a value.
                m_oColorsCustom = ColorPickerDropDown.OnCustomColorGet();
            }
            else
            {
                m_oColorsCustom = new int[] { -1, -1, -1, -1, -1, -1 };
            }

            // Set to 8 by default, maximum, to encourage a grid layout
            int iColFactor = Math.Min(8, m_oColors.Length);
            int iRowFactor = 1;

            if (iColFactor <= 8)
            {
                // Rows are rounded up over a width of eight: 40 colours give (40 + 7) / 8 = 5
                // rows, and 20 colours give 27 / 8 = 3 rows, the last holding 4 swatches.
                iRowFactor = (m_oColors.Length + 7) / iColFactor;
            }

            Grid oGrid = new Grid();
            oGrid.Margin = new Thickness(3);

            for (int i = 0; i < iColFactor; i++)
            {
                // Auto columns and rows take the size of the swatches, so the grid fits its
                // content.
                oGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            }

            for (int j = 0; j < iRowFactor; j++)
            {
                oGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            int index = 0;

            // Fill the Main colors area
            for (int y = 0; y < iRowFactor; y++)
            {
                // index runs across each row from left to right and stops at the end of the array,
                // so the last row may be only partly filled.
                for (int x = 0; x < iColFactor && index < m_oColors.Length; x++, index++)
                {
                    // The 2-unit transparent border reserves room for the hover highlight, so a
                    // swatch does not shift when its border brush changes.
                    Border oBorder = new Border
                    {
                        Background = new SolidColorBrush(m_oColors[index]),
                        BorderBrush = Brushes.Transparent,
                        BorderThickness = new Thickness(2),
                        Width = COLOR_FIELD_SIZE,
                        Height = COLOR_FIELD_SIZE,
                        Margin = new Thickness(2)
                    };

                    oBorder.MouseLeftButtonDown += new MouseButtonEventHandler(colorRect_MouseLeftButtonDown);
                    oBorder.MouseEnter += new MouseEventHandler(colorRect_MouseEnter);
                    oBorder.MouseLeave += new MouseEventHandler(colorRect_MouseLeave);

                    oGrid.Children.Add(oBorder);

                    Grid.SetColumn(oBorder, x);
                    Grid.SetRow(oBorder, y);
                }
            }

            // The extra row sits at index iRowFactor, directly below the palette, and x tracks the
            // next free column in it.
            if (EyeDropperAllowed || TransparentAllowed || CustomAllowed)
            {
                // Create another row just for tying on the eyedropper and other buttons.
                oGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                int x = 0;

                // Fill the Eyedropper cell
                if (EyeDropperAllowed)
                {
                    // No column is set for this cell, so it takes column 0, which is where x
                    // stands at this point.
                    var oBorder = new Border
                    {
                        Width = COLOR_FIELD_SIZE,
                        Height = COLOR_FIELD_SIZE,
                        Margin = new Thickness(2)
                    };

                    oBorder.MouseLeftButtonDown += new MouseButtonEventHandler(eyedropper_MouseLeftButtonDown);
                    oBorder.MouseEnter += new MouseEventHandler(eyedropper_MouseEnter);
                    oBorder.MouseLeave += new MouseEventHandler(eyedropper_MouseLeave);

                    Image oImg = new Image();
                    // FindResource throws when the key cannot be found; the popup has no parent
                    // while it is being built, so the image has to come from its own resources or
                    // the application's.
                    oImg.Source = FindResource("Img_eyedropper") as ImageSource;
                    oBorder.Child = oImg;

                    oGrid.Children.Add(oBorder);

                    Grid.SetRow(oBorder, iRowFactor);

                    x++;
                }

                // Fill the Transparent cell
                if (TransparentAllowed)
                {
                    Border oBorder = new Border
                    {
                        Width = COLOR_FIELD_SIZE,
                        Height = COLOR_FIELD_SIZE,
                        Margin = new Thickness(2),
                        BorderBrush = Brushes.Gray,
                        BorderThickness = new Thickness(1)
                    };

                    oBorder.MouseLeftButtonDown += new MouseButtonEventHandler(transparent_MouseLeftButtonDown);
                    // The transparent cell reuses the eyedropper hover handlers, so it is
                    // highlighted through its background rather than its border.
                    oBorder.MouseEnter += new MouseEventHandler(eyedropper_MouseEnter);
                    oBorder.MouseLeave += new MouseEventHandler(eyedropper_MouseLeave);

                    // Draws a red diagonal from the bottom-left corner to the top-right corner of
                    // the cell.
                    Line oLine = new Line
                    {
                        Stroke = Brushes.Red,
                        StrokeThickness = 2,
                        X1 = 0,
                        X2 = COLOR_FIELD_SIZE - 1,
                        Y1 = COLOR_FIELD_SIZE - 1,
                        Y2 = 0
                    };

                    oBorder.Child = oLine;

                    oGrid.Children.Add(oBorder);

                    Grid.SetRow(oBorder, iRowFactor);
                    Grid.SetColumn(oBorder, x);

                    x++;
                }

                // Fill the custom colors cell, or at least empty space
                if (CustomAllowed)
                {
                    // This cell spans three columns, so the custom swatches that follow start
                    // three columns further on.
                    Border oBorder = new Border
                    {
                        Width = 45,
                        Height = COLOR_FIELD_SIZE,
                        Margin = new Thickness(2)
                    };

                    oBorder.MouseLeftButtonDown += new MouseButtonEventHandler(custom_MouseLeftButtonDown);
                    oBorder.MouseEnter += new MouseEventHandler(custom_MouseEnter);
                    oBorder.MouseLeave += new MouseEventHandler(custom_MouseLeave);

                    TextBlock oTextBlock = new TextBlock
                    {
                        Text = "Custom",
                        FontSize = 9,
                        Foreground = FindResource("ControlTextBrush") as System.Windows.Media.Brush,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center
                    };

                    oBorder.Child = oTextBlock;

                    oGrid.Children.Add(oBorder);

                    Grid.SetRow(oBorder, iRowFactor);
                    Grid.SetColumn(oBorder, x);
                    Grid.SetColumnSpan(oBorder, 3);

                    // Custom swatches fill whatever columns remain: with all three cells on, x is
                    // 5, so columns 5, 6 and 7 of an 8-column grid get custom colours 0, 1 and 2.
                    x += 3;

                    int i = 0;
                    for (; x < iColFactor; x++)
                    {
                        var oBdrCustomColor = new Border
                        {
                            BorderBrush = Brushes.Transparent,
                            BorderThickness = new Thickness(2),
                            Width = COLOR_FIELD_SIZE,
                            Height = COLOR_FIELD_SIZE,
                            Margin = new Thickness(2)
                        };

                        // Columns beyond the supplied custom colours get plain white.
                        if (i < m_oColorsCustom.Length)
                        {
                            // On a little-endian machine the int's low byte comes first, so a
                            // value laid out as 0xAARRGGBB yields blue, green, red and alpha in
                            // that order; -1 gives four 255 bytes, which is opaque white.
                            Byte[] oBGRA = BitConverter.GetBytes(m_oColorsCustom[i]);
                            oBdrCustomColor.Background = new SolidColorBrush(Color.FromArgb(oBGRA[3], oBGRA[2], oBGRA[1], oBGRA[0]));
                        }
                        else
                        {
                            oBdrCustomColor.Background = Brushes.White;
                        }

                        m_CustomColorFields.Add(oBdrCustomColor);

                        oBdrCustomColor.MouseLeftButtonDown += new MouseButtonEventHandler(customColorRect_MouseLeftButtonDown);
                        // Custom swatches use the same hover highlight on their border as the
                        // palette swatches.
                        oBdrCustomColor.MouseEnter += new MouseEventHandler(colorRect_MouseEnter);
                        oBdrCustomColor.MouseLeave += new MouseEventHandler(colorRect_MouseLeave);

                        oGrid.Children.Add(oBdrCustomColor);

                        Grid.SetColumn(oBdrCustomColor, x);
                        Grid.SetRow(oBdrCustomColor, iRowFactor);

                        i++;
                    }
                }
            }

            this.Child = oGrid;
        }

        private void colorRect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.IsOpen = false;

            Border oBorder = sender as Border;

            if (oBorder != null)
            {
                // The colour is read back from the swatch's own brush, which for every palette
                // swatch is a SolidColorBrush created in ConfigureLayout.
                SelectedColor = (oBorder.Background as SolidColorBrush).Color;

                // Raise event
                if (OnColorSelected != null)
                {
                    OnColorSelected(this.SelectedColor);
                }
            }
        }

        /// <summary>
        /// The eyedropper cell, like the Custom cell, only closes the popup: SelectedColor stays as
        /// it was and no event is raised.
        /// </summary>
        private void eyedropper_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.IsOpen = false;
        }

        void customColorRect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            throw new NotImplementedException();
        }

        void transparent_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.IsOpen = false;
            // Colors.Transparent is not the default Color value, so a closed handler that ignores
            // the default still accepts this choice.
            SelectedColor = Colors.Transparent;

            // Raise event
            if (OnColorSelected != null)
            {
                OnColorSelected(this.SelectedColor);
            }
        }

        void custom_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.IsOpen = false;
        }
        
        private void colorRect_MouseEnter(object sender, MouseEventArgs e)
        {
            Border oBorder = sender as Border;

            if (oBorder != null)
            {
                // The highlight comes from the FrameBorderBrush resource, and colorRect_MouseLeave
                // restores the transparent border.
                oBorder.BorderBrush = FindResource("FrameBorderBrush") as System.Windows.Media.Brush;
            }
        }

        private void colorRect_MouseLeave(object sender, MouseEventArgs e)
        {
            Border oBorder = sender as Border;

            if (oBorder != null)
            {
                oBorder.BorderBrush = Brushes.Transparent;
            }
        }

        void eyedropper_MouseEnter(object sender, MouseEventArgs e)
        {
            Border oBorder = sender as Border;

            if (oBorder != null)
            {
                // Unlike the swatches, these cells are highlighted through their background, which
                // the leave handler resets to Transparent.
                oBorder.Background = FindResource("FrameBorderBrush") as System.Windows.Media.Brush;
            }
        }

        void eyedropper_MouseLeave(object sender, MouseEventArgs e)
        {
            Border oBorder = sender as Border;

            if (oBorder != null)
            {
                oBorder.Background = Brushes.Transparent;
            }
        }

        void custom_MouseLeave(object sender, MouseEventArgs e)
        {
            Border oBorder = sender as Border;

            if (oBorder != null)
            {
                // Resets the Custom label cell's background, undoing custom_MouseEnter.
                oBorder.Background = Brushes.Transparent;
            }
        }

        void custom_MouseEnter(object sender, MouseEventArgs e)
        {
            Border oBorder = sender as Border;

            if (oBorder != null)
            {
                // The Custom label cell gets the same background highlight as the eyedropper cell.
                oBorder.Background = FindResource("FrameBorderBrush") as System.Windows.Media.Brush;
            }
        }
    }
}
