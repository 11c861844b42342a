/*
 * Edits the rich-text caption of a line annotation in place. Init takes the input manager's
 * current annotation as the line and marks it editing and moving before the base editor starts. If
 * there is no line, it falls back to the default interaction; Reset clears the marks. TextArea
 * centers the editor box on the caption position, CommitText writes the text back and rebuilds the
 * line, and Return on a measurement line switches to the stored return interaction.
 */
using System.Windows.Forms;
using Mirilix.Core.Application;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Fonts.RichText;
using DradeZa.PDFGraphics;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.View.Input.Edit;
using Mirilix.Core.Utilities;
using Rectangle = Mirilix.Core.Graphics.BBRectangleF;
using PdfPoint = Mirilix.Core.Graphics.BBPointF;
using Size = Mirilix.Core.Graphics.BBSizeF;

namespace Mirilix.Windows.View.Input.Edit;
using Redline = Mirilix.Framework.Redline;

public class EditLeaderLineRichTextContent : AEditRichText
{
    /// <summary>
    /// Set in Init and cleared in Reset; while null, TextArea is empty and CommitText returns
    /// false.
    /// </summary>
    private AnnotationLine m_oAnnotationLine;

    public EditLeaderLineRichTextContent(InputManager pInputManager, UnitsManager pUnitsManager,
        BatchAnnotationManager pBatchAnnotationManager, string pKey) 
        : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
    {
        m_oAnnotationLine = null;
    }

    public override Cursor OutsideAnnotationCursor
    {
        get
        {
            // The dimension cursor is shown outside the annotation only when the interaction to
            // return to is "AddLeaderLine".
            return m_sReturnInterractionMode == "AddLeaderLine" ? CursorManager.Dimension : base.OutsideAnnotationCursor;
        }
    }

    public override bool InterceptEscape => false;

    public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
    {
        if (pDocSecurityFlags == null)
            return false;

        return pDocSecurityFlags.CanComment;
    }

    public override void ShowProperties()
    {
        Redline.Core.FeatureManager["ShowPropertiesTab"].Execute();
    }

    protected override void OnTabKey(bool pShift, bool pCTRL)
    {
        // Only Ctrl+Tab does anything, moving to the next rich-text annotation of the same kind;
        // plain Tab is ignored here.
        if (pCTRL)
            Revu.Application.SwitchToNextLikeRichTextAnnotation(Annotation);
    }

    public override void Init()
    {
        var documentCanvas = ActiveDocumentCanvas;
        var documentContext = documentCanvas.DocumentContext;
        // Without a document context this returns before base.Init, leaving the line unset.
        if (documentContext == null)
            return;

        m_oAnnotationLine = InputManager.CurrentInputAnnotation as AnnotationLine;
        if (m_oAnnotationLine == null)
        {
            InputManager.SetDefaultInteraction(false);
            return;
        }

        // The line is marked editing and moving before base.Init runs.
        m_oAnnotationLine.Editing = true;
        m_oAnnotationLine.Moving = true;
        base.Init();
    }

    public override void Reset()
    {
        base.Reset();

        // The marks are cleared only if Init had set a line.
        if (m_oAnnotationLine != null)
        {
            m_oAnnotationLine.Editing = false;
            m_oAnnotationLine.Moving = false;
        }

        m_oAnnotationLine = null;
    }

    public override bool KeyDown(KeyEventArgs e)
    {
        // Return on a measurement line ends editing by switching to the stored interaction and
        // refreshing the document, and the key is reported as handled; other keys go to the base
        // handler.
        if (e.KeyData == Keys.Return && m_oAnnotationLine.IsMeasure)
        {
            var document = m_oAnnotationLine.Document;
            InputManager.SetCurrentInteraction(m_sReturnInterractionMode);
            Redline.Core.DoViewRefresh(document);
            return true;
        }

        return base.KeyDown(e);
    }

    protected override Annotation Annotation => m_oAnnotationLine;

    public override Rectangle TextArea
    {
        get
        {
            if (m_oAnnotationLine == null)
                return Rectangle.Empty;

            PdfPoint center = m_oAnnotationLine.CaptionPosition;
            Size size = m_oRichTextEditor!.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
            float height = size.Height;
            float width = size.Width;

            // Empty text has zero preferred height, so the fallback is 1.15 times the default font
            // size, e.g. 10 gives 11.5.
            if (height == 0)
                height = m_oRichTextEditor.RichText.DefaultFontSize * 1.15f;

            Rectangle rect;

            // On pages rotated 90 or 270 degrees, width and height swap. Example: a 60×12 size at
            // center (100,200) gives (70,194,60,12) normally and (94,170,12,60) when rotated.
            switch (m_oAnnotationLine.Page.Rotate % 360)
            {
                case 90:
                case 270:
                    rect = new Rectangle(center.X - (height / 2), center.Y - (width / 2), height, width);
                    break;
                default:
                    rect = new Rectangle(center.X - (width / 2), center.Y - (height / 2), width, height);
                    break;
            }

            return rect;
        }
    }

    protected override float SelectionBuffer
    {
        get { return 4.5f; }
    }

    public override DradeZa.Fonts.RichText.PDFRichText RichText
    {
        get { return m_oAnnotationLine.RichText; }
    }

    public override BBColor InteriorColor
    {
        get
        {
            return BBColor.Transparent;
        }
    }

    #region control point manipulation

    public override bool CommitText()
    {
        if (m_oAnnotationLine != null)
        {
            // The flattened text is applied through Edit, UpdateContentsFromRichText and Rebuild,
            // in that order, before the editor is invalidated.
            var richText = m_oRichTextEditor!.RichText.GetFlatText();
            m_oAnnotationLine.Edit();
            m_oAnnotationLine.UpdateContentsFromRichText(richText);
            m_oAnnotationLine.Rebuild();
            InvalidateRichText(false);
            // The repaint area is the screen bounding box of the line's start and end points,
            // grown by 30 on each side.
            var rect = GraphicUtil.FindBoundingBoxPoints(new[]
            {
                ActiveDocumentCanvas.PDFToScreen(m_oAnnotationLine.StartPoint),
                ActiveDocumentCanvas.PDFToScreen(m_oAnnotationLine.EndPoint)
            });
            rect.Inflate(30, 30);
            using (var region = new System.Drawing.Region(rect.ToGDI()))
                ActiveDocumentCanvas.Invalidate(region);
            return true;
        }

        return false;
    }

    #endregion control point manipulation

    public override ARTRenderer.DisplayModeEnu DisplayMode
    {
        get { return ARTRenderer.DisplayModeEnu.LeaderLine; }
    }

    public override ARTRenderer.WordWrapModeEnu WordWrapMode
    {
        // This matches the wrap mode TextArea uses when asking for the editor's preferred size.
        get { return ARTRenderer.WordWrapModeEnu.LineReturnsOnly; }
    }
}
