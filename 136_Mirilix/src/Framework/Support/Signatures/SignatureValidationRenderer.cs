/*
 * Draws the large validation icon for a signature state at the top-left corner of the given
 * graphics surface. The icon is drawn as a square of 32 UI units, scaled for high-resolution
 * displays. Nothing is drawn when the state has no icon.
 */
using DradeZa;
using DradeZa.Forms.Signature;
using Mirilix.Utilities.GUI.Support;
using DradeZa.PDFGraphicsWin.GDI;

namespace Mirilix.Framework.Support.Signatures
{
	public class SignatureValidationRenderer : ISignatureValidationRenderer
	{
		public void Render(DradeZa.PDFGraphics.Rendering.APDFGraphics pGraphics, DigitalSignature.ValidationEnum pValidation)
		{
			System.Drawing.Bitmap validationImage = SignatureImages.GetValidationImage(pValidation);
			if (validationImage != null)
			{
				// The 32 matches the large icon set, and scaling keeps it the same apparent size
				// on high-DPI screens.
				int iconSize = FormsUtil.ScaleUIHiRes(32);
				pGraphics.DrawRenderSurface(new PDFBitmapGDI(validationImage), 0f, 0f, (float)iconSize, (float)iconSize);
			}
		}
	}
}
