/*
 * Splits DropdownButton into two template buttons: a command button that raises Click and runs
 * Command, and the inherited dropdown button, whose click handler is overridden here to only
 * toggle IsOpen. OnApplyTemplate runs the base wiring for the dropdown button, content presenter
 * and popup, then finds the command button part.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace Mirilix.Windows.UI.Controls
{
    /// <summary>
    /// This is a control which divides a button into a split button.  The primary
    /// button will behave as a normal command button.  The secondary button will open
    /// a dropdown.
    /// </summary>
    [TemplatePart(Name = PART_DropdownButton, Type = typeof(ToggleButton))]
    [TemplatePart(Name = PART_Popup, Type = typeof(Popup))]
    [TemplatePart(Name = PART_ContentPresenter, Type = typeof(ContentPresenter))]
    [TemplatePart(Name = PART_CommandButton, Type = typeof(Button))]
    public class SplitButton : DropdownButton
    {
        #region Template Elements

        private const string PART_CommandButton = "PART_CommandButton";

        #endregion // Template Elements

        #region Properties

        private ButtonBase m_oCommandButton = null;

        #endregion // Properties

        #region Constructor

        /// <summary>
        /// Needed so the control loads its own default style instead of DropdownButton's.
        /// </summary>
        static SplitButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SplitButton),
                new FrameworkPropertyMetadata(typeof(SplitButton)));
        }

        #endregion // Constructor

        #region Command Button
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Attach the button's event.
            CommandButton = GetTemplateChild(PART_CommandButton) as Button;

        }

        protected ButtonBase CommandButton
        {
            get { return m_oCommandButton; }
            // Moves the Click subscription from the previous part to the new one, so re-applying
            // the template leaves no duplicate handlers.
            set
            {
                if (m_oCommandButton != null)
                    m_oCommandButton.Click -= CommandButton_Click;

                m_oCommandButton = value;

                if (m_oCommandButton != null)
                    m_oCommandButton.Click += CommandButton_Click;
            }
        }

        /// <summary>
        /// Follows the same sequence as DropdownButton's click handler without the dropdown step:
        /// Click is raised, then Command runs, routed through CommandTarget when it is a
        /// RoutedCommand. The popup is not touched.
        /// </summary>
        protected void CommandButton_Click(object sender, RoutedEventArgs e)
        {
            // Raise our click event.
            RoutedEventArgs oClickEventArgs = new RoutedEventArgs(SplitButton.ClickEvent, this);
            RaiseEvent(oClickEventArgs);

            if (Command != null)
            {
                RoutedCommand oCommand = Command as RoutedCommand;
                if (oCommand == null)
                {
                    Command.Execute(CommandParameter);
                }
                else
                {
                    oCommand.Execute(CommandParameter, CommandTarget);
                }
            }
        }

        /// <summary>
        /// Replacing the base handler means the arrow part raises no Click, runs no command and
        /// never builds items from DropdownItemsSource.
        /// </summary>
        protected override void OpenDropButton_Click(object sender, RoutedEventArgs e)
        {
            IsOpen = !IsOpen;
        }
        #endregion // Command Button
    }
}
