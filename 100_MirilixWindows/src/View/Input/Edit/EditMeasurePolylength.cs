/*
 * Edits polyline length measurements by reusing all of the perimeter editor's behaviour, including
 * the Shift caption drag; the constructor only forwards its arguments to the base.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Security;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;

namespace Mirilix.Windows.View.Input.Edit
{
  internal class EditMeasurePolylength : EditMeasurePerimeter
  {
    /// <summary>
    /// Routines to work on annotations produced by measurement tools.
    /// </summary>
    public EditMeasurePolylength(InputManager pInputManager, UnitsManager pUnitsManager,
      BatchAnnotationManager pBatchAnnotationManager, string pKey)
      : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
    {
    }
  }
}
