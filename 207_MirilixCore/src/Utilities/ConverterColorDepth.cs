namespace Mirilix.Core.Utilities
{
	public enum ConverterColorDepth
	{
		/// <summary>
		/// Values rise with colour depth, from monochrome at 0 to 24-bit at 4.
		/// </summary>
		cMonochrome = 0,
		cGrayScale = 1,
		c16Color = 2,
		c256Color = 3,
		c24BitColor = 4,
		Color32 = 5,
		/// <summary>
		/// The output keeps the renderer's own colour depth.
		/// </summary>
		Default = 6,
	}
}
