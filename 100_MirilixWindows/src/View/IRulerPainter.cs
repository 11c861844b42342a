/*
 * Ruler painting contract: a step size per unit length, and painting over a low-to-high range.
 */
using System.Drawing;

namespace Mirilix.Windows.View
{
  interface IRulerPainter 
  {
    float GetStepSize( float pUnitLength );
    void DoPaint( Graphics g, int pFontHeight, float pUnitLength, double pStep, double pLow, double pHigh );
  }
}
