/*
 * Models the XFA hyphenation element as a template node with three on/off switches and three
 * integer counts. Each value is bound from the attribute of the same name and exposed through a
 * getter-only property. The switches use BinaryValue from the configuration DOM rather than a
 * template type, and they have no initializer. The counts start at 3, 3 and 7 until binding
 * assigns them.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMConfig;
using System;

namespace Mirilix.XFA.DOMTemplate
{    
    [DOMXFAName("hyphenation")]
    internal class Hyphenation : TemplateElement
    {
        /// <summary>
        /// The type is written fully qualified even though its namespace is also imported; the
        /// properties below use the short name BinaryValue for the same type.
        /// </summary>
        [XFAXMLProperty("excludeAllCaps")]
        Mirilix.XFA.DOMConfig.BinaryValue excludeAllCaps;

        [XFAXMLProperty("excludeInitialCap")]
        Mirilix.XFA.DOMConfig.BinaryValue excludeInitialCap;

        [XFAXMLProperty("hyphenate")]
        Mirilix.XFA.DOMConfig.BinaryValue hyphenate;

        /// <summary>
        /// The initializer value stands when the attribute is not bound; pushCharacterCount and
        /// remainCharacterCount share the default of 3.
        /// </summary>
        [XFAXMLProperty("pushCharacterCount")]
        Integer pushCharacterCount = new Integer(3);

        [XFAXMLProperty("remainCharacterCount")]
        Integer remainCharacterCount = new Integer(3);


        [XFAXMLProperty("wordCharacterCount")]
        Integer wordCharacterCount = new Integer(7);

       
        /// <param name="parent"></param>
        public Hyphenation(TemplateElement parent) : base(parent)
        {
        }
        /// <summary>
        /// Default initialization for <see cref="DOMXFAName"/>
        /// </summary>
        public Hyphenation() : this(null) { }



        /// <summary>
        /// Type of excludeAllCaps: 0 - 'disabled',
        /// 1 - 'enabled').
        /// </summary>
        public BinaryValue ExcludeAllCaps
        {
            get
            {
                return excludeAllCaps;
            } 
        }

        /// <summary>
        /// Type of excludeInitialCap: 0 - 'disabled',
        /// 1 - 'enabled').
        /// </summary>
        public BinaryValue ExcludeInitialCap
        {
            get
            {
                return excludeInitialCap;
            }
        }

        /// <summary>
        /// Type of hyphenate: 0 - 'disabled',
        /// 1 - 'enabled').
        /// </summary>
        public BinaryValue Hyphenate
        {
            get
            {
                return hyphenate;
            }
        }

        /// <summary>
        /// Parameters
        /// </summary>
        public Integer PushCharacterCount
        {
            // Returns the field itself, so the caller gets the same Integer instance that the
            // binding holds.
            get
            {
                return pushCharacterCount;
            }
        }
        /// <summary>
        /// Parameters
        /// </summary>
        public Integer RemainCharacterCount
        {
            get
            {
                return remainCharacterCount;
            }
        }
        /// <summary>
        /// Parameters
        /// </summary>
        public Integer WordCharacterCount
        {
            get
            {
                return wordCharacterCount;
            } 
        }
    }
}
