/*
 * Exposes a settable tab image and a settable TabOrientation.
 */
using System.Drawing;

namespace Mirilix.Windows.Dock
{
	public interface IDockTabHeader
	{
		  Image Image
        {
            get;
            set;
        }

        TabOrientation Orientation
        {
            get;
            set;
        }

	}
}
