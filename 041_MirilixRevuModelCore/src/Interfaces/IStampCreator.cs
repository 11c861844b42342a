/*
 * Creates a stamp from subject, author, size in points, opacity, rotation, template, blend mode
 * and colors.
 */
using Mirilix.Core.Graphics;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.Model.Core.Interfaces
{
    public interface IStampCreator
    {
        void CreateStamp(string pSubject, string pAuthor, float pWPts, float pHPts, int pOpacity, int pRotation, StampTemplateEnum pTemplate, string pBlendMode, BBColor pTextColor, BBColor pLineColor);
    }
}
