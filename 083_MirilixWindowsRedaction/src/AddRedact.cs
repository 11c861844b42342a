/*
 * Turns the user's selections into redaction annotations on the active page. A dragged area
 * arrives in screen coordinates and is converted to PDF space and snapped. A double-click looks up
 * image rectangles under the pointer. A text selection is handed to the
 * "SelectedText.MarkForRedaction" feature. CreateRedact adds one redact annotation per rectangle,
 * passing in the temporary annotation that BuildTempAnnotation keeps on the temp page, and groups
 * several rectangles into one batch record.
 */
namespace Mirilix.Windows.Redaction
{
  using System.Collections.Generic;
  using System.Drawing;
  using System.Windows.Forms;

  using Mirilix.Core.Application.Annotations;
  using Mirilix.Core.Application.Definitions;
  using Mirilix.Core.Application.DocumentView;
  using Mirilix.Core.Graphics;
  using Mirilix.Core.Localization.Labels;
  using Mirilix.Core.Localization.Properties;
  using DradeZa;
  using DradeZa.Actions;
  using DradeZa.Annotations;
  using DradeZa.Dependencies;
  using DradeZa.PDFGraphics;
  using DradeZa.Security;
  using Mirilix.Revu.Model.Core.Base.Interactions.SelectText;
  using Mirilix.Revu.Model.Core.Enums;
  using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
  using Mirilix.Revu.Model.Core.Support;
  using Mirilix.Types.Core.Graphics;
  using Mirilix.Types.Core.Sounds;
  using Mirilix.Windows.Dependencies;
  using Mirilix.Windows.PDF.Dependencies;
  using Mirilix.Windows.UI.Selectors;
  using Mirilix.Windows.User;
  using Mirilix.Windows.Utilities;
  using Mirilix.Windows.View;
  using Mirilix.Windows.View.Input;
  using Mirilix.Windows.View.Input.Select;

  using ReadOnly = Mirilix.Core.Application.Definitions.ReadOnly;

  public class AddRedact : SelectText, IAddAnnotation
  {
    public AddRedact(InputManager pInputManager, string pKey)
      : base(pInputManager, pKey)
    {
    }

    public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
    {
      // Null flags give false, so the tool is refused when no security flags are available;
      // otherwise the comment permission decides.
      return (pDocSecurityFlags == null) ? false : pDocSecurityFlags.CanComment;
    }

    public override string Message => Resources.StrAddRedactMsg;

    /// <summary>
    /// Deselection runs before base.Init, so no earlier text selection is still active when the
    /// tool starts.
    /// </summary>
    public override void Init()
    {
      // remove all text selection
      this.DeselectAllText(true);

      // initialize
      base.Init();
    }

    public override bool GenericSelectionSupported => true;

    public override bool UseTextBoxAsDefault => false;

    public override bool SupportSnapToGrid => true;

    public override bool InterceptShift => false;

    public override bool IsCursorSupported => false;

    public override bool AllowAnnotationSelection => false;

    public override bool SupportTextContextMenu => false;

    #region Events

    protected override void OnSelectGeneric(BBRectangleF pRectangle, bool pRightToLeft)
    {
      // A generic selection is a single dragged area in screen space, so pScreenSpace is true and
      // neither text nor image is set. CreateRedact then converts and snaps it, and no batch is
      // opened for this one rectangle.
      this.CreateRedact(
        new List<BBRectangleF> { pRectangle },
        true,
        false,
        false);
    }

    protected override void OnSelectText(List<BBRectangleF> pSelectedText)
    {
      ((AFeature)Redline.Core.FeatureManager["SelectedText.MarkForRedaction"]).Enabled = true;
      // The selected rectangles are not turned into annotations here. The feature is set enabled
      // first and then executed.
      Redline.Core.FeatureManager["SelectedText.MarkForRedaction"].Execute();
    }

    public override void DoubleClick(MouseEventArgs e)
    {
      DradeZa.Page activePage = Redline.Core.ActivePage;
      if (activePage == null)
      {
        return;
      }

      PDFImageData imageData = activePage.ImageData;
      List<BBRectangleF> foundRectangles;
      // The click point is converted to PDF space before the lookup. The rectangles found are
      // therefore passed with pScreenSpace false and pRepresentsImage true, so they are placed
      // without snapping. If several are found, they share one batch with the image label.
      if (imageData != null && imageData.FindImageRectangles(this.ActiveDocumentCanvas.ScreenToPDF(e.Location.ToBB()), out foundRectangles))
      {
        this.CreateRedact(foundRectangles, false, false, true);
      }
    }

    /// <summary>
    /// CreateRedact already ends with DoViewRefresh, so the double-click path does its own refresh.
    /// </summary>
    protected override bool RefreshAfterDoubleClick => false;

    public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
    {
      DocumentContext documentContext = pDocumentCanvas.DocumentContext;
      if (documentContext == null)
      {
        return;
      }

      DradeZa.Page activePage = documentContext.ActivePage;
      BBPointF pdfPoint = pDocumentCanvas.ScreenToPDF(e.Location.ToBB());
      WinPDFFactory winPdfFactory = PDFFactory.Worker as WinPDFFactory;
      // The pointer is sent to the page's annotations as a mouse-move trigger in PDF coordinates.
      // The zoom passed is the document scale times the base scale on each axis, along with the
      // current modifier keys. The annotation that ProcessTrigger returns replaces pAnnotation for
      // the base handler.
      TriggerItem trigger = new TriggerItem(pdfPoint, TriggerItem.TriggerItemEnu.MouseMove, winPdfFactory.GetBBMouseEventArgs(e), false);
      Annotation newAnnotation = activePage.Annotations.ProcessTrigger(
        trigger,
        documentContext.Rotation,
        documentContext.Scale * Redline.BaseScaleX,
        documentContext.Scale * Redline.BaseScaleY,
        Redline.BaseScaleX,
        Redline.BaseScaleY,
        this.SHIFTDown,
        this.CTRLDown,
        this.ALTDown,
        null);
      base.MouseMove(pDocumentCanvas, e, newAnnotation);
    }
    #endregion

    #region Helpers
    /// <summary>
    /// Create a redaction comment that covers the provided area
    /// </summary>
    private void CreateRedact(List<BBRectangleF> pRectangles, bool pScreenSpace, bool pRepresentsText, bool pRepresentsImage)
    {
      DocumentCanvas canvas = this.ActiveDocumentCanvas;
      DocumentContext context = canvas.DocumentContext;
      // Returns before anything is added when the canvas has no document context. An empty list
      // also returns before any batch is opened, so Begin and End stay paired.
      if (context == null)
      {
        return;
      }

      int count = pRectangles.Count;
      if (count == 0)
      {
        return;
      }

      // A batch is opened only for two or more rectangles. A single redaction is added on its own.
      bool multipleRedactions = count > 1;

      // begin the batch operation, which will make all these operations
      // occur as if they were one
      if (multipleRedactions)
      {
        // The batch label follows the kind of selection. Text is checked before image, so if both
        // flags were set the text label would be used.
        if (pRepresentsText)
        {
          Redline.Core.BatchAnnotationManager.Begin(Redline.Core.ActiveDocument, Resources.StrFeatureMarkTextForRedaction, context.GetPagePosition());
        }
        else if (pRepresentsImage)
        {
          Redline.Core.BatchAnnotationManager.Begin(Redline.Core.ActiveDocument, Resources.StrMarkImageForRedaction, context.GetPagePosition());
        }
        else
        {
          Redline.Core.BatchAnnotationManager.Begin(Redline.Core.ActiveDocument, Resources.StrFeatureMarkForRedaction, context.GetPagePosition());
        }
      }

      // make sure we tell it to end the tracking record, even if anything
      // fails in the middle
      try
      {
        // add the annotations
        foreach (BBRectangleF rectangle in pRectangles)
        {
          // add the annotation - don't have Revu add it for us due to memory
          // issues while doing batch operations
          AnnotationRedact redact = context.ActivePage.Annotations.Add(AnnotationTypeEnu.Redact, Redline.Core.TempAnnotation as AnnotationRedact) as AnnotationRedact;
          BBRectangleF realRectangle = rectangle;
          if (pScreenSpace)
          {
            // Only generic selections arrive in screen space. Text and image rectangles are
            // already in PDF space and are used as given.
            realRectangle = canvas.ScreenToPDF(rectangle);
          }
          realRectangle.Inflate(.5f, .5f);    // make the redaction mark a little larger than the text around it
          if (pRepresentsText || pRepresentsImage) // in this case pRectangle is already in PDF space, because GetCharacterRect does not support screen rotation
          {
            redact.RectangleF = realRectangle;
          }
          else
          {
            // Only generic areas go through GetSnapRectanglePDF, which matches SupportSnapToGrid.
            // Text and image marks keep their exact inflated bounds.
            redact.RectangleF = Redline.Core.UnitsManager.GetSnapRectanglePDF(canvas, realRectangle);
          }

          redact.Rebuild();

          // because we're adding directly and not doing things properly,
          // we need to manually store as a default
          if (Revu.Application.DynamicDefault)
          {
            // Each redact added in the loop is passed to the defaults manager while DynamicDefault
            // is on.
            Revu.Application.DefaultsManager.SetDefaultAnnotation(redact, true);
          }
        }
      }
      finally
      {
        // end the batch operation
        if (multipleRedactions)
        {
          // End runs under the same condition as Begin and sits in the finally block. The batch is
          // therefore closed even when adding an annotation throws partway through the loop.
          Redline.Core.BatchAnnotationManager.End(Redline.Core.ActiveDocument);
        }
      }

      // refresh stuff
      Redline.Core.DoViewRefresh();
    }
    #endregion

    #region IAddAnnotation Members

    public void BuildTempAnnotation()
    {
      // A new Redact temp annotation is added to the temp page and rebuilt only when
      // CheckCleanTempAnnotation returns true. CreateRedact later passes that temp annotation to
      // Add for each new redact.
      if (this.CheckCleanTempAnnotation<AnnotationRedact>())
      {
        Redline.Core.TempAnnotation = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Redact, null);
        Redline.Core.TempAnnotation.Rebuild();
      }
    }

    public bool ShowTempAnnotationInProperties => true;

    #endregion
  }
}
