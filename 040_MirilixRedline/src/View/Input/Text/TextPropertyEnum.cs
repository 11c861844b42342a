/*
 * Names text properties: font, size, spacing, horizontal scale, rise, color and outline.
 */
using System.Drawing;

namespace Mirilix.Redline.View.Input.Text {
    #region ENUMERATION

    public enum TextPropertyEnum {
        Font,
        FontSize,
        CharSpace,
        WordSpace,
        HoriScale,
        Rise,
        TextColor,
        OutlineColor,
        OutlineWidth,
    }

    #endregion
}
