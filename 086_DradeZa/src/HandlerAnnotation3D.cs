/*
 * Callback type that receives a single Annotation3D and returns nothing.
 */
using DradeZa.Annotations;

namespace DradeZa;

public delegate void HandlerAnnotation3D(Annotation3D pAnnotation3D);
