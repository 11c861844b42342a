/*
 * Lets an annotation-adding input build its temporary annotation on request.
 */
using System.Windows.Forms;

namespace Mirilix.Redline.View.Input.Add
{
    #region INTERFACE

    internal interface IAddAnnotation
    {
        void BuildTempAnnotation();
    }
    #endregion
}
