/*
 * Interaction mode that behaves like DefaultInteraction but reports hyperlinks in PDF content as
 * allowed.
 */
namespace Mirilix.Redline.View.Input
{
    public class PanZoomInteraction : DefaultInteraction
    {
        public PanZoomInteraction(Redline pRedline)
            : base(pRedline)
        {
        }

        internal override bool AllowHyperlinksInPDF
        {
            get
            {
                return true;
            }
        }
    }
}
