/*
 * Callback type that receives an Annotation3D and one bool and returns nothing.
 */
using DradeZa.Annotations;

namespace DradeZa;

public delegate void HandlerAnnotation3DBool(Annotation3D pAnnotation3D, bool pBool);
