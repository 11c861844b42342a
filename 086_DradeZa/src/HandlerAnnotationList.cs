/*
 * Callback type that receives a list of Annotation objects and returns nothing.
 */
using System.Collections.Generic;
using DradeZa.Annotations;

namespace DradeZa;

public delegate void HandlerAnnotationList(List<Annotation> pAnnotation);
