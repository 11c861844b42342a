/*
 * Chooses the footer-button template for an AlertButtons value by looking up a named DataTemplate
 * resource from the container element; a null item or a container that is not a FrameworkElement
 * gives null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Windows.UI.Revu
{
    /// <summary>
    /// Selector for the message box footer buttons.
    /// </summary>
    public class MessageBoxButtonsTemplateSelector : DataTemplateSelector
    {
        /// <inheritdoc />
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                // A non-null item must unbox to AlertButtons; otherwise the cast throws
                // InvalidCastException.
                var inner_type = (AlertButtons)item;
                if (container is FrameworkElement element)
                {
                    switch (inner_type)
                    {
                        case AlertButtons.Ok:
                            // FindResource searches upward from the element and throws if the key
                            // is missing; a resource of another type gives null through the as
                            // cast.
                            return element.FindResource("OkTemplate") as DataTemplate;
                        case AlertButtons.OkCancel:
                            return element.FindResource("OkCancelTemplate") as DataTemplate;
                        case AlertButtons.YesNo:
                            return element.FindResource("YesNoTemplate") as DataTemplate;
                        case AlertButtons.YesNoCancel:
                            return element.FindResource("YesNoCancelTemplate") as DataTemplate;
                        default:
                            // Any value outside the four named members throws here.
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }

            return null;
        }
    }
}
