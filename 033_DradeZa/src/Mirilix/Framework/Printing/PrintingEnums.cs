using System.Drawing;
using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Framework.Printing

{
	//
	//		Delegates and Interrfaces
	//
	#region Delegates and Interfaces

	public delegate APDFGraphics CreateGraphics(Bitmap bmp, int dpi);

	#endregion //Delegates and Interfaces

}
