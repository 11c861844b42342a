/*
 * Attached DropCommand property that turns file drops on any UIElement into a command call.
 * Setting an ICommand hooks the element's Drop event, and any other value leaves it unhooked. On a
 * drop, the dropped file paths are read from the file-drop data format and passed to the command.
 * The event is marked handled only when the command executes. The element must also allow drops
 * for WPF to raise Drop at all.
 */
using System.Windows;
using System.Windows.Input;

namespace Mirilix.Windows.View.Studio
{
    public static class DragFilesBehavior
    {
        public static readonly DependencyProperty DropCommandProperty =
            DependencyProperty.RegisterAttached("DropCommand", typeof(ICommand), typeof(DragFilesBehavior), new PropertyMetadata(null, OnDropCommandChanged));

        public static ICommand GetDropCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(DropCommandProperty);
        }

        public static void SetDropCommand(DependencyObject obj, ICommand val)
        {
            obj.SetValue(DropCommandProperty, val);
        }

        public static void OnDropCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var uiElement = sender as UIElement;
            if (uiElement == null)
            {
                return;
            }

            // Remove the handler if it exists to avoid memory leaks.
            uiElement.Drop -= OnUIElementDrop;

            // Any ICommand attaches the handler; the command itself is read again from the element
            // on each drop.
            if (e.NewValue is ICommand)
            {
                uiElement.Drop += OnUIElementDrop;
            }
        }

        private static void OnUIElementDrop(object sender, DragEventArgs e)
        {
            var command = GetDropCommand((UIElement)sender);

            if (command == null)
            {
                return;
            }

            // Drops without file-drop data, such as plain text, are ignored and left unhandled.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // The as cast gives null if the data is not a string array, and that null is
                // passed on to CanExecute.
                var filesPaths = e.Data.GetData(DataFormats.FileDrop) as string[];

                if (command.CanExecute(filesPaths))
                {
                    command.Execute(filesPaths);
                    // When CanExecute refuses, the event stays unhandled, so other Drop handlers
                    // still see it.
                    e.Handled = true;
                }
            }
        }
    }
}
