using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations.Status;
using Mirilix.Core.Localization;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Dialogs.Markup
{
    /// <summary>
    /// Manages a document's custom status models: each listed with its states, a new one added
    /// from a name and its states separated by commas (the first is the default), a chosen one
    /// deleted. OK writes the models into the document's script as one undo step; Cancel puts the
    /// document's models back as they were.
    /// </summary>
    public class DialogManageStatus : Dialog
    {
        private ListBox listBoxModels;
        private TextBox textBoxName;
        private TextBox textBoxStates;
        private Button buttonAdd;
        private Button buttonDelete;

        private readonly StateModels m_oStateModels;
        private readonly List<StateModelCustom> m_oAdded = new List<StateModelCustom>();
        private readonly List<StateModelCustom> m_oRemoved = new List<StateModelCustom>();

        public DialogManageStatus(StateModels pStateModels)
        {
            m_oStateModels = pStateModels;
            InitializeComponent();
            foreach (AStateModel model in pStateModels)
            {
                if (model is StateModelCustom custom && custom.Key.StartsWith(StateModels.CUSTOM_STATE_PREFIX))
                    listBoxModels.Items.Add(custom);
            }
            buttonAdd.Click += buttonAdd_Click;
            buttonDelete.Click += buttonDelete_Click;
            buttonOK.Click += buttonOK_Click;
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            string name = textBoxName.Text.Trim();
            string[] states = textBoxStates.Text.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).Distinct().ToArray();
            if (name.Length == 0 || states.Length == 0)
                return;
            string key = StateModels.CUSTOM_STATE_PREFIX + name.Replace(" ", "_");
            if (listBoxModels.Items.Cast<StateModelCustom>().Any(m => m.Key == key))
                return;

            StateModelCustom model = m_oStateModels.Add(key, name, states, states.ToDictionary(s => s, s => s), states[0]);
            m_oAdded.Add(model);
            listBoxModels.Items.Add(model);
            textBoxName.Clear();
            textBoxStates.Clear();
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            StateModelCustom model = listBoxModels.SelectedItem as StateModelCustom;
            if (model == null)
                return;
            m_oStateModels.Remove(model.Key);
            if (!m_oAdded.Remove(model))
                m_oRemoved.Add(model);
            listBoxModels.Items.Remove(model);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (m_oAdded.Count == 0 && m_oRemoved.Count == 0)
                return;
            Document doc = m_oStateModels.Document;
            doc.TransactionStart(CoreLoc.Translated.StrManageStatus);
            try
            {
                m_oStateModels.Commit();
            }
            finally
            {
                doc.TransactionEnd();
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (DialogResult != DialogResult.OK)
            {
                foreach (StateModelCustom model in m_oAdded)
                    m_oStateModels.Remove(model.Key);
                foreach (StateModelCustom model in m_oRemoved)
                    m_oStateModels.Add(model);
            }
            base.OnFormClosed(e);
        }

        private void InitializeComponent()
        {
            listBoxModels = new ListBox { Name = "listBoxModels", Location = new Point(12, 12), Size = new Size(300, 108), FormattingEnabled = true };
            listBoxModels.Format += (s, e) => e.Value = ModelText((StateModelCustom)e.ListItem);
            textBoxName = new TextBox { Name = "textBoxName", Location = new Point(12, 130), Size = new Size(100, 20) };
            textBoxStates = new TextBox { Name = "textBoxStates", Location = new Point(118, 130), Size = new Size(194, 20) };
            buttonAdd = new Button { Name = "buttonAdd", Location = new Point(156, 158), Size = new Size(75, 23), Text = CoreLoc.Translated.StrAdd };
            buttonDelete = new Button { Name = "buttonDelete", Location = new Point(237, 158), Size = new Size(75, 23), Text = CoreLoc.Translated.StrDelete };
            SuspendLayout();

            buttonOK.Location = new Point(156, 196);
            buttonCancel.Location = new Point(237, 196);

            ClientSize = new Size(324, 231);
            Controls.Add(listBoxModels);
            Controls.Add(textBoxName);
            Controls.Add(textBoxStates);
            Controls.Add(buttonAdd);
            Controls.Add(buttonDelete);
            Name = "DialogManageStatus";
            Text = CoreLoc.Translated.StrManageStatus;
            ResumeLayout(false);
            PerformLayout();
        }

        private static string ModelText(StateModelCustom pModel)
        {
            return pModel.UIText + ": " + String.Join(", ", pModel.States.Select(pModel.LookupUIText));
        }
    }
}
