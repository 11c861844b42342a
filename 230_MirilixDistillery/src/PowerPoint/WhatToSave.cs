
/*
 * Declares the PowerPoint choices of which part of a presentation to save.
 */
namespace Mirilix.Distillery.PowerPoint
{
    public enum WhatToSave { ActiveSlide, AllSheets, Selection };
}
