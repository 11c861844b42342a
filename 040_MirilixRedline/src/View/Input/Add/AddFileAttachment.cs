/*
 * Lets the user embed a file as a file-attachment annotation in two steps. Init asks for a file,
 * and the next left click places the annotation at the snapped PDF point. The placement is wrapped
 * in one undo group, which is ended with a label on success or cancelled on failure. The chosen
 * file name is cleared after every click, so each placement needs a fresh Init.
 * BuildTempAnnotation creates the default template, and MouseDownLeft copies its data into new
 * annotations.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;

using Mirilix.Redline.Properties;
using Mirilix.Redline.View.DocumentTab.PDFTab;

namespace Mirilix.Redline.View.Input.Add
{
    public class AddFileAttachment : DefaultInteraction, IAddAnnotation
    {
        /// <summary>
        /// Set by Init from the file dialog and cleared in MouseDownLeft's outer finally. While it
        /// is null, clicks are ignored.
        /// </summary>
        String m_pFileName;

        public AddFileAttachment(Redline pRedline) : base(pRedline)
        {
            m_pFileName = null;
        }

        public override void Init()
        {
            base.Init();

            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Title = Resources.EmbedAFile;
                dlg.Multiselect = false;
                if (dlg.ShowDialog(m_oRedline) == DialogResult.OK)
                {
                    m_pFileName = dlg.FileName;
                }
                else
                {
                    // Cancelling the dialog leaves the mode at once, so this interaction never
                    // waits for a click without a file.
                    m_oRedline.CurrentInteractionMode = m_oRedline.StampHelper.DefaultInterractionMode;
                }
            }
        }

        public override bool AllowAnnotationSelection { get { return false; } }
        public override Cursor Cursor { get { return DefaultInteraction.FileAttachmentCursor; } }
        public override String Message { get { return Resources.ClickPointEmbeddedFile; } }

        /// <summary>
        /// The inner finally closes the undo group however the attach step ends. If an exception is
        /// thrown before bIsAdded becomes true, the group is cancelled rather than recorded.
        /// </summary>
        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_pFileName == null)
                return;

            DocumentView oView = ActiveDocumentView;
            PDFDocumentTab pPDFTab = oView.DocumentTab as PDFDocumentTab;
            if (pPDFTab == null)
                return;

            try
            {

                PointF pPoint = m_oRedline.SnapHelper.GetSnapPointPDF(oView,
                    oView.ScreenToPDF(e.Location));

                AnnotationFileAttachment nl = null;
                bool bIsAdded = false;
                try
                {
                    m_oRedline.UndoRedo.Begin(pPDFTab.Document, "", pPDFTab.SubView.ActivePage.PageNumber);
                    nl = m_oRedline.ActivePage.AddAnnotation(AnnotationTypeEnu.FileAttachment) as
                        AnnotationFileAttachment;

                    if (m_oRedline.FileAttachmentDefaults is AnnotationFileAttachment)
                    {
                        // Copies the user's default appearance (icon and file name display, for
                        // example) onto the new annotation before the file is attached.
                        nl.SetData(m_oRedline.FileAttachmentDefaults.GetData(false), false);
                    }

                    bIsAdded = nl.AttachFile(m_pFileName);

                    if (bIsAdded)
                    {
                        nl.PointF = pPoint;
                        nl.Rebuild();
                        if (m_oRedline.AppendFiles)
                        {
                            m_oRedline.PackageTab.SetDefaultAnnotation(nl);
                        }
                    }
                    else
                    {
                        // A failed attach removes the just-added annotation again, so the page
                        // does not keep an empty attachment.
                        nl.CancelAdd();
                    }
                }
                finally
                {
                    if (bIsAdded)
                    {
                        m_oRedline.UndoRedo.End(pPDFTab.Document, Resources.Attachment +
                            " " + nl.DisplayText, m_oRedline.GetAnnotationImage(nl));
                    }
                    else
                    {
                        m_oRedline.UndoRedo.Cancel(pPDFTab.Document);
                    }
                }

                if (bIsAdded)
                {
                    // Only a successfully added annotation becomes active. The interaction mode
                    // returns to the default in both cases.
                    pPDFTab.SubView.ActiveAnnotation = nl;
                }

                m_oRedline.CurrentInteractionMode =
                    m_oRedline.StampHelper.DefaultInterractionMode;
            }
            finally
            {
                m_pFileName = null;
            }
        }

        /// <summary>
        /// Runs its body only when no file-attachment defaults exist yet. It builds them on the
        /// temporary page with a paperclip icon and a hidden file name, so repeated calls keep any
        /// defaults the user already changed.
        /// </summary>
        public void BuildTempAnnotation()
        {
            if (!(m_oRedline.FileAttachmentDefaults is AnnotationFileAttachment))
            {
                m_oRedline.FileAttachmentDefaults = m_oRedline.TempPage.AddAnnotation(AnnotationTypeEnu.FileAttachment);

                AnnotationFileAttachment pFileAttachment = m_oRedline.FileAttachmentDefaults as AnnotationFileAttachment;

                pFileAttachment.Icon = AnnotationFileAttachment.FileAttachmentIconEnum.Paperclip;
                pFileAttachment.ShowFileName = false;

                pFileAttachment.Rebuild();
            }
        }
    }
}
