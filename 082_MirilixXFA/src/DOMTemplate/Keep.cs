using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Dom element for <see cref="DOMXFAName"/>
    /// </summary>
    [DOMXFAName("keep")]
    internal class Keep : TemplateElement, Interfaces.IKeep
    {
        /// <summary>
        /// Variables 
        /// </summary>
        [XFAXMLProperty("intact")]
        AreaConstraint intact = AreaConstraint.Default;
        /// <summary>
        /// Variables 
        /// </summary>
        [XFAXMLProperty("next")]
        AreaConstraint next;
        /// <summary>
        /// Variables 
        /// </summary>
        [XFAXMLProperty("previous")]
        AreaConstraint previous;

        /// <summary>
        /// Dom element. Provides free-form information about the element, content or attribute that the extras element is a child of.
        /// </summary>
        [XFAXMLElement("extras")]
        Extras extras;
        
        /// <param name="parent"></param>
        public Keep(TemplateElement parent) : base(parent)
        {

        }
        /// <summary>
        /// Default initialization for <see cref="DOMXFAName"/>
        /// </summary>
        public Keep() : this(null) { }

        /// <summary>
        /// Variables 
        /// </summary>
        public AreaConstraint Intact
        {
            // Defaults to AreaConstraint.Default when the XML gives no intact attribute.
            get
            {
                return intact;
            }
            // Intact is the only Keep value with a setter, so it can be changed after parsing;
            // next and previous cannot.
            set { intact = value; }
        }
        /// <summary>
        /// Variables 
        /// </summary>
        public AreaConstraint Next
        {
            get
            {
                return next;
            }
        }
        /// <summary>
        /// Variables 
        /// </summary>
        public AreaConstraint Previous
        {
            get
            {
                return previous;
            }
        }

        /// <summary>
        /// Dom element. Provides free-form information about the element, content or attribute that the extras element is a child of.
        /// </summary>
        public Extras Extras
        {
            get
            {
                return extras;
            }
          }

        /// <summary>
        /// Dom element. Provides free-form information about the element, content or attribute that the extras element is a child of.
        /// </summary>
        Interfaces.IExtras Interfaces.IKeep.Extras => Extras;

        /// <summary>
        /// The interface reads through the public property, so a value set through the setter shows
        /// up here too.
        /// </summary>
        AreaConstraint Interfaces.IKeep.Intact => Intact;

        AreaConstraint Interfaces.IKeep.Next => Next;

        AreaConstraint Interfaces.IKeep.Previous => Previous;
    }
}
