/*
 * A reason element whose text handling comes from XFATextNode. It adds only its element name, a
 * template copy and a transparency rule that treats an unnamed reason as transparent.
 */
using Mirilix.Core.XFA.DOMRoots;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    class Reason : XFATextNode
    {
        #region Overrides
         
            public override string className
            {
                get
                {
                    return "reason";
                }
            }

        #endregion
        #region Constructor
            public Reason() : base()
            {
                
            }

            public Reason(XElement pElem) : base(pElem)
            {
                ApplyXAttributes(pElem);
            }

            public Reason(Reason pTemplate) : base(pTemplate)
            {
            }

            public override XFANode Clone()
            {
                return new Reason(this);
            }
        /// <summary>
        /// Empty because reason defines no attributes, though the XElement constructor still calls
        /// it.
        /// </summary>
        public override void ApplyXAttributes(XElement pElem)
        {
        }
            #endregion
        #region Properties

            public override bool IsTransparent
            {
                get
                {
                    // A null or empty _name makes the node transparent, and any non-empty name
                    // makes it opaque.
                    if (string.IsNullOrEmpty(this._name))
                        return true;
                    return false;
                }
            }
        #endregion
    }
}
