/*
 * Groups a page's annotation and popup draw lists and reports whether any of their renderers needs
 * transparency, blending or a soft mask.
 */
using System.Collections.Generic;
using System.Linq;
using DradeZa.Annotations.DrawInfo;

namespace DradeZa
{
    public class PageAnnotationsDrawInfo
    {
        #region Fields and Properties
        public List<AnnotationDrawInfo> AnnotationsToDraw;
        public List<AnnotationDrawInfo> PopupsToDraw;
        /// <summary>
        /// Each flag is true if any renderer in either list has it, so both lists must be non-null
        /// when a flag is read.
        /// </summary>
        public bool HasTransparency => AnnotationsToDraw.Any(ann => ann.Renderer.HasTransparency) || PopupsToDraw.Any(ann => ann.Renderer.HasTransparency);
        public bool EnableBlending => AnnotationsToDraw.Any(ann => ann.Renderer.EnableBlending) || PopupsToDraw.Any(ann => ann.Renderer.EnableBlending);
        public bool HasGSSMask => AnnotationsToDraw.Any(ann => ann.Renderer.HasGSSMask) || PopupsToDraw.Any(ann => ann.Renderer.HasGSSMask);
        #endregion
    }
}
