/*
 * Holds the save mode and the slide name that DistilleryPowerPointDoc.WriteAsPdf compares against
 * each slide's name.
 */
namespace Mirilix.Distillery.PowerPoint
{
    public class SlideSelection
    {
        public WhatToSave WhatToSave { get; set; }
        public string ActiveSlide { get; set; }
        public SlideSelection(WhatToSave whatToSave, string activeSlide)
        {
            this.WhatToSave = whatToSave;
            this.ActiveSlide = activeSlide;
        }
    }
}
