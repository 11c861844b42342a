/*
 * Lets the user edit, in place, the rich-text label of a line annotation that has leader lines.
 * Init picks up the pen plugin's current input annotation, marks it as editing and moving, and
 * then hands over to the base rich-text editor; Reset clears those flags. TextArea works out where
 * the editor box sits: centred between the two leader-offset points, at least as wide as the
 * unwrapped text, and turned for 90° and 270° pages. CommitText writes the editor's flattened text
 * into the annotation and rebuilds it. Init must succeed before the other members are used, since
 * most of them read the annotation field.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Util;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.View.Controls;

namespace Mirilix.Redline.View.Input.Edit
{
  public class EditLeaderLineRichTextContent : AEditRichText
  {
    /// <summary>
    /// The line annotation being edited; it is null until Init finds one and becomes null again
    /// after Reset.
    /// </summary>
    private AnnotationLine m_oAnnotLine_;

    public EditLeaderLineRichTextContent( Redline pRedline )
      : base( pRedline )
    {
      m_oAnnotLine_ = null;
    }

    public override void Init()
    {
      DocumentView oDocView = ActiveDocumentView;
      PDFDocumentTab pdfTab = oDocView.DocumentTab as PDFDocumentTab;
      // When the tab is not a PDF tab, nothing is set up and the field stays null.
      if ( pdfTab == null ) { return; }

      m_oAnnotLine_ = m_oRedline.PenPluginAux.CurrentInputAnnotation as AnnotationLine;

      // If the current input annotation is not a line, the code drops back to pan/zoom so the edit
      // mode never stays active without a target.
      if ( m_oAnnotLine_ == null )
      {
        m_oRedline.CurrentInteractionMode = InteractionModeEnu.PanZoom;
        return;
      }

      m_oAnnotLine_.Editing = true;
      m_oAnnotLine_.Moving = true;

      // base.Init is called only after the field is set, so the Annotation and RichText overrides
      // return this line and not null from then on.
      base.Init();
    }

    public override void Reset()
    {
      base.Reset();

      // get the annotation back
      if ( m_oAnnotLine_ != null )
      {
        m_oAnnotLine_.Editing = false;
        m_oAnnotLine_.Moving = false;
      }
      m_oAnnotLine_ = null;
    }

    public override void KeyDown( KeyEventArgs e )
    {
      // For measurement lines, Return ends editing, goes back to the mode held in
      // m_eReturnInterractionMode and starts a new history step; all other keys, and every key on
      // non-measure lines, go to the base editor.
      if ( e.KeyCode == Keys.Return && m_oAnnotLine_.IsMeasure )
      {
        m_oRedline.SetInteractionMode( m_eReturnInterractionMode );
        m_oRedline.StartNewHistory();
      }
      else
      {
        base.KeyDown( e );
      }
    }

    protected override Annotation Annotation
    {
      get { return m_oAnnotLine_; }
    }

    public override RectangleF TextArea
    {
      get
      {
        if ( m_oAnnotLine_ == null ) { return RectangleF.Empty; }

        PointF pt1 = m_oAnnotLine_.StartPoint;
        PointF pt2 = m_oAnnotLine_.EndPoint;
        float fBuff = m_oAnnotLine_.LeaderLength;

        // Each end is moved along a normal by LeaderLength, with the sign flipped because the
        // second call runs from pt2 to pt1; the box is centred on the midpoint of the two moved
        // points.
        PointF ptPerp1 = GraphicUtil.GetNormalFromLine( pt1, pt2, -fBuff );
        PointF ptPerp2 = GraphicUtil.GetNormalFromLine( pt2, pt1, fBuff );

        float fLength = GraphicUtil.LineLength( ptPerp1, ptPerp2 );
        PointF ptLineMid = GraphicUtil.MidPoint( ptPerp1, ptPerp2 );

        SizeF sizeText = m_oRichTextEditor.GetPreferredSize( ARTRenderer.WordWrapModeEnu.NoWrap );
        float fHeight = sizeText.Height;
        float textLength = sizeText.Width;
        // The box is never narrower than the text: if the offset segment is 100 long and the text
        // is 140 wide, the box is 140 wide.
        if ( textLength > fLength ) { fLength = textLength; }

        // Empty text measures zero high, so 1.15 times the default font size is used instead; a
        // 12-point default gives a 13.8-high box.
        if ( fHeight == 0 ) { fHeight = m_oRichTextEditor.RichText.DefaultFontSize * 1.15f; }

        RectangleF oRectf;
        // At 90° and 270° the width and height swap because the text runs along the page's other
        // axis; any other remainder, including a negative one such as -90 (C# % keeps the sign),
        // uses the unrotated layout.
        switch ( m_oAnnotLine_.Page.Rotate % 360 )
        {
          case 0:
          case 180:
            oRectf = new RectangleF( ptLineMid.X - fLength / 2.0f, ptLineMid.Y - fHeight / 2.0f, fLength, fHeight );
            break;
          case 270:
          case 90:
            oRectf = new RectangleF( ptLineMid.X - fHeight / 2.0f, ptLineMid.Y - fLength / 2.0f, fHeight, fLength );
            break;
          default:
            oRectf = new RectangleF( ptLineMid.X - fLength / 2.0f, ptLineMid.Y - fHeight / 2.0f, fLength, fHeight );
            break;
        }

        return oRectf;
      }
    }

    protected override float SelectionBuffer
    {
      get { return 4.5f; }
    }

    public override DradeZa.Fonts.RichText.PDFRichText RichText
    {
      get { return m_oAnnotLine_.RichText; }
    }

    public override System.Drawing.Color InteriorColor
    {
      get { return Color.Transparent; }
    }

    public override bool CommitText()
    {
      if ( m_oAnnotLine_ != null )
      {
        String sContents = m_oRichTextEditor.RichText.GetFlatText();

        // Edit comes before the change and Rebuild after it, the same bracket SaveEraseActions in
        // EraseInk uses for ink edits.
        m_oAnnotLine_.Edit();
        m_oAnnotLine_.UpdateContentsFromRichText( sContents );
        m_oAnnotLine_.Rebuild();
        InvalidateRichText( false );
        return true;
      }
      // Returns false when there is no annotation to commit to.
      return false;
    }

    public override ARTRenderer.DisplayModeEnu DisplayMode
    {
      get { return ARTRenderer.DisplayModeEnu.WrapBounds; }
    }

    public override ARTRenderer.WordWrapModeEnu WordWrapMode
    {
      get { return ARTRenderer.WordWrapModeEnu.NoWrap; }
    }
  }
}
