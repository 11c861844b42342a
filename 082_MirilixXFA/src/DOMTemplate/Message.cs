/*
 * Models the "message" DOM element, whose only children are MessageText items stored in one typed
 * collection. The field's attribute names "text" as the XML element for those items, and the
 * Children override hands out that same collection as the element's generic child list.
 */
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.SOM;

using System.Collections.Generic;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// message -- XFA 3.3 spec p.311
    /// </summary>
    [Mirilix.XFA.Common.DOMXFAName("message")]
    internal class Message : Automation
    {
        #region Fields

        #region XFA child

        /// <summary>
        /// Starts empty, so Texts and Children never return null.
        /// </summary>
        [XFAXMLChild("text")]
        private Children<MessageText> texts = new Children<MessageText> ();
        #endregion

        #endregion

        #region Constructor

        public Message (Container parent) : base (parent)
        {
        }

        /// <summary>
        /// Creates a message with no parent container.
        /// </summary>
        public Message () :
        base (null)
        {
        }

        #endregion

        #region Class Properties

        #region Public

        #region XFA Children

        /// <summary>
        /// Gets the message texts.
        /// </summary>
        /// <value>The message text(s).</value>
        public Children<MessageText> Texts
        {
            get
            {
                return this.texts;
            }
        }

        #endregion

        #endregion

        #region Protected

        #region overrides

        public override IReadOnlyList<DOMElement> Children
        {
            get
            {
                // The typed collection passes as a list of DOMElement because IReadOnlyList<T> is
                // covariant.
                return this.texts;
            }
      // The value goes to the base, while the getter above keeps returning the texts field.
      protected set
      {
        base.Children = value;
      }
        }

        #endregion

        #endregion

        #endregion
    }
}
