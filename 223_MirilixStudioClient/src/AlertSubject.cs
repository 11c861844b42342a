/*
 * Plain data holder for one alert entry, with public fields for its type, values, page position,
 * annotation and child subject names.
 */
using System.Collections.Generic;
using DradeZa.Annotations;

namespace Mirilix.Studio.Client
{
    public class AlertSubject
    {
        public string Type;
        public int Value;
        public string DisplayValue;
        public string PagePosition;
        public AnnotationMarkup Annot;
        public List<string> ChildrenSubjects;
    }
}
