/*
 * Describes a tab header's drawn width, height, orientation and loan flag with a settable top and
 * left position; TabOrientation below offers Left and Right.
 */
namespace Mirilix.Windows.Dock
{
	public interface IDockTabHeaderVisual
	{
		int Width 
		{
			get;
		}

		
		int Height
		{
			get;
		}

		TabOrientation Orientation
		{
			get;
		}

		bool IsOnLoan
		{
			get;
		}

        int Top
        {
            get;
            set;
        }

        int Left
        {
            get;
            set;
        }
		
		void Invalidate();
	}

	#region Tab Orientation

    public enum TabOrientation
    {
        Left,
        Right,
    }
	#endregion
}
