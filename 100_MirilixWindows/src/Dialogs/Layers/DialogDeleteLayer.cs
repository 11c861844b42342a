using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DradeZa;
using DradeZa.OptionalContent;
using Mirilix.Core.Localization;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Dialogs.Layers
{
    /// <summary>
    /// Deletes the chosen layers of a document. OK takes the layers and the layer groups out of
    /// the document's optional content and, as the two check boxes choose, removes from every page
    /// the markups on those layers and the page content drawn in them, as one undo step.
    /// </summary>
    public class DialogDeleteLayer : Dialog
    {
        private Label labelLayers;
        private CheckBox checkBoxAnnotations;
        private CheckBox checkBoxContent;

        private Document m_oDocument;
        private HashSet<OCGroup> m_oOCGroups;
        private HashSet<OCOrder> m_oGroupOrders;

        public DialogDeleteLayer()
        {
            InitializeComponent();
            buttonOK.Click += buttonOK_Click;
        }

        /// <summary>
        /// Takes the orders to delete: the layers they name and the layer groups among them. False
        /// when they hold nothing to delete.
        /// </summary>
        public bool SetParameters(HashSet<OCOrder> pOCOrders)
        {
            m_oOCGroups = new HashSet<OCGroup>();
            m_oGroupOrders = new HashSet<OCOrder>();
            List<string> names = new List<string>();
            foreach (OCOrder order in pOCOrders)
            {
                if (order == null)
                    continue;
                if (m_oDocument == null)
                    m_oDocument = order.OCConfiguration.OCProperties.Document;
                if (order.OrderType == OCOrder.OrderTypeEnum.Group)
                    m_oGroupOrders.Add(order);
                else if (order.OCGroup != null && m_oOCGroups.Add(order.OCGroup))
                    names.Add(order.OCGroup.Name);
            }
            labelLayers.Text = CoreLoc.Translated.StrDeleteLayerColon + " " + String.Join(", ", names);
            return m_oDocument != null && (m_oOCGroups.Count > 0 || m_oGroupOrders.Count > 0);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            m_oDocument.TransactionStart(CoreLoc.Translated.StrDeleteLayer);
            try
            {
                if (m_oOCGroups.Count > 0)
                {
                    foreach (Page page in m_oDocument.DocCatalog.Pages)
                        page.LayerDeleteContent(m_oOCGroups, checkBoxAnnotations.Checked, checkBoxContent.Checked, false, 0);
                    m_oDocument.DocCatalog.OptionalContentDelete(m_oOCGroups);
                }
                if (m_oGroupOrders.Count > 0)
                    m_oDocument.DocCatalog.OptionalContentDelete(m_oGroupOrders);
                m_oDocument.TransactionEnd();
            }
            catch (Exception ex)
            {
                m_oDocument.TransactionCancel(true);
                Mirilix.Framework.Redline.Core.DoErrorMessage(ex.Message);
                DialogResult = DialogResult.None;
            }
        }

        private void InitializeComponent()
        {
            labelLayers = new Label { Name = "labelLayers", Location = new Point(12, 15), Size = new Size(300, 40) };
            checkBoxAnnotations = new CheckBox { Name = "checkBoxAnnotations", AutoSize = true, Location = new Point(12, 62), Text = CoreLoc.Translated.StrDeleteLayerAnnotations };
            checkBoxContent = new CheckBox { Name = "checkBoxContent", AutoSize = true, Location = new Point(12, 88), Text = CoreLoc.Translated.StrDeleteLayerContentOnPage };
            SuspendLayout();

            buttonOK.Location = new Point(156, 122);
            buttonCancel.Location = new Point(237, 122);

            ClientSize = new Size(324, 157);
            Controls.Add(labelLayers);
            Controls.Add(checkBoxAnnotations);
            Controls.Add(checkBoxContent);
            Name = "DialogDeleteLayer";
            Text = CoreLoc.Translated.StrDeleteLayer;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
