/*
 * Builds SizeF values, either square from one edge or from a width and a height.
 */
using System.Drawing;

namespace Mirilix.Utilities.GUI.Resolution
{
	public interface ISizeFFactory
	{
		SizeF Create(float pEdge);
		SizeF Create(float pWidth, float pHeight);
	}
}
