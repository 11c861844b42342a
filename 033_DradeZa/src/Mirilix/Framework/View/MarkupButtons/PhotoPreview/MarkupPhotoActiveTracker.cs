/*
 * An annotation component that remembers which attachment index the photo preview showed last; -1
 * means none.
 */
using DradeZa.Annotations;

namespace Mirilix.Framework.View.MarkupButtons.PhotoPreview
{
    public class MarkupPhotoActiveTracker : IAnnotationMarkupComponent
    {
        internal MarkupPhotoActiveTracker()
        {
            this.ActiveIndex = -1;
        }
        public int ActiveIndex
        {
            get; set;
        }

    }
}
