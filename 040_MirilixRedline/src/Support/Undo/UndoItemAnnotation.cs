/*
 * Records one annotation change so it can be undone. The constructor saves the annotation, its
 * document, its page index and its serialized data. Each undo method then works on the live page,
 * scrolls the document view to the markup, and on an exception reports it and returns false.
 * UndoAdd and UndoEdit find the annotation again by its NameID on the stored page, while
 * UndoDelete re-adds the saved object.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Windows.Forms;
using DradeZa;
using DradeZa.Native;
using DradeZa.Settings;
using DradeZa.Enums;
using DradeZa.Imaging;
using DradeZa.Annotations;
using DradeZa.Util;
using DradeZa.Execute;
using Mirilix.Redline.View;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.Properties;
using Mirilix.Interops.Redline.Application;

namespace Mirilix.Redline.Support.Undo
{
    internal class UndoItemAnnotation : UndoItem
    {
        #region Member

        /// <summary>
        /// Holds the last annotation object seen; GetMarkup overwrites it with whatever the page
        /// lookup by NameID returns.
        /// </summary>
        private Annotation markup;
        private Document doc;
        /// <summary>
        /// The page is kept as an index, so GetMarkup and GetPage read the page from the document
        /// catalog at undo time.
        /// </summary>
        private Int32 pageIndex;
        /// <summary>
        /// Holds the serialized annotation data, which UndoEdit swaps with the markup's current
        /// data on every call.
        /// </summary>
        private string sAnnotData;

        #endregion // Member


        #region Overrides

        protected override String MenuItemText
        {
            get { return markup.DisplayText; }
        }

        protected override Image MenuItemImage
        {
            get { return null; }
        }

        #endregion // Overrides


        #region Constructor

        public UndoItemAnnotation(Redline pRedline, UndoDocument pUndoDocument, Annotation pAnnotation, UndoItemCommand pUndoItemCmd)
            : base(pRedline, pUndoDocument, pUndoItemCmd)
        {
            // With a null annotation nothing is saved and no menu item is built.
            if (pAnnotation != null)
            {
                doc = pAnnotation.Doc;
                markup = pAnnotation;
                pageIndex = pAnnotation.Page.Index;
                sAnnotData = pAnnotation.GetData();
                BuildMenuItem();
            }
        }

        #endregion // Constructor


        #region Member

        private Annotation GetMarkup()
        {
            Page page = doc.DocCatalog.Pages[pageIndex];

            markup = page.FindAnnotation(markup.NameID);

            return markup;
        }

        private Page GetPage()
        {
            Page page = doc.DocCatalog.Pages[pageIndex];
            return page;
        }

        #endregion // Member


        #region DockTabUndoUI Member - (Hook)

        public override bool UndoAdd()
        {
            try
            {
                DocumentView dview = m_oRedline.ActiveViewManager.DocumentView;

				// Deleting needs the PDF tab's viewer, so any other tab type makes the undo return
				// false before anything is changed.
				PDFDocumentTab docTab = dview.DocumentTab as PDFDocumentTab;
				if (docTab == null)
					return false;

                Annotation markup = this.GetMarkup();
                if (markup != null)
                {
                    dview.JumpToMarkup(markup, true);

                    // Undoing an addition deletes the annotation, and the result of that delete is
                    // what this method returns.
                    bool bRes = markup.Page.DeleteAnnotation(markup);

                    // Clears the viewer's active annotation so it no longer refers to the markup
                    // just removed from the page.
                    docTab.GetPDFViewer().ActiveAnnotation = null;

                    return bRes;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return false;
        }

        public override bool UndoEdit()
        {
            try
            {
                Annotation markup = this.GetMarkup();
                if (markup != null)
                {
                    // The current data is read before the saved data is restored, so the two can
                    // swap. For example, with saved A and current B, one call leaves the markup
                    // holding A and sAnnotData holding B, and a second call brings B back.
                    string sEditedData = markup.GetData();

                    // refresh the previous data
                    markup.SetData(sAnnotData, true);

                    sAnnotData = sEditedData;
                    
					DocumentView dview = m_oRedline.ActiveViewManager.DocumentView;
					dview.JumpToMarkup(markup, true);

                    return true;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return false;
        }

        public override bool UndoDelete()
        {
            try
            {
                DradeZa.Page page = this.GetPage();
                // Restores the saved object itself rather than a GetMarkup lookup, putting it back
                // on the stored page.
                page.ReAddAnnotation(markup);

                DocumentView dview = m_oRedline.ActiveViewManager.DocumentView;
                dview.JumpToMarkup(markup, true);

                return true;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return false;
        }


        #endregion // DockTabUndoUI Member - (Hook)


    }
}
