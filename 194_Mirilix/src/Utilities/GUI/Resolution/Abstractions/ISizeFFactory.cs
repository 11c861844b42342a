using System.Drawing;


namespace Mirilix.Utilities.GUI.Resolution.Abstractions
{


	/// <summary>
	/// Create and modify values
	/// </summary>
	public interface ISizeFFactory
	{

		/// <summary>
		/// Create with width and height in pixel.
		/// </summary>
		/// <param name="pEdge"></param>
		/// <returns></returns>
		SizeF Create(float pEdge);


		/// <summary>
		/// Create with width and height with DPI.
		/// </summary>
		/// <param name="pWidth"></param>
		/// <param name="pHeight"></param>
		/// <returns></returns>
		SizeF Create(float pWidth, float pHeight);
	}
}
