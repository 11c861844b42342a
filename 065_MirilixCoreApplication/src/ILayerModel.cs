using System.Collections.Generic;
using DradeZa;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// We'll be implementing this model for many of the limited shared things we need in layer manager like keeping track of the recently changed
    ///  items (like we do in MarkupModel with affecting mods of type ChangedItemType.Layer
    /// </summary>
    public interface ILayerModel
    {
        /// <summary>
        /// Moves pDragged under pTarget within pDoc's layer tree.
        /// </summary>
        void ReorderChildren(ILayerModel pTarget, ILayerModel pDragged, Document pDoc);
        void AddNewChild(Document pDoc, string pTitleLabel);
        /// <summary>
        /// Places pDragged next to pTarget, before or after it according to pBefore, at position
        /// pIndex among the siblings.
        /// </summary>
        void RearrangeSiblings(ILayerModel pTarget, ILayerModel pDragged, Document pDoc, bool pBefore, int pIndex);

        List<ILayerModel> Children { get;}
        bool Visible { get; set; }
        string Title { get; set; }

        /// <summary>
        /// Creates a sibling of pTarget named pTitleLabel; pBefore and pIndex choose where it goes.
        /// </summary>
        void AddNewSiblings(ILayerModel pTarget, Document pDoc, bool pBefore, int pIndex, string pTitleLabel);
        /// <summary>
        /// Annotations and page content on the layer are removed only when their flags are set.
        /// </summary>
        void DeleteLayer(ILayerModel pSelected, bool pDeleteAnnotations, bool pDeleteContent, int pIndex);
        void RefreshDocument();
        void RenameLayer(Document pDocument, string pNewTitle);
    }
}
