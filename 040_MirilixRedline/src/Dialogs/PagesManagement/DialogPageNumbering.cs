/*
 * Shows and edits page numbering labels for a set of pages. Init fills the style, prefix and start
 * controls from the label at the active page, and the OK and Clear handlers apply or remove labels
 * for the pages in m_oCurrentDocItem. Each change runs inside one document transaction that is
 * ended on success and cancelled otherwise.
 */
using System;
using System.Collections.Generic;
using Mirilix.Redline.Properties;
using DradeZa.Util;

namespace Mirilix.Redline.Dialogs.PagesManagement
{
    public partial class DialogPageNumbering : DialogPageManBase
    {
        public DialogPageNumbering()
        {
            InitializeComponent();
        }

        #region Init

        internal override bool Init(Redline pRedline, PDF.Document pActiveDocument, int pActivePage, List<int> pSelectedPages)
        {
            // If the base setup fails, false is returned and the numbering controls are left
            // untouched.
            if (!base.Init(pRedline, pActiveDocument, pActivePage, pSelectedPages)) return false;

            // restore style and prefix
            var oCatalog = pActiveDocument.DocCatalog;
            var oPageLabelBuilder = oCatalog.GetPageLabelBuilder(pActivePage);
            if (oPageLabelBuilder != null)
            {
                // The combo box items follow the order of PageLabelStyle, so the enum value serves
                // as the index here and is cast back in ButtonOK_Click.
                m_oComboBoxStyle.SelectedIndex = (int)oPageLabelBuilder.Style;
                m_oTextBoxPrefix.Text = oPageLabelBuilder.Prefix;
                m_oNumericUpDownStart.Value = oPageLabelBuilder.Start;
            }
            else
            {
                m_oComboBoxStyle.SelectedIndex = 0;
                m_oTextBoxPrefix.Text = "";
                // Defaults are the first style, no prefix, and numbering from 1, which is the
                // spinner's minimum.
                m_oNumericUpDownStart.Value = 1;
            }

            return true;
        }

        #endregion Init

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            var iStyle = (PageLabelBuilder.PageLabelStyle)m_oComboBoxStyle.SelectedIndex;
            var sPrefix = m_oTextBoxPrefix.Text;
            var iStart = (int)m_oNumericUpDownStart.Value;
            var bOK = false;
            // Without a current document item, nothing is changed.
            if (m_oCurrentDocItem != null && m_oCurrentDocItem.Document != null)
            {
                var oPDFDocument = m_oCurrentDocItem.Document;
                oPDFDocument.TransactionStart(Resources.DialogPageNumberingMessageTransaction, PDF.DocTransRebuildEnum.DocTransRebuildOutline, null);
                try
                {
                    // bOK stays false if SetPageLabels returns false or throws. In both cases the
                    // finally block cancels the transaction, and an exception still propagates.
                    bOK = oPDFDocument.DocCatalog.SetPageLabels(m_oCurrentDocItem.Pages, iStyle, sPrefix, iStart, false);
                }
                finally
                {
                    if (bOK)
                        oPDFDocument.TransactionEnd();
                    else
                        oPDFDocument.TransactionCancelInvoke(m_oRedline, true);
                }
            }
        }

        /// <summary>
        /// The designer gives this button DialogResult Yes, so a modal dialog closes with Yes once
        /// this handler returns.
        /// </summary>
        private void m_oButtonClear_Click(object sender, EventArgs e)
        {
            if (m_oCurrentDocItem != null && m_oCurrentDocItem.Document != null)
            {
                var oPDFDocument = m_oCurrentDocItem.Document;
                var bOK = false;
                oPDFDocument.TransactionStart(Resources.DialogPageNumberingTransaction, PDF.DocTransRebuildEnum.DocTransRebuildOutline, null);
                try
                {
                    oPDFDocument.DocCatalog.ClearPageLabels(m_oCurrentDocItem.Pages);
                    // This is set only after ClearPageLabels returns, so an exception cancels the
                    // transaction.
                    bOK = true;
                }
                finally
                {
                    if (bOK)
                        oPDFDocument.TransactionEnd();
                    else
                        oPDFDocument.TransactionCancelInvoke(m_oRedline, true);
                }
            }
        }
    }
}
