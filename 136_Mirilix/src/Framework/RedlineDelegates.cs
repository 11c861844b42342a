using DradeZa.PDFGraphics3D.Scene;

namespace Mirilix.Framework
{
    /// <summary>
    /// Reports a new value of one cross-section setting of a 3D annotation.
    /// </summary>
    public delegate void HandlerCSIDfloat(SectionPlane.CrossSectionValueID pID, float pPercent);

    /// <summary>
    /// Registers the settings object pUserSettings under pKey elsewhere; returns whether it was taken.
    /// </summary>
    public delegate bool HandlerStringUserSettingsRetBool(string pKey, IUserSettings pUserSettings);
}
