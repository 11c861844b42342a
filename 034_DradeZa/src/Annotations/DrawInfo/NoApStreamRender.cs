/*
 * Adapts an annotation's INoApStreamRenderer to IAnnotationRenderer for annotations drawn without
 * an appearance stream. Its null AAMatrix makes InitGraphics skip the clip and matrix. Draw always
 * reports success. When the content is null, nothing is drawn and Rect is empty.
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
    public class NoApStreamRender : IAnnotationRenderer
    {

        private Annotation.INoApStreamRenderer NoApStreamContent;
        public BBMatrix AAMatrix { get => null; }
        public BBRectangleF Rect { get => NoApStreamContent?.Rect ?? BBRectangleF.Empty; }
        public bool HasTransparency { get => false; }
        public bool EnableBlending { get => false; }
        public bool HasGSSMask { get => false; }

        public NoApStreamRender(Annotation.INoApStreamRenderer noApStreamContent)
        {
            NoApStreamContent = noApStreamContent;
        }

        public bool Draw(APDFGraphics g, CancellationToken cancel, DrawParams pDrawParams, IRenderServicePrioritySync pauseEvent = null)
        {
            // The content gets an empty rectangle and -1 as fixed arguments, together with the
            // caller's draw params.
            NoApStreamContent?.DrawNoApStream(g, BBRectangleF.Empty, -1, pDrawParams);            
            return true;
        }
    }
}
