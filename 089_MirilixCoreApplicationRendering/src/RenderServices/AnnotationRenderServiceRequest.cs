/*
 * Carries an annotation to render and a page-space flag; Page is read from the annotation and is
 * null when it is.
 */
using Mirilix.Core.Application.Rendering;
using DradeZa;
using DradeZa.Annotations;

namespace Mirilix.Core.Application.Rendering.RenderServices
{
    public class AnnotationRenderServiceRequest : SingleRenderServiceRequest
    {
        public Annotation Annotation;
        public Page Page => Annotation?.Page;

        public bool DrawInPageSpace;
    }
}
