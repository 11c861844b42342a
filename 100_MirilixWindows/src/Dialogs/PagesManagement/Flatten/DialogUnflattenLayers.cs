using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DradeZa.OptionalContent;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.Dialogs.PagesManagement.Flatten
{
    /// <summary>
    /// Lets the user pick the layers whose flattened markups are restored by unflatten. The list
    /// holds the layers the flattened markups of the chosen pages were put on, and a None entry
    /// when some of them were flattened without a layer.
    /// </summary>
    public class DialogUnflattenLayers : Form
    {
        private readonly CheckedListBox _listLayers;
        private List<IOCGroup> _groups = new List<IOCGroup>();
        private bool _hasNone;

        public DialogUnflattenLayers()
        {
            Text = CoreLoc.Translated.StrUnflattenMarkups;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, AutoSize = true, Padding = new Padding(8) };
            layout.Controls.Add(new Label { Text = CoreLoc.Translated.StrLayers, AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            _listLayers = new CheckedListBox { Width = 280, Height = 200, CheckOnClick = true, IntegralHeight = false };
            layout.Controls.Add(_listLayers, 0, 1);

            var buttonOK = new Button { Text = CoreLoc.Translated.StrOK, DialogResult = DialogResult.OK };
            var buttonCancel = new Button { Text = CoreLoc.Translated.StrCancel, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true };
            buttons.Controls.Add(buttonCancel);
            buttons.Controls.Add(buttonOK);
            layout.Controls.Add(buttons, 0, 2);

            Controls.Add(layout);
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
        }

        /// <summary>
        /// Fills the list. Returns false when there is no layer to choose from (the caller then
        /// restores every flattened markup). All entries start checked; when one of the layers
        /// carries the given layer name, only it (and None) start checked.
        /// </summary>
        /// <param name="pMultiDocs">True when the layers come from more than one document (each
        /// document's layers are listed on their own)</param>
        /// <param name="pGroups">The layers the flattened markups were put on</param>
        /// <param name="pHasNone">True when some flattened markups have no layer</param>
        /// <param name="pLayerName">The layer name chosen in the flatten dialog, or null</param>
        public bool Init(bool pMultiDocs, List<IOCGroup> pGroups, bool pHasNone, string pLayerName)
        {
            _groups = pGroups != null ? new List<IOCGroup>(pGroups) : new List<IOCGroup>();
            _hasNone = pHasNone;
            _listLayers.Items.Clear();

            if (_groups.Count == 0)
            {
                return false;
            }

            bool named = !string.IsNullOrEmpty(pLayerName) && _groups.Exists(g => GetName(g) == pLayerName);
            foreach (IOCGroup group in _groups)
            {
                string name = GetName(group);
                _listLayers.Items.Add(name, !named || name == pLayerName);
            }
            if (_hasNone)
            {
                _listLayers.Items.Add(Properties.Resources.StrNone, true);
            }
            return true;
        }

        /// <summary>
        /// The checked layers, in the order they were listed.
        /// </summary>
        public List<IOCGroup> GetSelectedIOCGroups()
        {
            var selected = new List<IOCGroup>();
            for (int i = 0; i < _groups.Count; i++)
            {
                if (_listLayers.GetItemChecked(i))
                {
                    selected.Add(_groups[i]);
                }
            }
            return selected;
        }

        /// <summary>
        /// True when the markups flattened without a layer are restored too.
        /// </summary>
        public bool GetSelectedLayerNone()
        {
            return _hasNone && _listLayers.GetItemChecked(_groups.Count);
        }

        private static string GetName(IOCGroup pGroup)
        {
            return (pGroup as OCGroup)?.Name ?? String.Empty;
        }
    }
}
