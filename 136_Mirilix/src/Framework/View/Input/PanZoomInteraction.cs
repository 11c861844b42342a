using System.Windows.Forms;
using Mirilix.Core.Graphics;
using DradeZa.Security;

namespace Mirilix.Framework.View.Input {
  /// <summary>
  /// Supports magnification using a mouse wheel
  /// and panning using a mouse or arrow keys
  /// </summary>
  public class PanZoomInteraction : AInteraction {

    public PanZoomInteraction(string pKey) : base(pKey) { }

    public PanZoomInteraction(InputManager pInputManager, Mirilix.Framework.Support.Units.UnitsManager pUnitsManager, Mirilix.Framework.Support.Annotations.BatchAnnotationManager pBatchAnnotationManager, string pKey)
        : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey) { }

    /// <summary>
    /// Security validation
    /// </summary>
    /// <param name="pDocSecurityFlags">flags</param>
    /// <returns>true if successful</returns>
    public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags) {
      // Every security flag combination is accepted, so panning and zooming stay available on any
      // document.
      return true;
    }

    internal override bool AllowHyperlinksInPDF {
      get { return true; }
    }

    /// <summary>
    /// Touch input is converted to mouse input only while an annotation is active; otherwise this
    /// returns false.
    /// </summary>
    public override bool RedirectTouchToMouse {
      get {
        // we want to allow touch panning on tablet if there is an active annotation
        // so that there is a way to manipulate the annotation without using the Keyboard
        if (ActiveDocumentCanvas.DocumentContext.ActiveAnnotation != null) {
          return true;
        }
        return false;
      }
    }
  }
}
