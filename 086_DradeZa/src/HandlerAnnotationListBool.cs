/*
 * Callback type that receives a list of Annotation objects plus one bool and returns nothing.
 */
using System.Collections.Generic;
using DradeZa.Annotations;

namespace DradeZa;

public delegate void HandlerAnnotationListBool(List<Annotation> pAnnotation, bool pBool);
