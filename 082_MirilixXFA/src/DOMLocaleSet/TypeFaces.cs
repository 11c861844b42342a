/*
 * Holds the typeface children of a locale. TypeFacesAll gives a list copy of them in document
 * order.
 */
using System.Collections.Generic;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.PictureClause;

namespace Mirilix.XFA.DOMLocaleSet
{
    [DOMXFAName("typefaces")]
    class TypeFaces : LocaleSetElement
    {
        public TypeFaces(LocaleSetElement parent) : base(parent) { }
        public TypeFaces() : this(null) { }

        [XFAXMLChild("typeface")]
        Children<TypeFace> typeFaces = new Children<TypeFace>();
        /// <summary>
        /// Builds a new list each read, so edits to the list do not affect the stored children.
        /// </summary>
        public IReadOnlyList<TypeFace> TypeFacesAll
        {
            get
            {
                List<TypeFace> tf_list = new List<TypeFace>();
                foreach(var tf in typeFaces)
                {
                    tf_list.Add(tf);
                }

                return tf_list;
            }
        }
    }
}
