using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Core.Localization;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Windows.Dialogs.PagesManagement.Flatten
{
    using Redline = Mirilix.Framework.Redline;
    using DockTabMarkup = Mirilix.Framework.Tabs.DockTabMarkup;

    /// <summary>
    /// The properties the popup of each flattened markup lists: one row per column of the Markups
    /// tab (keyed by the column's serialization key, which the flatten's lookup reads the markup's
    /// value by), checked to be listed, and whether the popup offers to hide the layer the markups
    /// are flattened to (only while a layer is assigned).
    /// </summary>
    public class DialogFlattenPopupOptions : Form
    {
        private readonly CheckedListBox _listProperties;
        private readonly CheckBox _checkBoxIncludeLayerOption;
        private readonly List<string> _keys = new List<string>();

        public DialogFlattenPopupOptions(Dictionary<string, FlattenMarkupPopupPropertiyItem> pProperties, bool pAssignLayer, bool pIncludePopupLayerOption)
        {
            Text = CoreLoc.Translated.StrPopupOptions;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, AutoSize = true, Padding = new Padding(8) };
            layout.Controls.Add(new Label { Text = CoreLoc.Translated.StrShowPropertiesInPopup, AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);

            _listProperties = new CheckedListBox { Width = 260, Height = 280, CheckOnClick = true, IntegralHeight = false };
            // Stored rows keep their order; columns the Markups tab gained since follow them.
            List<TLColumn> columns = GetMarkupColumns();
            IEnumerable<TLColumn> ordered = columns.OrderBy(c => pProperties != null && pProperties.ContainsKey(c.SerializationKey) ? pProperties[c.SerializationKey].Index : int.MaxValue);
            foreach (TLColumn column in ordered)
            {
                FlattenMarkupPopupPropertiyItem item = null;
                pProperties?.TryGetValue(column.SerializationKey, out item);
                _keys.Add(column.SerializationKey);
                _listProperties.Items.Add(column.Text, item != null && item.Checked);
            }
            layout.Controls.Add(_listProperties, 0, 1);

            _checkBoxIncludeLayerOption = new CheckBox { Text = CoreLoc.Translated.StrIncludeOptionToHideLayer, AutoSize = true, Checked = pIncludePopupLayerOption, Enabled = pAssignLayer };
            layout.Controls.Add(_checkBoxIncludeLayerOption, 0, 2);

            var buttonOK = new Button { Text = CoreLoc.Translated.StrOK, DialogResult = DialogResult.OK };
            var buttonCancel = new Button { Text = CoreLoc.Translated.StrCancel, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true };
            buttons.Controls.Add(buttonCancel);
            buttons.Controls.Add(buttonOK);
            layout.Controls.Add(buttons, 0, 3);

            Controls.Add(layout);
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
        }

        /// <summary>
        /// Whether the popup offers to hide the layer the markups are flattened to.
        /// </summary>
        public bool IncludePopupLayerOption
        {
            get { return _checkBoxIncludeLayerOption.Checked; }
        }

        /// <summary>
        /// The rows as shown, each with its position and check state, keyed by column.
        /// </summary>
        public Dictionary<string, FlattenMarkupPopupPropertiyItem> GetProperties()
        {
            var properties = new Dictionary<string, FlattenMarkupPopupPropertiyItem>();
            for (int i = 0; i < _keys.Count; i++)
            {
                properties[_keys[i]] = new FlattenMarkupPopupPropertiyItem(i, _listProperties.GetItemChecked(i));
            }
            return properties;
        }

        /// <summary>
        /// The properties listed before any are chosen: the Markups tab's columns in its order, the
        /// ones the tab shows checked.
        /// </summary>
        public static Dictionary<string, FlattenMarkupPopupPropertiyItem> GetDefaultProperties()
        {
            var properties = new Dictionary<string, FlattenMarkupPopupPropertiyItem>();
            DockTabMarkup markups = Redline.Core.DockTabs["Markups"] as DockTabMarkup;
            List<TLColumn> columns = GetMarkupColumns();
            for (int i = 0; i < columns.Count; i++)
            {
                string key = columns[i].SerializationKey;
                properties[key] = new FlattenMarkupPopupPropertiyItem(i, markups != null && markups.GetColumnVisibleCache(key));
            }
            return properties;
        }

        /// <summary>
        /// The Markups tab's built-in columns followed by its custom ones.
        /// </summary>
        private static List<TLColumn> GetMarkupColumns()
        {
            var columns = new List<TLColumn>();
            DockTabMarkup markups = Redline.Core.DockTabs["Markups"] as DockTabMarkup;
            if (markups != null)
            {
                columns.AddRange(markups.DefaultColumns.Where(c => c != null));
                if (markups.UserDefinedColumns != null)
                {
                    columns.AddRange(markups.UserDefinedColumns.Where(c => c != null && !columns.Any(b => b.SerializationKey == c.SerializationKey)));
                }
            }
            return columns;
        }
    }
}
