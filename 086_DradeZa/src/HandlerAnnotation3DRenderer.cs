/*
 * Callback type that receives an Annotation3D and an A3DRenderer and returns nothing.
 */
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D.Rendering;

namespace DradeZa;

public delegate void HandlerAnnotation3DRenderer(Annotation3D pAnnotation3D, A3DRenderer renderer);
