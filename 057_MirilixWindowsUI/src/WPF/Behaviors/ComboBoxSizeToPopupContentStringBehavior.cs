/*
 * Attached properties that widen a ComboBox to fit its longest item text. Setting
 * SizeToPopupContent to true subscribes to Loaded. On load, the measurement is queued on the
 * dispatcher at ContextIdle. Each item's ToString() is then measured with FormattedText in the
 * box's font and padded by fixed amounts, and the largest result goes to MinWidth or Width
 * depending on ComboBoxAutoSizeMode. The width is computed only when Loaded fires, not when Items
 * change later.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Mirilix.Windows.UI.Extensions;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.UI.WPF.Behaviors;

public static class ComboBoxSizeToPopupContentStringBehavior
{
    /// <summary>
    /// With the default MinWidth the box can still grow beyond the measured width. Any other mode
    /// sets Width directly.
    /// </summary>
    public static readonly DependencyProperty
        ComboBoxAutoSizeModeProperty = DependencyProperty.RegisterAttached("ComboBoxAutoSizeMode",
            typeof(ComboBoxAutoSizeMode), typeof(ComboBoxSizeToPopupContentStringBehavior),
            new UIPropertyMetadata(ComboBoxAutoSizeMode.MinWidth));

    public static readonly DependencyProperty
        SizeToPopupContentProperty = DependencyProperty.RegisterAttached("SizeToPopupContent",
            typeof(bool), typeof(ComboBoxSizeToPopupContentStringBehavior),
            new UIPropertyMetadata(false, OnComboBoxWidthFromItemsPropertyChanged));

    #region Properties

    public static ComboBoxAutoSizeMode GetComboBoxAutoSizeMode(DependencyObject obj)
    {
        return (ComboBoxAutoSizeMode) obj.GetValue(ComboBoxAutoSizeModeProperty);
    }

    public static void SetComboBoxAutoSizeMode(DependencyObject obj, ComboBoxAutoSizeMode value)
    {
        obj.SetValue(ComboBoxAutoSizeModeProperty, value);
    }

    public static bool GetSizeToPopupContent(DependencyObject obj)
    {
        return (bool) obj.GetValue(SizeToPopupContentProperty);
    }

    public static void SetSizeToPopupContent(DependencyObject obj, bool value)
    {
        obj.SetValue(SizeToPopupContentProperty, value);
    }

    #endregion

    #region Dependency properties

    private static void OnComboBoxWidthFromItemsPropertyChanged(DependencyObject dpo,
        DependencyPropertyChangedEventArgs e)
    {
        if (dpo is not ComboBox comboBox)
            return;

        // Nothing is removed before adding, so setting true again adds another Loaded handler and
        // measures once more per load. Setting false removes one handler.
        if ((bool) e.NewValue)
        {
            comboBox.Loaded += OnComboBoxLoaded;
        }
        else
        {
            comboBox.Loaded -= OnComboBoxLoaded;
        }
    }

    #endregion

    #region Combo box loaded

    private static void OnComboBoxLoaded(object sender, RoutedEventArgs e)
    {
        //We need to use the dispatcher to handle the glyph typeface property.
        ComboBox comboBox = sender as ComboBox;
        
        // ContextIdle runs after work queued at higher dispatcher priorities, such as layout and
        // rendering, so the box's font settings and DPI are settled when it is measured.
        var act = new Action(() => SetComboBoxWidthFromItems(comboBox));
        comboBox.Dispatcher.BeginInvoke(act, DispatcherPriority.ContextIdle);
    }

    /// <summary>
    /// Resizes the combobox width to match the widest string item.
    /// </summary>
    /// <param name="cb">The combobox to query.</param>
    private static void SetComboBoxWidthFromItems(ComboBox cb)
    {
        var temporaryFace = new Typeface(cb.FontFamily, cb.FontStyle, cb.FontWeight, cb.FontStretch);
        // When the box's font combination fails IsGlyphTypeface, the GlyphTypeface from
        // BBTheme.Theme.FontFactory is used for measuring instead.
        if (!temporaryFace.IsGlyphTypeface())
        {
            temporaryFace = BBTheme.Theme.FontFactory.GlyphTypeface;
        }

        // Each candidate width is 29 + text width + 10, so a text 61 units wide yields 100.
        int FontIconWidth = 29;
        int MarginWidths = 10;
        double MaxItemsWidth = 0;
        // An empty Items collection leaves the maximum at 0, which then becomes the width or
        // minimum width.
        foreach (var item in cb.Items)
        {
            FormattedText ft = new FormattedText(item.ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                temporaryFace, cb.FontSize, cb.Foreground, VisualTreeHelper.GetDpi(cb).PixelsPerDip);
            double currentItemWidth = FontIconWidth + ft.Width + MarginWidths;
            if (currentItemWidth > MaxItemsWidth)
            {
                MaxItemsWidth = currentItemWidth;
            }
        }

        SetComboBoxWidth(cb, MaxItemsWidth);
    }

    private static void SetComboBoxWidth(ComboBox cb, double desiredWidth)
    {
        if (GetComboBoxAutoSizeMode(cb) == ComboBoxAutoSizeMode.MinWidth)
        {
            cb.MinWidth = desiredWidth;
        }
        else
        {
            cb.Width = desiredWidth;
        }
    }

    #endregion
}
