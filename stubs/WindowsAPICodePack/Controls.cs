// Replacement for Microsoft.WindowsAPICodePack.Dialogs.Controls: the custom controls of the common file dialog,
// kept as values (text, visibility, state, items and selection) that the caller sets and reads back.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.WindowsAPICodePack.Dialogs;

namespace Microsoft.WindowsAPICodePack.Dialogs.Controls
{
    public abstract class CommonFileDialogControl
    {
        protected CommonFileDialogControl(string name, string text)
        {
            Name = name;
            Text = text;
        }

        public string Name { get; }

        public string Text { get; set; }

        public bool Visible { get; set; } = true;

        public bool Enabled { get; set; } = true;

        /// <summary>A prominent control is shown beside the dialog's own buttons.</summary>
        public bool IsProminent { get; set; }
    }

    public class CommonFileDialogGroupBox : CommonFileDialogControl
    {
        public CommonFileDialogGroupBox(string name, string text) : base(name, text) { }

        public Collection<CommonFileDialogControl> Items { get; } = new Collection<CommonFileDialogControl>();
    }

    public class CommonFileDialogLabel : CommonFileDialogControl
    {
        public CommonFileDialogLabel(string name, string text) : base(name, text) { }
    }

    public class CommonFileDialogButton : CommonFileDialogControl
    {
        public CommonFileDialogButton(string name, string text) : base(name, text) { }

        public event EventHandler Click { add { } remove { } }
    }

    public class CommonFileDialogCheckBox : CommonFileDialogControl
    {
        private bool _isChecked;

        public CommonFileDialogCheckBox(string name, string text, bool isChecked) : base(name, text)
        {
            _isChecked = isChecked;
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value)
                    return;
                _isChecked = value;
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler CheckedChanged;
    }

    public class CommonFileDialogComboBoxItem
    {
        public CommonFileDialogComboBoxItem(string text) { Text = text; }

        public string Text { get; set; }
    }

    public class CommonFileDialogComboBox : CommonFileDialogControl
    {
        public CommonFileDialogComboBox(string name) : base(name, "") { }

        public Collection<CommonFileDialogComboBoxItem> Items { get; } = new Collection<CommonFileDialogComboBoxItem>();

        private int _selectedIndex = -1;

        /// <summary>Setting another index raises SelectedIndexChanged.</summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (_selectedIndex == value)
                    return;
                _selectedIndex = value;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler SelectedIndexChanged;

        /// <summary>Takes every item off the combo (and off the dialog it is shown in).</summary>
        public void RemoveAllItems(CommonSaveFileDialog dialog)
        {
            Items.Clear();
            SelectedIndex = -1;
        }

        /// <summary>Puts the given items in the combo and selects the one showing selectedText (the first when none does).</summary>
        public void SetComboBoxItems(IEnumerable<CommonFileDialogComboBoxItem> items, string selectedText)
        {
            Items.Clear();
            foreach (CommonFileDialogComboBoxItem item in items)
                Items.Add(item);
            int index = Items.Select(i => i.Text).ToList().IndexOf(selectedText);
            SelectedIndex = Items.Count == 0 ? -1 : Math.Max(index, 0);
        }

        /// <summary>Shows the combo's items in the dialog; the first one is selected when none is.</summary>
        public void AttachItems(CommonSaveFileDialog dialog)
        {
            if (SelectedIndex < 0 && Items.Count > 0)
                SelectedIndex = 0;
        }
    }

    public class CommonFileDialogRadioButtonListItem
    {
        public CommonFileDialogRadioButtonListItem(string text) { Text = text; }

        public string Text { get; set; }
    }

    public class CommonFileDialogRadioButtonList : CommonFileDialogControl
    {
        public CommonFileDialogRadioButtonList(string name) : base(name, "") { }

        public Collection<CommonFileDialogRadioButtonListItem> Items { get; } = new Collection<CommonFileDialogRadioButtonListItem>();

        public int SelectedIndex { get; set; } = -1;
    }
}
