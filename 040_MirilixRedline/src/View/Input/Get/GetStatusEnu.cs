/*
 * Reports whether an input request is still running, complete or cancelled; InProgress is 0, so it
 * is the default.
 */
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Redline.View;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.View.Input;
using Mirilix.Redline.View.Input.Add;


namespace Mirilix.Redline.View.Input.Get
{
    public enum GetStatusEnu
    {
        InProgress,
        Complete,
        Cancelled
    }
}
