/*
 * Callback type that receives an Annotation3D and a View3D and returns nothing.
 */
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;

namespace DradeZa;

public delegate void HandlerAnnotation3DView3D(Annotation3D pAnnotation3D, View3D pView3D);
