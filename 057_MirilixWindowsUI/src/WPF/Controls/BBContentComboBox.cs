/*
 * Adds an upper and a lower content slot to a ComboBox, each a triple of content, template and
 * template selector like ContentControl's Content, ContentTemplate and ContentTemplateSelector.
 * The class only stores these values as dependency properties so that styles and bindings can set
 * them. It reads none of them and changes no ComboBox behavior.
 */
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Windows.UI.WPF.Controls
{
    public class BBContentComboBox : ComboBox
    {
        #region UpperContent
        /// <summary>
        /// The property is object-typed, so any data item or element may be assigned, and with no
        /// default given it starts null.
        /// </summary>
        public static readonly DependencyProperty UpperContentProperty
            = DependencyProperty.Register(nameof(UpperContent),
                typeof(object),
                typeof(BBContentComboBox));

        public object UpperContent
        {
            get => GetValue(UpperContentProperty);
            set => SetValue(UpperContentProperty, value);
        }

        public static readonly DependencyProperty UpperContentTemplateProperty
            = DependencyProperty.Register(nameof(UpperContentTemplate),
                typeof(DataTemplate),
                typeof(BBContentComboBox));

        public DataTemplate UpperContentTemplate
        {
            // The direct cast never meets another type, because SetValue rejects values that are
            // not DataTemplate, and it returns null while unset.
            get => (DataTemplate)GetValue(UpperContentTemplateProperty);
            set => SetValue(UpperContentTemplateProperty, value);
        }

        public static readonly DependencyProperty UpperContentTemplateSelectorProperty
            = DependencyProperty.Register(nameof(UpperContentTemplateSelector),
                typeof(DataTemplateSelector),
                typeof(BBContentComboBox));

        public DataTemplateSelector UpperContentTemplateSelector
        {
            // A selector set here picks the template per value.
            get => (DataTemplateSelector)GetValue(UpperContentTemplateSelectorProperty);
            set => SetValue(UpperContentTemplateSelectorProperty, value);
        }
        #endregion
        #region LowerContent
        /// <summary>
        /// This mirrors the upper slot with the same three roles and the same null defaults.
        /// </summary>
        public static readonly DependencyProperty LowerContentProperty
            = DependencyProperty.Register(nameof(LowerContent),
                typeof(object),
                typeof(BBContentComboBox));

        public object LowerContent
        {
            get => GetValue(LowerContentProperty);
            set => SetValue(LowerContentProperty, value);
        }

        public static readonly DependencyProperty LowerContentTemplateProperty
            = DependencyProperty.Register(nameof(LowerContentTemplate),
                typeof(DataTemplate),
                typeof(BBContentComboBox));

        public DataTemplate LowerContentTemplate
        {
            // The cast behaves like the upper template getter, returning null until a template is
            // set.
            get => (DataTemplate)GetValue(LowerContentTemplateProperty);
            set => SetValue(LowerContentTemplateProperty, value);
        }

        public static readonly DependencyProperty LowerContentTemplateSelectorProperty
            = DependencyProperty.Register(nameof(LowerContentTemplateSelector),
                typeof(DataTemplateSelector),
                typeof(BBContentComboBox));

        public DataTemplateSelector LowerContentTemplateSelector
        {
            get => (DataTemplateSelector)GetValue(LowerContentTemplateSelectorProperty);
            set => SetValue(LowerContentTemplateSelectorProperty, value);
        }

        #endregion
    }
}
