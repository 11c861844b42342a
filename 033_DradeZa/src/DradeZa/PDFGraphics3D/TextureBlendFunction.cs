/*
 * Lists six texture blend modes, numbered 0 through 5 in declaration order.
 */
using System.Runtime.CompilerServices;
namespace DradeZa.PDFGraphics3D
{
	public enum TextureBlendFunction
	{
		None,
		Multiple,
		Add,
		Replace,
		Blend,
		Decal
	}
}
