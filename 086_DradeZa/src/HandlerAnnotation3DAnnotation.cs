/*
 * Callback type that receives an Annotation3D together with an Annotation and returns nothing.
 */
using DradeZa.Annotations;

namespace DradeZa;

public delegate void HandlerAnnotation3DAnnotation(Annotation3D pAnnotation3D, Annotation pAnnotation);
