using Mirilix.Core.Graphics;
using Mirilix.Windows.View.Input;

namespace Mirilix.Windows.View
{

    /// <summary>
    /// Interface that allows sender to verify drag/drop start and end locations.
    /// </summary>
    public interface IPDFDragCutoutPoints
    {
      /// <summary>
      /// Returns both the start and end points of the cutout drag through out parameters.
      /// </summary>
      void GetPDFDragCutoutPoints(out BBPointF pStartPointPDFDragCutout, out BBPointF pEndPointPDFDragCutout);
    }
}
