/*
 * Names the four edges a panel can dock to, plus None.
 */
using System.Windows.Forms;

namespace Mirilix.Redline.Dock {
    #region ENUMERATION

    public enum DockSideEnu {
        Left,
        Right,
        Bottom,
        Top,
        None,
    };

    #endregion
}
