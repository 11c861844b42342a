/*
 * Maps each alignment mode to the fixed event name that AnnotationAlignmentApplier.Align sends to
 * analytics; it is an extension method on the enumeration.
 */
namespace Mirilix.Core.Application
{
    /// This region converts the alignment enumeration into a trackable string event name
    ///
    public static class AnnotationAlignmentEnumConverter
    {
        /// <summary>
        /// Most modes map to Align plus the mode name. The two spacing modes map to Distribute
        /// names, and CenterDocument keeps its own name. Any value without a case falls through to
        /// an empty string, so a newly added mode needs its own case to produce a named event.
        /// </summary>
        public static string GetAlignmentEventName(this AnnotationAlignmentEnu pAlignmentEnu)
        {
            switch (pAlignmentEnu)
            {
                case AnnotationAlignmentEnu.Left:
                    {
                        return "AlignLeft";
                    }

                case AnnotationAlignmentEnu.Top:
                    {
                        return "AlignTop";
                    }

                case AnnotationAlignmentEnu.Right:
                    {
                        return "AlignRight";
                    }

                case AnnotationAlignmentEnu.Bottom:
                    {
                        return "AlignBottom";
                    }

                case AnnotationAlignmentEnu.Center:
                    {
                        return "AlignCenter";
                    }

                case AnnotationAlignmentEnu.Middle:
                    {
                        return "AlignMiddle";
                    }

                case AnnotationAlignmentEnu.Width:
                    {
                        return "AlignWidth";
                    }

                case AnnotationAlignmentEnu.Height:
                    {
                        return "AlignHeight";
                    }

                case AnnotationAlignmentEnu.Size:
                    {
                        return "AlignSize";
                    }

                case AnnotationAlignmentEnu.SpacingHorizontal:
                    {
                        return "DistributeHorizontal";
                    }

                case AnnotationAlignmentEnu.SpacingVertical:
                    {
                        return "DistributeVertical";
                    }

                case AnnotationAlignmentEnu.CenterDocument:
                    {
                        return "CenterDocument";
                    }
            }

            return string.Empty;
        }
    }
}
