using System.Drawing;
using System.Windows.Forms;

using Mirilix.Utilities;
using Mirilix.Framework;
using Mirilix.Framework.View;
using DradeZa.Annotations;


namespace Mirilix
{
    /// <summary>
    /// A delegate that will be called when render needed on annotation
    /// </summary>
    /// <param name="pAnnotation3D">3D annotation</param>
    /// <param name="pRectangleF">Normalized rect in relation to page for the render</param>
    /// <returns></returns>
    public delegate BB3DControl HandlerAnnotation3DRectangleF(Annotation3D pAnnotation3D, RectangleF pRectangleF);
}
