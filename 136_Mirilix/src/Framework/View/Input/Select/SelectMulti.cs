/*
 * Selects, in one batch, the visible markup annotations on the active page that fall inside or
 * touch a rectangle dragged on the canvas. The constructor subscribes to the base class's
 * rectangle event. Drags that start on empty space go to the base class, while presses on an
 * existing annotation take the bypass path. The select-mode flag decides whether the tool stays
 * active after a selection and whether right-click and annotation selection are supported.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Properties;

namespace Mirilix.Framework.View.Input.Select {
  public class SelectMulti : SelectRectangle {
    /// <summary>
    /// In select mode the tool stays active, supports annotation selection, and treats single
    /// clicks as handled.
    /// </summary>
    private readonly bool m_bIsSelectMode;

    public SelectMulti(string pKey, bool pIsSelectMode) : base(pKey, false, false) {
      m_bIsSelectMode = pIsSelectMode;
      OnSelectRectangle += OnSelectRectanglePrivate;
    }

    /// <summary>
    /// pIntersectsAnyPoint picks between touching the rectangle and being fully inside it.
    /// </summary>
    private void OnSelectRectanglePrivate(BBRectangleF pSelectRect, bool pIntersectsAnyPoint) {
      DocumentCanvas lCanvas = ActiveDocumentCanvas;
      DocumentContext lDocumentContext = lCanvas.DocumentContext;
      if (lDocumentContext != null) {
        // Refresh is suspended for the whole batch and resumed in finally, even if selection
        // throws.
        Redline.Core.DoSuspendRefresh();
        try {
          lDocumentContext.ActiveAnnotation = null;

          Page lPage = lDocumentContext.ActivePage;
          if (lPage != null) {
            List<Annotation> lAnnotations = new List<Annotation>();

            // The rectangle is converted to page space so it can be compared with annotation
            // bounds.
            BBRectangleF lRect = lCanvas.ScreenToPDF(pSelectRect);
            float fraction = APreferences.Keg.MarkupDimFraction;
            foreach (Annotation a in lPage.Annotations.AnnotationsWithRemote) {
              if (a is AnnotationMarkup && !a.Hidden && !a.NoView) {
                // Filtered markup counts only while it is shown dimmed, matching the popup
                // visibility rule.
                if (!a.Filtered || fraction > 0) {
                  BBRectangleF lAnnotationRect = lDocumentContext.GetAnnotationRectWithGroup(a);
                  if (!pIntersectsAnyPoint && lRect.Contains(lAnnotationRect)) {
                    lAnnotations.Add(a);
                  } else if (pIntersectsAnyPoint && lRect.IntersectsWith(lAnnotationRect)) {
                    lAnnotations.Add(a);
                  }
                }
              }
            }
            // The list is passed even when empty, so a rectangle that catches nothing still
            // replaces the selection.
            lDocumentContext.SelectAnnotations(lAnnotations);
          }
        } finally {
          Redline.Core.DoResumeRefresh();
        }
      }

      // Outside select mode, the default interaction returns after every rectangle, even without a
      // document context.
      if (!m_bIsSelectMode)
      {
        Redline.Core.InputManager.SetDefaultInteraction(false);
      }
    }

    public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation) {
      // The container gets the first chance to consume the press.
      if (Redline.Core.Container.ProcessMouseDownLeft(e, null)) {
        return;
      }

      if (pAnnotation == null) {
        base.MouseDownLeft(e, pAnnotation);
        return;
      }

      BypassMouseDownLeft(e, pAnnotation);
    }

    public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation) {
      if (Redline.Core.Container.ProcessMouseMoveLeft(e, null)) {
        return;
      }

      // During a rectangle drag, moves go to the base class even over an annotation.
      if (pAnnotation == null || m_bGettingRectangle) {
        base.MouseMoveLeft(e, pAnnotation);
        return;
      }

      BypassMouseMoveLeft(e, pAnnotation);
    }

    public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation) {
      if (Redline.Core.Container.ProcessMouseUpLeft(e, null)) {
        return;
      }

      if (pAnnotation == null || m_bGettingRectangle) {
        base.MouseUpLeft(e, pAnnotation);
        return;
      }

      BypassMouseUpLeft(e, pAnnotation);
    }

    /// <summary>
    /// In select mode a single click is reported as handled without calling the base class.
    /// </summary>
    public override bool SingleClick(MouseEventArgs e) {
        if(m_bIsSelectMode)
            return true;
        else
            return base.SingleClick(e);
    }

    public override Cursor Cursor {
      get {
        return Cursors.Arrow;
      }
    }

    protected override bool SupportRightButton {
      get {
          return !m_bIsSelectMode;
      }
    }

    public override bool AllowAnnotationSelection {
      get {
          return m_bIsSelectMode;
      }
    }

    public override bool SupportSHIFT {
      get {
        return false;
      }
    }

    public override string Message {
      get {
        return Resources.StrSelectMultiMarkupMsg;
      }
    }
  }
}
