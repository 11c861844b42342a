/*
 * Turns a ComboBox into a drop-down button by giving it a Command and a Content property taken
 * from the button and content-control types, plus its own default style.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Mirilix.Stamp.StampEditor2.Controls
{
    public class DropDownButton : ComboBox
    {
        static DropDownButton()
        {
            // AddOwner reuses the existing property and its metadata instead of registering a new
            // one, so bindings and styles written for ButtonBase.Command or ContentControl.Content
            // also work here.
            CommandProperty = ButtonBase.CommandProperty.AddOwner(typeof(DropDownButton));
            ContentProperty = ContentControl.ContentProperty.AddOwner(typeof(DropDownButton));
            // Without this override the ComboBox style would still apply; with it, WPF looks up a
            // style keyed by this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DropDownButton), new FrameworkPropertyMetadata(typeof(DropDownButton)));

        }

        public static readonly DependencyProperty CommandProperty;
        public static readonly DependencyProperty ContentProperty;

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }
    }
}
