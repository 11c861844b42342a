using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DradeZa.Actions;
using DradeZa.Forms;
using Mirilix.Core.Localization;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.AcroForms
{
    using Dock = System.Windows.Controls.Dock;
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// The fields a reset-form action resets, ticked in a list of the document's top-level fields
    /// (the action's own document, or the active one for a new action). GetUnselectedFields returns
    /// the unticked ones, which the action stores as its excluded fields.
    /// </summary>
    public class DialogResetFormOptions : BBWindow
    {
        private readonly List<CheckBox> _checkBoxes = new List<CheckBox>();

        /// <summary>
        /// Without a list of unselected fields the action's own selection is shown: its excluded
        /// fields unticked, or, for a list of included fields, every other field unticked.
        /// </summary>
        public DialogResetFormOptions(ActionResetForm pAction, List<string> pUnselectedFields)
        {
            Title = CoreLoc.Translated.StrResetForm;
            Width = 360;
            Height = 420;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            List<string> fields = pAction != null ? pAction.GetFieldNames() : GetActiveDocumentFieldNames();

            List<string> unselected = pUnselectedFields;
            if (unselected == null && pAction != null)
            {
                List<string> limitList = pAction.GetFieldNamesLimitList();
                if (limitList != null)
                {
                    unselected = pAction.IsExclusion() ? limitList : fields.Where(field => !limitList.Contains(field)).ToList();
                }
            }

            var listBoxFields = new ListBox { Margin = new Thickness(8) };
            foreach (string field in fields)
            {
                var checkBox = new CheckBox { Content = field, Margin = new Thickness(2), IsChecked = unselected == null || !unselected.Contains(field) };
                _checkBoxes.Add(checkBox);
                listBoxFields.Items.Add(checkBox);
            }

            var buttonOK = new Button { Content = CoreLoc.Translated.StrOK, IsDefault = true, MinWidth = 75, Margin = new Thickness(0, 0, 8, 0) };
            buttonOK.Click += (s, e) => DialogResult = true;
            var buttonCancel = new Button { Content = CoreLoc.Translated.StrCancelAccessText, IsCancel = true, MinWidth = 75 };

            var buttons = new DockPanel { Margin = new Thickness(0, 0, 8, 8), LastChildFill = false };
            DockPanel.SetDock(buttonCancel, Dock.Right);
            DockPanel.SetDock(buttonOK, Dock.Right);
            buttons.Children.Add(buttonCancel);
            buttons.Children.Add(buttonOK);

            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(listBoxFields);
            Content = panel;
        }

        private static List<string> GetActiveDocumentFieldNames()
        {
            var fields = new List<string>();
            AcroForm acroForm = Redline.Core.ActiveDocument?.DocCatalog?.AcroForm;
            if (acroForm != null)
            {
                foreach (AcroFormField field in acroForm)
                {
                    if (!(field is AcroFormFieldButtonPushbutton) && field.Parent == null)
                    {
                        fields.Add(field.NameFull);
                    }
                }
            }

            return fields;
        }

        public List<string> GetUnselectedFields()
        {
            return _checkBoxes.Where(checkBox => checkBox.IsChecked != true).Select(checkBox => (string)checkBox.Content).ToList();
        }
    }
}
