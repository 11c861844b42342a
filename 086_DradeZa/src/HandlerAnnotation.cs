/*
 * Callback type that receives a single Annotation and returns nothing.
 */
using DradeZa.Annotations;

namespace DradeZa;

public delegate void HandlerAnnotation(Annotation pAnnotation);
