/*
 * Template container for an "area" element that groups areas, exclusion groups, subforms, subform
 * sets, draws, fields and exObjects, each in its own typed list keyed by child element name.
 * Children flattens those lists into one new list on every read. The constructor zeroes the
 * inherited position, size and size-limit measurements. The IBindable members report a match of
 * none, an empty ref and acceptance of any data. The class carries both form and data
 * serialization attributes and reports itself as transparent.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMAbstractSerializer;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.DOMScript;
using Mirilix.XFA.Interfaces;
using Mirilix.XFA.XMLSchema;
using System.Collections.Generic;

namespace Mirilix.XFA.DOMTemplate
{
    [XFAXMLFormSerializable]
    [XFAXMLDataSerializable]
    [DOMXFAName( "area" )]
    class Area : GroupContainer, IBindable, ILayoutStructural, IArea
    {
        /// <summary>
        /// Stays null unless a "relevant" value is assigned.
        /// </summary>
        [XFAXMLProperty( "relevant" )]
        public CData relevant = null;
        public CData Relevant
        {
            get { return relevant; }
        }

        [XFAXMLElement( "extras" )]
        Extras extras = null;
        public Extras Extras
        {
            get { return extras; }
        }

        [XFAXMLElement( "desc" )]
        Desc desc = null;
        public Desc Desc
        {
            get { return desc; }
        }

        /// <summary>
        /// Each child list field starts as an empty collection, not null.
        /// </summary>
        [XFAXMLChild( "area" )]
        Children<Area> areas = new Children<Area>();
        public Children<Area> Areas
        {
            get { return areas; }
        }

        [XFAXMLChild( "exclGroup" )]
        Children<ExclusionGroup> exclusionGroups = new Children<ExclusionGroup>();
        public Children<ExclusionGroup> ExclusionGroups
        {
            get { return exclusionGroups; }
        }

        [XFAXMLChild( "subform" )]
        Children<SubForm> subForms = new Children<SubForm>();
        public Children<SubForm> SubForms
        {
            get { return subForms; }
        }

        [XFAXMLChild( "subformSet" )]
        Children<SubFormSet> subFormSets = new Children<SubFormSet>();
        public Children<SubFormSet> SubFormSets
        {
            get { return subFormSets; }
        }

        [XFAXMLChild( "draw" )]
        Children<Draw> draws = new Children<Draw>();
        public Children<Draw> Draws
        {
            get { return draws; }
        }

        [XFAXMLChild( "field" )]
        Children<Field> fields = new Children<Field>();
        public Children<Field> Fields
        {
            get { return fields; }
        }

        [XFAXMLChild("exObject")]
        Children<ExObject> exObjects = new Children<ExObject>();
        public Children<ExObject> ExObjects
        {
            get { return exObjects; }
        }

        /// <summary>
        /// The inherited h, w, x, y and min/max limits are set to zero measurements through the
        /// float cast, so an area without explicit geometry has zero size at the origin.
        /// </summary>
        public Area( Container parent ) : base( parent )
        {
            this.h = (Measurement)0.0f;
            this.w = (Measurement)0.0f;
            this.x = (Measurement)0.0f;
            this.y = (Measurement)0.0f;
            this.maxH = (Measurement)0.0f;
            this.maxW = (Measurement)0.0f;
            this.minH = (Measurement)0.0f;
            this.minW = (Measurement)0.0f;
        }

        public Area() : this( null )
        {
        }

        /// <summary>
        /// Builds a new list on each call, grouping children by type in a fixed order: exObjects,
        /// areas, draws, exclusion groups, fields, subforms, subform sets. A field added before a
        /// draw is therefore still listed after it. Changing the returned list does not change the
        /// area.
        /// </summary>
        public override IReadOnlyList<DOMRoots.DOMElement> Children
        {
            get
            {
                var retval = new List<DOMRoots.DOMElement>();
                if( ExObjects != null )
                {
                    retval.AddRange( ExObjects );
                }
                if( Areas != null )
                {
                    retval.AddRange( Areas );
                }
                if( Draws != null )
                {
                    retval.AddRange( Draws );
                }
                if( ExclusionGroups != null )
                {
                    retval.AddRange( ExclusionGroups );
                }
                if( Fields != null )
                {
                    retval.AddRange( Fields );
                }
                if( SubForms != null )
                {
                    retval.AddRange( SubForms );
                }
                if( SubFormSets != null )
                {
                    retval.AddRange( SubFormSets );
                }

                return retval;
            }
            // The setter passes the value to the base class, while the getter above reads only the
            // typed lists.
            protected set
            {
                base.Children = value;
            }
        }

        /// <summary>
        /// The area answers binding queries with constants: match none, an empty ref below, and
        /// true for any data type.
        /// </summary>
        BindMatch IBindable.Match
        {
            get
            {
                return BindMatch.none;
            }
        }

        CData IBindable.Ref
        {
            get
            {
                return (CData)string.Empty;
            }
        }

        bool IBindable.MatchesBindingDataType(DOMData.XFAData data)
        {
            return true;
        }

        protected override bool IsTransparent()
        {
            return true;
        }
    }
}
