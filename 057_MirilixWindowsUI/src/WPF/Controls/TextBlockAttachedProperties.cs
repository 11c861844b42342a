using Mirilix.Windows.UI.Extensions;
using Mirilix.Windows.UI.Themes;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Mirilix.Windows.UI.WPF.Controls
{
  /// <summary>
  /// Provides attached properties for <see cref="T:System.Windows.Controls.TextBlock"/> class.
  /// </summary>
  public class TextBlockAttachedProperties
  {
    /// <summary>
    /// Determines where the <see cref="T:System.Windows.Controls.TextBlock"/> should be trimmed.
    /// </summary>
    public enum TextTrimmingPosition
    {
      None,
      Left,
      Right,
      Middle
    }

    /// <summary>
    /// Identifies the TextTrimmingPosition attached property.
    /// </summary>
    public static readonly DependencyProperty TextTrimmingPositionProperty =
        DependencyProperty.RegisterAttached(
            "TextTrimmingPosition",
            typeof(TextTrimmingPosition),
            typeof(TextBlockAttachedProperties),
            new PropertyMetadata(TextTrimmingPosition.None, OnTextTrimmingChanged));

    /// <summary>
    /// Gets the --TextTrimmingPosition  attached property value for the specified object.
    /// </summary>
    /// <param name="obj">The <see cref="T:System.Windows.Controls.TextBlock"/> object from which the property value is read.</param>
    /// <returns>TextTrimmingPosition value indicating where trimming should happen.</returns>
    public static TextTrimmingPosition GetTextTrimmingPosition(DependencyObject obj)
    {
      return (TextTrimmingPosition)obj.GetValue(TextTrimmingPositionProperty);
    }

    /// <summary>
    /// Sets the --TextTrimmingPosition attached property value for the specified object.
    /// </summary>
    /// <param name="obj">The <see cref="T:System.Windows.Controls.TextBlock"/> object to which the property value is written.</param>
    /// <param name="value">TextTrimmingPosition value indicating where trimming should happen.</param>
    public static void SetTextTrimmingPosition(DependencyObject obj, TextTrimmingPosition value)
    {
      obj.SetValue(TextTrimmingPositionProperty, value);
    }

    /// <summary>
    /// Identifies the TextTrimmingSeparator attached property. 
    /// </summary>
    public static readonly DependencyProperty TextTrimmingSeparatorProperty =
        DependencyProperty.RegisterAttached(
            "TextTrimmingSeparator",
            typeof(string),
            typeof(TextBlockAttachedProperties),
            new PropertyMetadata("...", OnTextTrimmingChanged));

    /// <summary>
    /// Gets the --TextTrimmingSeparator  attached property value for the specified object.
    /// </summary>
    /// <param name="obj">The <see cref="T:System.Windows.Controls.TextBlock"/> object from which the property value is read.</param>
    /// <returns>The value of the "TextTrimmingSeparator" attached property, which separate the texts.</returns>
    public static string GetTextTrimmingSeparator(DependencyObject obj)
    {
      return (string)obj.GetValue(TextTrimmingSeparatorProperty);
    }

    /// <summary>
    /// Sets the --TextTrimmingSeparator attached property value for the specified object.
    /// </summary>
    /// <param name="obj">The <see cref="T:System.Windows.Controls.TextBlock"/> object to which the property value is written.</param>
    /// <param name="value">Sets the value as the TextTrimmingSeparator</param>
    public static void SetTextTrimmingSeparator(DependencyObject obj, string value)
    {
      obj.SetValue(TextTrimmingSeparatorProperty, value);
    }

    /// <summary>
    /// Identifies the TextTrimmingHintCharacters attached property.
    /// </summary>
    public static readonly DependencyProperty TextTrimmingHintCharactersProperty =
        DependencyProperty.RegisterAttached(
            "TextTrimmingHintCharacters",
            typeof(string),
            typeof(TextBlockAttachedProperties),
            new PropertyMetadata("", OnTextTrimmingChanged));

    /// <summary>
    /// Gets the --TextTrimmingHintCharacters  attached property value for the specified object.
    /// </summary>
    /// <param name="obj">The <see cref="T:System.Windows.Controls.TextBlock"/> object from which the property value is read.</param>
    /// <returns>characters which should not be trimmed between. </returns>
    public static string GetTextTrimmingHintCharacters(DependencyObject obj)
    {
      return (string)obj.GetValue(TextTrimmingHintCharactersProperty);
    }

    /// <summary>
    /// Sets the TextTrimmingHintCharacters attached property value for the specified object.
    /// </summary>
    /// <param name="obj">The <see cref="T:System.Windows.Controls.TextBlock"/> object to which the property value is written.</param>
    public static void SetTextTrimmingHintCharacters(DependencyObject obj, string value)
    {
      obj.SetValue(TextTrimmingHintCharactersProperty, value);
    }

    /// <summary>
    /// Holds the full, untrimmed text; TextBlock.Text only ever shows the trimmed form, so every
    /// new trim starts from this value.
    /// </summary>
    internal static readonly DependencyProperty CachedTextBlockTextProperty =
      DependencyProperty.RegisterAttached("CachedTextBlockText", typeof(string), typeof(TextBlockAttachedProperties), new PropertyMetadata(""));

    internal static string GetCachedTextBlockText(DependencyObject obj)
    {
      return (string)obj.GetValue(CachedTextBlockTextProperty);
    }

    internal static void SetCachedTextBlockText(DependencyObject obj, string value)
    {
      obj.SetValue(CachedTextBlockTextProperty, value);
    }

    /// <summary>
    /// Unhooks all handlers first so changing any trim property many times never stacks them, then
    /// rehooks only when trimming is on. Turning it off clears the cache but leaves the trimmed
    /// text displayed.
    /// </summary>
    private static void OnTextTrimmingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var textBlock = d as TextBlock;
      if (textBlock != null)
      {
        DependencyPropertyDescriptor.FromProperty(TextBlock.TextProperty, typeof(TextBlock)).RemoveValueChanged(textBlock, TextBlock_TextChanged);
        textBlock.SizeChanged -= TextBlock_SizeChanged;
        textBlock.Loaded -= TextBlockOnLoaded;
        textBlock.Unloaded -= TextBlockOnUnloaded;

        var trimPosition = GetTextTrimmingPosition(textBlock);
        if (trimPosition != TextTrimmingPosition.None)
        {
          // An existing cache is kept, because Text may already hold a trimmed form that must not
          // become the new source.
          if (string.IsNullOrEmpty(GetCachedTextBlockText(textBlock)))
          {
            SetCachedTextBlockText(textBlock, textBlock.Text);
          }

          if (textBlock.IsLoaded)
          {
            UpdateTrimmedText(textBlock);
          }
          else
          {
            textBlock.Loaded += TextBlockOnLoaded;
          }

          textBlock.Unloaded += TextBlockOnUnloaded;
          textBlock.SizeChanged += TextBlock_SizeChanged;
        }
        else
        {
          SetCachedTextBlockText(textBlock, "");
        }
      }
    }

    /// <summary>
    /// Resets Loaded (removed first so it is added once) so trimming reruns on reload, stops
    /// watching Text while detached, and puts the full text back so the reload reads it as the
    /// source.
    /// </summary>
    private static void TextBlockOnUnloaded(object sender, RoutedEventArgs routedEventArgs)
    {
      var textBlock = sender as TextBlock;
      textBlock.Loaded -= TextBlockOnLoaded;

      textBlock.Loaded += TextBlockOnLoaded;
      DependencyPropertyDescriptor.FromProperty(TextBlock.TextProperty,
        typeof(TextBlock)).RemoveValueChanged(textBlock, TextBlock_TextChanged);
      textBlock.SetCurrentValue(TextBlock.TextProperty, GetCachedTextBlockText(textBlock));
    }

    private static void TextBlockOnLoaded(object sender, RoutedEventArgs routedEventArgs)
    {
      TextBlock_TextChanged(sender, null);
    }

    /// <summary>
    /// Any Text change from outside becomes the new full text, then gets trimmed.
    /// </summary>
    private static void TextBlock_TextChanged(object sender, EventArgs e)
    {
      var textBlock = sender as TextBlock;
      if (textBlock != null)
      {
        SetCachedTextBlockText(textBlock, textBlock.Text);
        UpdateTrimmedText(textBlock);
      }
    }

    private static void TextBlock_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      UpdateTrimmedText(sender as TextBlock);
    }

    private static void UpdateTrimmedText(TextBlock textBlock)
    {
      if (textBlock != null)
      {
        var propDescriptor = DependencyPropertyDescriptor.FromProperty(TextBlock.TextProperty, typeof(TextBlock));
        // The text watcher is off while writing the trimmed text, otherwise this write would be
        // taken as new full text and cached.
        propDescriptor.RemoveValueChanged(textBlock, TextBlock_TextChanged);

        var cachedText = GetCachedTextBlockText(textBlock);

        if (string.IsNullOrEmpty(cachedText))
        {
          cachedText = textBlock.Text;
          SetCachedTextBlockText(textBlock, cachedText);
        }

        double textLength = MeasureString(cachedText, textBlock);
        double allowedWidth = GetAllowedWidth(textBlock);

        if (textLength > allowedWidth)
        {
          // SetCurrentValue keeps any binding on Text in place rather than replacing it with a
          // local value.
          textBlock.SetCurrentValue(TextBlock.TextProperty, GetTrimmedText(textBlock, allowedWidth, GetTextTrimmingPosition(textBlock)));
        }
        else
        {
          textBlock.SetCurrentValue(TextBlock.TextProperty, cachedText);
        }

        propDescriptor.AddValueChanged(textBlock, TextBlock_TextChanged);
      }
    }

    /// <summary>
    /// Takes the smallest of Width, MaxWidth and, inside a Grid, the TextBlock's own width or its
    /// column's width; double.MaxValue means no limit, so nothing is trimmed.
    /// </summary>
    private static double GetAllowedWidth(TextBlock textBlock)
    {
      double allowedWidth = double.MaxValue;
      if (!double.IsNaN(textBlock.Width))
      {
        allowedWidth = textBlock.Width;
      }

      if (!double.IsInfinity(textBlock.MaxWidth))
      {
        allowedWidth = Math.Min(allowedWidth, textBlock.MaxWidth);
      }

      if (textBlock.Parent is Grid)
      {
        var grid = textBlock.Parent as Grid;
        // Forces a layout pass so ActualWidth values are current; this can be costly on every size
        // change.
        grid.UpdateLayout();

        // A TextBlock narrower than its grid already has a width of its own, which wins over the
        // column width.
        if (textBlock.ActualWidth > 0 && textBlock.ActualWidth < grid.ActualWidth)
        {
          return textBlock.ActualWidth;
        }

        // Limit the allowed width to the width of the column
        var column = Grid.GetColumn(textBlock);
        if (column < grid.ColumnDefinitions.Count)
        {
          allowedWidth = Math.Min(grid.ColumnDefinitions[column].ActualWidth, allowedWidth);
        }
        else if (grid.ColumnDefinitions.Count == 0)// In case of no column definitions
        {
          allowedWidth = Math.Min(grid.ActualWidth, allowedWidth);
        }
      }
      return allowedWidth;
    }

    private static double MeasureString(string text, TextBlock textBlock)
    {
      var typeface = new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);

      // Fonts without a glyph typeface cannot be measured, so the theme's default is used instead.
      if (!typeface.IsGlyphTypeface())
      {
        typeface = BBTheme.Theme.FontFactory.GlyphTypeface;
      }

      var formattedText = new FormattedText(
          text,
          CultureInfo.CurrentUICulture,
          FlowDirection.LeftToRight,
          typeface,
          textBlock.FontSize,
          Brushes.Black,
          VisualTreeHelper.GetDpi(textBlock).PixelsPerDip);

      return formattedText.Width;
    }

    /// <summary>
    /// Trims the cached text to fit allowedWidth with the separator included. When even the
    /// separator alone does not fit, only the separator is returned.
    /// </summary>
    private static string GetTrimmedText(TextBlock textBlock, double allowedWidth, TextTrimmingPosition trimPosition)
    {
      var text = GetCachedTextBlockText(textBlock);
      var separator = GetTextTrimmingSeparator(textBlock);
      double allowedWidthForText = allowedWidth - MeasureString(separator, textBlock);

      if (allowedWidthForText < 0)
      {
        return separator;
      }

      switch (trimPosition)
      {
        // Keeps the start: adds characters until one overflows, then drops that last one. E.g.
        // width for 6 characters gives "abcdef...".
        case TextTrimmingPosition.Right:
          var sbTrimmedText = new StringBuilder();
          var index = 0;
          do
          {
            sbTrimmedText.Append(text[index++]);
          } while (MeasureString(sbTrimmedText.ToString(), textBlock) <= allowedWidthForText &&
                    index <= text.Length);
          sbTrimmedText.Remove(sbTrimmedText.Length - 1, 1);

          return $"{sbTrimmedText}{separator}";

        // Keeps the end, growing leftwards from the last character and dropping the one that
        // overflowed.
        case TextTrimmingPosition.Left:
          var sbTrimmedTextLeft = new StringBuilder();
          index = text.Length - 1;
          do
          {
            sbTrimmedTextLeft.Insert(0, text[index--]);
          } while (MeasureString(sbTrimmedTextLeft.ToString(), textBlock) <= allowedWidthForText &&
                    index >= 0);
          sbTrimmedTextLeft.Remove(0, 1);

          return $"{separator}{sbTrimmedTextLeft}";

        // Splits the free width in half between the start and the end, unless hint characters move
        // the split.
        case TextTrimmingPosition.Middle:
          var sbTrimmedTextLeft2 = new StringBuilder();
          var sbTrimmedTextRight = new StringBuilder();

          double halfWidth = allowedWidthForText / 2;
          double halfWidthRight = halfWidth;

          var hintChars = GetTextTrimmingHintCharacters(textBlock);
          if (!string.IsNullOrEmpty(hintChars))
          {
            // The tail from the last hint character (e.g. "." before an extension) is kept whole
            // on the right; the left gets only what remains.
            var hintCharIndex = text.LastIndexOfAny(hintChars.ToCharArray());
            if (hintCharIndex >= 0)
            {
              halfWidthRight = MeasureString(text.Substring(hintCharIndex), textBlock);

              // The protected tail does not fit even alone, so the text falls back to trimming on
              // the left.
              if (halfWidthRight > allowedWidthForText)
              {
                return GetTrimmedText(textBlock, allowedWidth, TextTrimmingPosition.Left);
              }
              
              halfWidth = allowedWidthForText - halfWidthRight;
            }            
          }

          index = 0;
          do
          {
            sbTrimmedTextLeft2.Append(text[index++]);
          } while (MeasureString(sbTrimmedTextLeft2.ToString(), textBlock) <= halfWidth &&
                    index <= text.Length);
          sbTrimmedTextLeft2.Remove(sbTrimmedTextLeft2.Length - 1, 1);

          index = text.Length - 1;
          do
          {
            sbTrimmedTextRight.Insert(0, text[index--]);
          } while (MeasureString(sbTrimmedTextRight.ToString(), textBlock) <= halfWidthRight &&
                    index >= 0);
          sbTrimmedTextRight.Remove(0, 1);

          return $"{sbTrimmedTextLeft2}{separator}{sbTrimmedTextRight}";
      }

      // Reached only for None, which the callers never pass, so the text is returned untrimmed.
      return text;
    }
  }
}
