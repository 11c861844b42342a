/*
 * Picks an icon type name for a selection of markups. A single markup is tested against a fixed
 * list of special kinds before its annotation type is used. Several markups share one icon name
 * only when they form a single group or are all count measurements.
 */
using Mirilix.Core.Utilities;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Studio.Client.SDK.Sessions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.Remote
{
    public static class StudioRemoteMarkupImages
    {
        public static string CalculateIconType(List<AnnotationMarkup> markups)
        {

            AnnotationTypeEnu type;

            // The tests run in order, so a status markup gets Status even when it is also a group
            // parent.
            if (markups.Count == 1)
            {
                AnnotationMarkup markupAnnot = markups.Single();

                if (AnnotationText.IsStatusMarkup(markupAnnot))
                {
                    return "Status";
                }
                else if (markupAnnot is AnnotationFreeText && (markupAnnot as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9)
                {
                    return "Cloud9";
                }
                else if (markupAnnot is AnnotationMeasureCount)
                {
                    return AnnotationTypeEnu.MeasureCount.ToString();
                }
                else if (markupAnnot is AnnotationCaret)
                {
                    return "AnnotationCaret";
                }
                else if (markupAnnot.IsGroupedParent)
                {
                    return "Group";
                }
                // TryGetType's return value is ignored; the name comes from whatever value the
                // call assigned to type.
                Annotation.TryGetType(markupAnnot, out type);

                return type.ToString();
            }
            else if (AnnotationMarkup.IsGroupOnly(markups.Cast<Annotation>().ToList(), out _, out _) || markups.All(a => a is AnnotationMeasureCount))
            {
                Annotation.TryGetType(markups.First(), out type);
                return type.ToString();
            }

            // Any other mix of markup kinds shares this one name.
            return "MultipleMarkups";
        }
    }
}
