/*
 * Colour element holding a colour space and a comma-separated value string, which Value parses
 * into integers each time it is read. IColor forwards these, returning the colour space as a
 * string.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Interfaces;
using Mirilix.XFA.XMLSchema;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// This is the Template domain definition for the Color Element
    /// </summary>
    [DOMXFAName("color")]
    class Color : TemplateElement, IColor
    {
        [XFAXMLProperty("cSpace")]
        public CData cSpace;
        public CData CSpace { get { return cSpace; } }

        [XFAXMLProperty("value")]
        CData value = null;
        /// <summary>
        /// Replaces the raw string; nothing is cached, so Value reflects the change on its next
        /// read.
        /// </summary>
        public void SetValue( CData pValue )
        {
            value = pValue;
        }

        public IReadOnlyList<int> Value
        {
            // Null, empty or whitespace values give an empty list. Otherwise "255,0,128" splits
            // into three parts, which are parsed with XFAUtil.NFI into 255, 0 and 128. int.Parse
            // allows surrounding spaces, but an empty or non-numeric part throws FormatException.
            get
            {
                var retval = new List<int>();
                if( string.IsNullOrWhiteSpace( (string)value ) )
                {
                    return retval;
                }
                var strValue = value.ToString().Split( new char[] { ',' } );
                return strValue.Select( str => { return int.Parse( str, XFAUtil.NFI ); } ).ToList();
            }
        }

        [XFAXMLElement( "extras" )]
        Extras extras = null;
        public Extras Extras { get { return extras; } }

        public Color( TemplateElement parent ) : base( parent )
        {
        }

        public Color() : this( null )
        {
        }

        string IColor.CSpace
        {
            get
            {
                return CSpace.ToString();
            }
        }

        IExtras IColor.Extras
        {
            get
            {
                return Extras;
            }
        }

        IReadOnlyList<int> IColor.Value
        {
            get
            {
                return Value;
            }
        }
    }
}
