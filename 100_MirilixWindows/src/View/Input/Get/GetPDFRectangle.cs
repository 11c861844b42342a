/*
 * Turns a rectangle drawn with the inherited rectangle-selection interaction into a PDF-space
 * result. The base raises OnSelectRectangle with a screen rectangle, and while the status is
 * InProgress the handler converts it to PDF coordinates and sets Complete. Init sets InProgress,
 * and AquireRectangle returns the stored rectangle and sets Cancelled. Redline close, a mode
 * switch, or a document switch or close when switching is not allowed, cancels an in-progress
 * pick. With ShowBanner set, the new document view gets an instruction banner whose close button
 * returns to the default interaction.
 */
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using DradeZa;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.View.Input.Get {

  public class GetPDFRectangle : Select.SelectRectangle, IGetPDF {

    private GetStatusEnu m_eStatus;
    private BBRectangleF m_oRectangle;
    private bool m_bAllowDocumentSwitching;


    public GetPDFRectangle(InputManager pInputManager, Mirilix.Windows.Support.Units.UnitsManager pUnitsManager, Mirilix.Windows.Support.Annotations.BatchAnnotationManager pBatchAnnotationManager, string pKey)
        : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey, false, false) {
      m_eStatus = GetStatusEnu.Cancelled;
      m_oRectangle = (BBRectangleF)BBRectangle.Empty;
      m_bAllowDocumentSwitching = false;
      Redline.Core.OnRedlineClosing += new Handler(m_oRedline_OnRedlineClosing);
      this.OnSelectRectangle += this.GetRectangle_OnSelectRectangle;
    }

    public override Cursor Cursor {
      get {
        return CursorManager.CrossHair;
      }
    }

    public override string Message {
      get {
        return Core.Localization.CoreLoc.Translated.StrSelectRectangle;
      }
    }

    public override bool AllowAnnotationSelection { get { return false; } }

    public bool AllowDocumentSwitching {
      get {
        return m_bAllowDocumentSwitching;
      }
      set {
        m_bAllowDocumentSwitching = value;
      }
    }

    public bool ShowBanner { get; set; }

    // When the redline closes, our text box may lose focus which can lead to a deadlock if we are waiting on 
    // a mutex on a different thread to update our status. To prevent this, we must listen for the redline closing
    // to make sure our status gets cancelled.
    private void m_oRedline_OnRedlineClosing() {
      // check this when redline closes instead of the global c_oRedline_OnRedlineClosing which may occur before this gets checked
      if (m_eStatus == GetStatusEnu.InProgress) {
        m_eStatus = GetStatusEnu.Cancelled;
      }
    }

    public override void OnBeforeDocumentContextSwitch(Core.Framework.DocumentView.IDocumentContextCore pDocumentContextOld, Core.Framework.DocumentView.IDocumentContextCore pDocumentContextNew) {
      // Applies only when switching is disallowed: staying within one document keeps the pick,
      // while any other switch cancels it.
      if (!m_bAllowDocumentSwitching) {
        if (pDocumentContextOld != null && pDocumentContextNew != null && pDocumentContextOld.Document == pDocumentContextNew.Document) {
          return;
        }

        if (m_eStatus == GetStatusEnu.InProgress) {
          m_eStatus = GetStatusEnu.Cancelled;
        }
      }

      // The banner logic runs whatever the status or switching setting is, but only when the new
      // context is not already showing a banner.
      if (pDocumentContextNew is DocumentContext pContextNew &&
          !pContextNew.ShowBanner &&
          ShowBanner) {
        if (pDocumentContextOld is DocumentContext pContextOld) {
          // Matching banners in the document being left are hidden before one is shown in the new
          // view.
          pContextOld.DocumentView.HideAllSimilarBanners();
        }

        pContextNew.BannerInfo = new Banner.Info {
          buttons = Banner.ButtonsEnu.None,
          closeButtonText = Core.Localization.CoreLoc.Translated.StrESC,
          closeButtonEventHandler = (sender, eventArgs) => {
            // Closing the banner switches to the default interaction.
            this.InputManager.SetDefaultInteraction();
          },
          message = Core.Localization.CoreLoc.Translated.StrSelectRectangleInstructions
        };
        pContextNew.ShowBanner = true;
        pContextNew.DocumentView.DocumentCanvas.LightRefresh(true);
      }
    }

    public override void OnDocumentContextClosed(DocumentContext pDocumentContext) {
      // Closing a document cancels an in-progress pick unless document switching is allowed.
      if (!m_bAllowDocumentSwitching && m_eStatus == GetStatusEnu.InProgress) {
        m_eStatus = GetStatusEnu.Cancelled;
      }
    }

    public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush) {
      if (m_eStatus == GetStatusEnu.InProgress) {
        m_eStatus = GetStatusEnu.Cancelled;
      }
    }

    private void GetRectangle_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft) {
      if (m_eStatus == GetStatusEnu.InProgress) {
        // The base reports the rectangle in screen coordinates, and it is converted using the
        // active canvas. A rectangle reported while no pick is in progress clears the stored one
        // instead.
        m_oRectangle = this.ActiveDocumentCanvas.ScreenToPDF(pRectangle);
        m_eStatus = GetStatusEnu.Complete;
      } else {
        m_oRectangle = (BBRectangleF)BBRectangle.Empty;
      }
    }

    public override void Init() {
      // m_oRectangle is not reset here, so the previous pick's value remains until the next
      // selection.
      m_eStatus = GetStatusEnu.InProgress;
    }

    public GetStatusEnu Status {
      get {
        return m_eStatus;
      }
    }

    public BBRectangleF AquireRectangle() {
      m_eStatus = GetStatusEnu.Cancelled;
      return m_oRectangle;
    }
  }
}
