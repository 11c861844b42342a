using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;

namespace DradeZa.Util
{
    /// <summary>
    /// This interface represents an item that can be copies and pasted
    /// </summary>
    public interface ICopyItem
    {
        /// <summary>
        /// Adds a annotation with and its bounding rect to be copied.
        /// </summary>
        void AddItem(Annotation pAnnotation, BBRectangleF pBoundingBox);

        /// <summary>
        /// Sorts the annotations in the order that they are drawn on the page.
        /// </summary>
        void SortAnnotations();

        /// <summary>
        /// Pastes the item.
        /// </summary>
        /// <param name="pPage">The page to paste to.</param>
        /// <param name="pPoint">The point of location to paste.</param>
        /// <param name="pNewAnnots">A list of created annotations as a result of pasting.</param>
        bool PasteItem(Page pPage, BBPointF pPoint, out List<Annotation> pNewAnnots);
    }
}
