/*
 * Attached properties that make a GroupBox show its header as a single TextBlock, trimmed by
 * TextBlockAttachedProperties using the position, separator, hint characters and maximum width set
 * here. Setting any of them rewires the box: it watches Header through a
 * DependencyPropertyDescriptor, listens to SizeChanged and Unloaded, and rebuilds HeaderTemplate
 * at once. Every later header, size or setting change regenerates the template. Unloaded detaches
 * the header watcher and arms Loaded, which reattaches it and rebuilds.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using TextTrimmingPosition = Mirilix.Windows.UI.WPF.Controls.TextBlockAttachedProperties.TextTrimmingPosition;

namespace Mirilix.Windows.UI.WPF.Controls {
    public class GroupBoxAttachedProperties {

        #region Text Trimming Attached Properties
        /// <summary>
        /// None, the default, leaves the header template untouched; any other position switches on
        /// the trimmed header.
        /// </summary>
        public static readonly DependencyProperty HeaderTextTrimmingPositionProperty =
            DependencyProperty.RegisterAttached("HeaderTextTrimmingPosition", typeof(TextTrimmingPosition), typeof(GroupBoxAttachedProperties), new PropertyMetadata(TextTrimmingPosition.None, OnTextTrimmingChanged));
        public static readonly DependencyProperty HeaderTextTrimmingHintCharactersProperty =
            DependencyProperty.RegisterAttached("HeaderTextTrimmingHintCharacters", typeof(string), typeof(GroupBoxAttachedProperties), new PropertyMetadata("", OnTextTrimmingChanged));
        public static readonly DependencyProperty HeaderTextTrimmingSeparatorProperty =
            DependencyProperty.RegisterAttached("HeaderTextTrimmingSeparator", typeof(string), typeof(GroupBoxAttachedProperties), new PropertyMetadata("...", OnTextTrimmingChanged));
        /// <summary>
        /// PositiveInfinity means no explicit width was given; the limit then follows half of the
        /// box's ActualWidth.
        /// </summary>
        public static readonly DependencyProperty HeaderMaxWidthProperty =
            DependencyProperty.RegisterAttached("HeaderMaxWidth", typeof(double), typeof(GroupBoxAttachedProperties), new PropertyMetadata(double.PositiveInfinity, OnTextTrimmingChanged));

        public static TextTrimmingPosition GetHeaderTextTrimmingPosition(DependencyObject obj) {
            return (TextTrimmingPosition)obj.GetValue(HeaderTextTrimmingPositionProperty);
        }
        public static void SetHeaderTextTrimmingPosition(DependencyObject obj, TextTrimmingPosition value) {
            obj.SetValue(HeaderTextTrimmingPositionProperty, value);
        }

        public static string GetHeaderTextTrimmingHintCharacters(DependencyObject obj) {
            return (string)obj.GetValue(HeaderTextTrimmingHintCharactersProperty);
        }
        public static void SetHeaderTextTrimmingHintCharacters(DependencyObject obj, string value) {
            obj.SetValue(HeaderTextTrimmingHintCharactersProperty, value);
        }

        public static string GetHeaderTextTrimmingSeparator(DependencyObject obj) {
            return (string)obj.GetValue(HeaderTextTrimmingSeparatorProperty);
        }
        public static void SetHeaderTextTrimmingSeparator(DependencyObject obj, string value) {
            obj.SetValue(HeaderTextTrimmingSeparatorProperty, value);
        }

        public static double GetHeaderMaxWidth(DependencyObject obj) {
            return (double)obj.GetValue(HeaderMaxWidthProperty);
        }
        public static void SetHeaderMaxWidth(DependencyObject obj, double value) {
            obj.SetValue(HeaderMaxWidthProperty, value);
        }

        private static void OnTextTrimmingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is GroupBox gb) {
                // Header has no change event of its own, so its changes are observed through the
                // property descriptor.
                DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(HeaderedContentControl.HeaderProperty, typeof(GroupBox));
                descriptor.RemoveValueChanged(gb, GroupBox_HeaderChanged);
                // Only switching the position to None clears the generated template, which
                // restores normal header rendering. UpdateHeaderTrimmingProperties does nothing
                // for None, so without this the last trimmed template would remain.
                if (e.Property == HeaderTextTrimmingPositionProperty && (TextTrimmingPosition)e.NewValue == TextTrimmingPosition.None) {
                    gb.ClearValue(HeaderedContentControl.HeaderTemplateProperty);
                }
                // Detaching before attaching keeps one subscription per handler, however many of
                // the four properties are set.
                gb.SizeChanged -= GroupBox_SizeChanged;
                gb.Unloaded -= GroupBoxOnUnloaded;
                UpdateHeaderTrimmingProperties(gb);
                gb.SizeChanged += GroupBox_SizeChanged;
                gb.Unloaded += GroupBoxOnUnloaded;
                descriptor.AddValueChanged(gb, GroupBox_HeaderChanged);
            }
        }
        /// <summary>
        /// Drops the header watcher while the box is out of the tree and subscribes Loaded.
        /// Remove-then-add means a box that is unloaded repeatedly keeps a single Loaded handler.
        /// </summary>
        private static void GroupBoxOnUnloaded(object sender, RoutedEventArgs routedEventArgs) {
            if (sender is GroupBox gb) {
                DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(HeaderedContentControl.HeaderProperty, typeof(GroupBox));
                descriptor.RemoveValueChanged(gb, GroupBox_HeaderChanged);
                gb.Loaded -= GroupBoxOnLoaded;
                gb.Loaded += GroupBoxOnLoaded;
            }
        }
        /// <summary>
        /// Repeats the wiring done on a setting change, so a reloaded box picks up header or size
        /// changes made while it was unloaded.
        /// </summary>
        private static void GroupBoxOnLoaded(object sender, RoutedEventArgs routedEventArgs) {
            if (sender is GroupBox gb) {
                DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(HeaderedContentControl.HeaderProperty, typeof(GroupBox));
                descriptor.RemoveValueChanged(gb, GroupBox_HeaderChanged);
                gb.SizeChanged -= GroupBox_SizeChanged;
                gb.Unloaded -= GroupBoxOnUnloaded;
                UpdateHeaderTrimmingProperties(gb);
                gb.SizeChanged += GroupBox_SizeChanged;
                gb.Unloaded += GroupBoxOnUnloaded;
                descriptor.AddValueChanged(gb, GroupBox_HeaderChanged);
            }
        }

        private static void GroupBox_SizeChanged(object sender, SizeChangedEventArgs e) {
            if (sender is GroupBox gb) {
                UpdateHeaderTrimmingProperties(gb);
            }
        }

        private static void GroupBox_HeaderChanged(object sender, EventArgs e) {
            UpdateHeaderTrimmingProperties(sender as GroupBox);
        }
        /// <summary>
        /// Builds a fresh DataTemplate on each call, so every resize replaces the header's visual
        /// tree. A null box, a null header or position None changes nothing.
        /// </summary>
        private static void UpdateHeaderTrimmingProperties(GroupBox groupBox) {
            if (groupBox != null && groupBox.Header != null) {
                TextTrimmingPosition textTrimming = GetHeaderTextTrimmingPosition(groupBox);
                if (textTrimming != TextTrimmingPosition.None) {
                    double maxWidth = GetHeaderMaxWidth(groupBox);
                    // Example: with HeaderMaxWidth left at infinity, a box 300 wide gets a limit
                    // of 150, recomputed on each resize.
                    if (double.IsInfinity(maxWidth)) {
                        maxWidth = groupBox.ActualWidth / 2;
                    }

                    FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBlock));
                    // The header is turned into text with ToString, so a non-string header is
                    // shown as its string form.
                    text.SetValue(TextBlock.TextProperty, groupBox.Header.ToString());
                    text.SetValue(TextBlockAttachedProperties.TextTrimmingPositionProperty, textTrimming);
                    text.SetValue(TextBlockAttachedProperties.TextTrimmingSeparatorProperty, GetHeaderTextTrimmingSeparator(groupBox));
                    text.SetValue(TextBlockAttachedProperties.TextTrimmingHintCharactersProperty, GetHeaderTextTrimmingHintCharacters(groupBox));
                    text.SetValue(FrameworkElement.MaxWidthProperty, maxWidth);
                    // Assigning HeaderTemplate locally overrides any template set by a style,
                    // until the ClearValue in OnTextTrimmingChanged removes it.
                    groupBox.HeaderTemplate = new DataTemplate {
                        DataType = typeof(string),
                        VisualTree = text
                    };
                }
            }
        }
        #endregion
    }
}
