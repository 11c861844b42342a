/*
 * Draws an annotation from its appearance content, keeping that content with the matrix and
 * rectangle that AnnotationDrawInfo.InitGraphics uses to clip and transform first. The
 * transparency properties pass through to the content and read false when it is null. Draw turns
 * on blend mode when the content asks for it and returns the content's own result.
 */
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;

using DradeZa.PDFTypes;

using Mirilix.Core.PDF;
using DradeZa.PDFTypes.Extended;
using Mirilix.Core.Utilities;
using System.Threading;

namespace DradeZa.Annotations.DrawInfo
{
    public class AppearanceStreamRender : IAnnotationRenderer
    {
        public readonly PDFContent AppearanceContent;
        public BBMatrix AAMatrix { get; private set; }
        public BBRectangleF Rect { get; private set; }
        public bool HasTransparency => AppearanceContent?.HasTransparency ?? false;
        public bool EnableBlending => AppearanceContent?.EnableBlending ?? false;
        public bool HasGSSMask => AppearanceContent?.HasGSSMask ?? false;
        
        public AppearanceStreamRender(PDFContent appearanceContent, BBMatrix AAMatrix, BBRectangleF rect)
        {
            AppearanceContent = appearanceContent;
            this.AAMatrix = AAMatrix;
            this.Rect = rect;
        }

        public bool Draw(APDFGraphics g, CancellationToken cancel, DrawParams pDrawParams, IRenderServicePrioritySync pauseEvent = null)
        {

            // Unlike the properties above, this reads AppearanceContent with no null check.
            if (AppearanceContent.EnableBlending)
            {
                g.EnableBlendMode();
            }

            return AppearanceContent.Draw(g, BBRectangleF.Empty, cancel, null, pDrawParams, pauseEvent);
        }
    }
}
